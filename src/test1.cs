/*
 * A bare designer component: both constructors create an empty components container, and the
 * second first registers itself with the given container so that container's disposal also
 * disposes it.
 */
using System.ComponentModel;

namespace Plat.PlatControl
{
	public class test1 :Component
	{
		private System.ComponentModel.IContainer components = null;

		public test1()
		{
			InitializeComponent();
		}

		public test1(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}           
		#endregion
	}
}
