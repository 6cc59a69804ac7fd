/*
 * Lets a text box bound to one column act as an editable item of a data-window card. The column
 * name always comes from the first data binding's member, so a binding must exist before most
 * members run. A value is shown from a row, checked against the column's type on Validating and
 * passed to the event interface's ItemChanging. It is then written back through the data window on
 * LostFocus or endEdit, and empty text always stands for DBNull. setDataWindow, setCardBean and
 * setDBEventInterface must be called before the box gets focus or input, because the event
 * handlers use those fields without null checks.
 */
using System; 
using System.ComponentModel; 
using System.Drawing; 
using System.Data; 
using System.Windows.Forms;
using Plat.PlatControl;
namespace Plat.PlatControl 
{    
	public class TextDataWindowCardItem : System.Windows.Forms.TextBox,DataWindowItemInterface
	{
		private WebDataWindow dw;
		private DataWindowCardBean card;
		private bool isEdit = true;
		private bool eventRet = true;
		private bool backFillFlag = true;
		private DataBeanEventInterface DBEventInterFace;
		private DataRow dtRow;
		private string oldvalue;

		public TextDataWindowCardItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Keeps the row so setDataWindowItemValue can write back to it later; a DBNull cell shows
		/// as empty text.
		/// </summary>
		public void setItemValue(DataRow dtrow)
		{
			Object obj = null;
			String name = "";
			name = this.DataBindings[0].BindingMemberInfo.BindingMember;
			obj = dtrow[name];
			if (obj is DBNull)
			{
				this.Text = null;
				dtRow = dtrow;
			}
			else
			{
				this.Text = Convert.ToString(obj);
				dtRow = dtrow;
			}
		}

		/// <summary>
		/// Changes only the displayed text and, unlike the DataRow overload, leaves the stored row
		/// as it was.
		/// </summary>
		public void setItemValue(object value)
		{
			if (value is DBNull)
			{
				this.Text = null;
			}
			else this.Text =Convert.ToString(value);
		}

		public bool getEventRet()
		{
			return eventRet;
		}

		/// <summary>
		/// The binding is read before the null check, so a bound column is needed even when no data
		/// window is set yet.
		/// </summary>
		public void setSelectCol()
		{
			String name = "";
			name = this.DataBindings[0].BindingMemberInfo.BindingMember;
			if (dw == null)
			{
				return;
			}
			if (dw.isSelectColumn(name))
			{
				this.BackColor = Color.LightCyan;
				this.BorderStyle = BorderStyle.FixedSingle;
			}
		}

		public void setDataWindow(WebDataWindow dataWindow)
		{
			dw = dataWindow;
		}

		/// <summary>
		/// Needs setItemValue(DataRow) to have run first, since it writes into the row that call
		/// stored.
		/// </summary>
		public void setDataWindowItemValue()
		{
			String name = "";
			name = this.DataBindings[0].BindingMemberInfo.BindingMember;
			if (this.Text == "")
			{
				dtRow[name] = DBNull.Value;
			}
			else
			{
				dtRow[name] = this.Text;
			}
		}

		public string getColName()
		{
			String name = "";
			name = this.DataBindings[0].BindingMemberInfo.BindingMember;
			return name;
		}

		public int getTabOrder()
		{
			return this.TabIndex;
		}
		public bool hasFocus()
		{
			return this.Focused;
		}
		public void setFocus()
		{
			this.Select();
		}

		public void setCardBean(DataWindowCardBean cardBean)
		{
			card = cardBean;
		}
		public DataWindowCardBean getCardBean()
		{
			return card;
		}

		public bool getEnable()
		{
			return this.Enabled;
		}
		
		public void setEnable(bool flag)
		{
			this.Enabled = flag;
		}

		/// <summary>
		/// The text at focus time is kept so LostFocus can tell whether the user changed it.
		/// </summary>
		private void TextDataWindowCardItem_GotFocus(object sender, System.EventArgs e)
		{
			if (!isEdit)
				return;
			card.setCurItem(this);
			oldvalue = this.Text;
		}

		public void setDBEventInterface(DataBeanEventInterface eventInterface)
		{
			DBEventInterFace = eventInterface;
		}

		/// <summary>
		/// Return is handed to the card and reported as handled, so the box never processes that
		/// key itself.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Return)
			{
				card.enterHappened();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Columns the data window marks as select columns open a popup through popSelect; any
		/// other column raises DoubleClick with the card's current row.
		/// </summary>
		private void TextDataWindowCardItem_DoubleClick(object sender, System.EventArgs e)
		{
			String colName = "";
			if (!isEdit)
				return;
			colName = this.DataBindings[0].BindingMemberInfo.BindingMember;
			if (dw.isSelectColumn(colName))
			{
				DBEventInterFace.popSelect(dw,"DoubleClick",colName);
			}
			else
			{
				DBEventInterFace.DoubleClick(dw, card.getCurRow(), colName);
			}
		}


		/// <summary>
		/// The type check runs only on non-empty text. For example, "12a" in a Decimal column maps
		/// to Numeric, fails IsNumeric, shows the message and cancels, and ItemChanging is never
		/// called. Empty text skips the check and goes straight to ItemChanging, whose result is
		/// kept for getEventRet.
		/// </summary>
		private void TextDataWindowCardItem_Validating(object sender, CancelEventArgs e)
		{
			String colName = "";
			String colType = "";
			colName = this.DataBindings[0].BindingMemberInfo.BindingMember;
			if (this.Text != "")
			{
				colType = getColumnDataType(colName);
				switch (colType)
				{
					case "Numeric":
						if (Global.IsNumeric(this.Text))
						{

						}
						else
						{
							MessageBox.Show("当前列是数字型，只能输入数字");
							e.Cancel = true;
							return;
						}
						break;
					case "String":
						break;
					case "Date":
						if (Global.IsDate(this.Text))
						{

						}
						else
						{
							MessageBox.Show("当前列是日期型，只能输入日期");
							e.Cancel = true;
							return;
						}
						break;
					default:
						return;
				}
			}			
			eventRet = DBEventInterFace.ItemChanging(dw,card.getCurRow(), colName , this.Text);
			if (eventRet == false)
			{
				e.Cancel = true;
			}
		}

		private void TextDataWindowCardItem_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DBEventInterFace.KeyClicked(dw, e);
		}
		/// <summary>
		/// The type is read from the data window's table, not the binding source. For example,
		/// Int32 maps to Numeric and DateTime to Date, while Boolean, Char and any unlisted type
		/// fall to String.
		/// </summary>
		public string getColumnDataType(string colName)
		{
			string colType = "";
			string retStr = "";
			BindingSource curBindingSrc;
			DataTable tab=null;
			curBindingSrc = (BindingSource)this.DataBindings[0].DataSource;
			tab = dw.getDataTable();
			colType = tab.Columns[colName].DataType.ToString();
			switch (colType)
			{
				case "System.Integer":
					retStr = "Numeric";
					break;
				case "System.Decimal":
					retStr = "Numeric";
					break;
				case "System.Boolean":
					retStr = "String";
					break;
				case "System.Byte":
					retStr = "Numeric";
					break;
				case "System.Char":
					retStr = "String";
					break;
				case "System.DateTime":
					retStr = "Date";
					break;
				case "System.Double":
					retStr = "Numeric";
					break;
				case "System.Int16":
					retStr = "Numeric";
					break;
				case "System.Int32":
					retStr = "Numeric";
					break;
				case "System.Int64":
					retStr = "Numeric";
					break;
				case "System.SByte":
					retStr = "Numeric";
					break;
				case "System.Single":
					retStr = "Numeric";
					break;
				case "System.String":
					retStr = "String";
					break;
				case "System.UInt16":
					retStr = "Numeric";
					break;
				case "System.UInt32":
					retStr = "Numeric";
					break;
				case "System.UInt64":
					retStr = "Numeric";
					break;
				default:
					retStr = "String";
					break;
			}
			return retStr;
		}

		/// <summary>
		/// Writes back only when the text differs from the value recorded on GotFocus, and does
		/// nothing when the card has no current row (negative index).
		/// </summary>
		private void TextDataWindowCardItem_LostFocus(object sender, System.EventArgs e)
		{
			String colName = "";
			if (!isEdit)
				return;
			colName = this.DataBindings[0].BindingMemberInfo.BindingMember;
			int curRow;
			if(oldvalue!=this.Text)
			{	
				curRow = card.getCurRow();
				if (curRow < 0)
				{
					return;
				}
				if (this.Text == "")
				{
					dw.setValue(curRow, colName, DBNull.Value);
				}
				else
				{
					dw.setValue(curRow,colName,this.Text);
				}
			}
		}

		public bool getIsEdit()
		{
			return isEdit;
		}

		public void setIsEdit(bool flag)
		{
			isEdit = flag;
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TextDataWindowCardItem
			// 
			this.ShortcutsEnabled = false;
			this.DoubleClick += new System.EventHandler(this.TextDataWindowCardItem_DoubleClick);
			this.GotFocus += new System.EventHandler(this.TextDataWindowCardItem_GotFocus);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextDataWindowCardItem_KeyDown);
			this.LostFocus += new System.EventHandler(this.TextDataWindowCardItem_LostFocus);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TextDataWindowCardItem_MouseDoubleClick);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.TextDataWindowCardItem_Validating);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When the item is not editable, this message is still passed to the base but reported as
		/// handled.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			if (!isEdit && msg.Msg == 0x100)
			{
				base.PreProcessMessage(ref msg);
				return true;
			}		
			return base.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// When the item is not editable, the two listed messages are dropped before they reach the
		/// base text box.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (!isEdit && (m.Msg == 0x201 || m.Msg == 0x204))
				return;
			base.WndProc(ref m);
		}

		private void TextDataWindowCardItem_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Uses TextBox.Modified instead of the GotFocus snapshot. It returns false when there is
		/// no current row, when the item is not editable or when setValue throws.
		/// </summary>
		public bool endEdit()
		{
			String colName = "";
			int curRow = 0;
			curRow = card.getCurRow();
			if (curRow < 0)
			{
				return false;
			}
			try
			{
				if (!isEdit)
					return false;
				colName = this.DataBindings[0].BindingMemberInfo.BindingMember;
				if (this.Modified)
				{
					if (this.Text == "")
					{
						dw.setValue(curRow, colName, DBNull.Value);
					}
					else
					{
						dw.setValue(curRow, colName, this.Text);
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Mirrors the write-back rule: empty text is returned as DBNull.
		/// </summary>
		public Object getItemValue()
		{
			if (this.Text == "")
			{
				return DBNull.Value;
			}
			else
			{
				return this.Text;
			}
		}
	}
}
