/*
 * A masked text box card item that edits one bound column as text. Gaining focus registers it as
 * the card's current item and remembers the text; losing focus writes the text to the data window
 * only if it changed, storing empty text as DBNull. Validating asks the event interface through
 * ItemChanging and can keep focus in the box, and Enter is handed to the card bean. endEdit
 * commits the text whenever edit mode is on, while with edit mode off (the default) the listed
 * message ids are held back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Plat.PlatControl
{
   public class MaskedTextDataWindowCardItem : MaskedTextBox, DataWindowItemInterface
	{
      private WebDataWindow dw;
      private DataWindowCardBean card;
      private DataBeanEventInterface DBEventInterFace;
      private DataRow dtRow;
      /// <summary>
      /// Text when focus arrived; LostFocus compares against it so an unchanged value is not
      /// written again.
      /// </summary>
      private string oldvalue;
      bool eventRet = true;
      public MaskedTextDataWindowCardItem()
		{
         InitializeComponent();
		}

      
      public DataWindowCardBean getCardBean()
      {
         return (card);
      }

      public string getColName()
      {
         string colname = "";
         colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         return colname;
      }

      public bool getEnable()
      {
         return (this.Enabled);
      }

      public bool getEventRet()
      {
         return eventRet;
      }

      public int getTabOrder()
      {
         return (this.TabIndex);
      }

      public bool hasFocus()
      {
         return (Focused);
      }

      public void setCardBean(DataWindowCardBean cardBean)
      {
         card = cardBean;
      }

      public void setDataWindow(WebDataWindow dw)
      {
         this.dw = dw;
      }

      /// <summary>
      /// Unlike LostFocus and endEdit, this writes through setCellValue and does not check that the
      /// current row is valid.
      /// </summary>
      public void setDataWindowItemValue()
      {
         string colname ="";
         colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         if (this.Text == "")
         {
            dw.setCellValue(card.getCurRow(), colname, DBNull.Value);
         }
         else
         {
            dw.setCellValue(card.getCurRow(), colname, this.Text);
         }
      }

      public void setDBEventInterface(DataBeanEventInterface eventInterface)
      {
         DBEventInterFace = eventInterface;
      }

      public void setEnable(bool flag)
      {
         this.Enabled = flag;
      }

      public void setFocus()
      {
         this.Select();
      }

      public void setItemValue(object value)
      {
         if (value is DBNull)
         {
            // A DBNull clears the box instead of showing text.
            this.Text = null;
         }
         else
            this.Text = Convert.ToString(value);
      }

      public void setItemValue(DataRow dtrow)
      {
         object value = null;
         string colname = "";
         colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         value = dtrow[colname];
         if (value is DBNull)
         {
            this.Text = null;
         }
         else
         {
            // Non-null values are shown in their string form; the row is remembered only in this
            // case.
            this.Text = Convert.ToString(value);
            dtRow = dtrow;
         }
      }
      
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         if (keyData == Keys.Return)
         {
            // Enter goes to the card bean and is marked handled, so the text box never receives
            // it.
            getCardBean().enterHappened();
            return (true);
         }
         else
         {
            return (base.ProcessCmdKey(ref msg, keyData));
         }
      }

      private void MaskedTextDataWindowCardItem_GotFocus(object sender, EventArgs e)
      {
         card.setCurItem(this);
         oldvalue = this.Text;
      }

      private void MaskedTextDataWindowCardItem_KeyDown(object sender, KeyEventArgs e)
      {
         DBEventInterFace.KeyClicked(dw, e);
      }

      private void MaskedTextDataWindowCardItem_LostFocus(object sender, EventArgs e)
      {
         string colname ="";
         int curRow = 0;
         
         // A negative current row means there is no row to write to.
         curRow = card.getCurRow();
         if (curRow < 0)
         {
            return;
         }
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
         // For example, entering with "abc" and leaving with "abc" writes nothing, while leaving
         // with "" stores DBNull.
         if (oldvalue != this.Text)
         {
            if (this.Text == "")
            {
               dw.setValue(curRow, colname, System.DBNull.Value);
            }
            else
            {
               dw.setValue(curRow, colname, this.Text);
            }
         }
      }

      private void MaskedTextDataWindowCardItem_Validated(object sender, EventArgs e)
      {
        
      }

      private void MaskedTextDataWindowCardItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         string colname ="";
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
         // The current text goes to ItemChanging; a false result cancels validation, which keeps
         // focus in the box, and is kept in eventRet.
         eventRet = DBEventInterFace.ItemChanging(dw, card.getCurRow(), colname, this.Text);
			if (!eventRet)
			{
				e.Cancel = true;
			}
      }

      /// <summary>
      /// Starts false, so the box accepts no input until setIsEdit(true) is called.
      /// </summary>
      private bool isEdit = false;

      public bool getIsEdit()
      {
         return isEdit;
      }

      public void setIsEdit(bool flag)
      {
         isEdit = flag;
      }

      private void InitializeComponent()
      {
         this.SuspendLayout();
         this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
         this.GotFocus += new System.EventHandler(this.MaskedTextDataWindowCardItem_GotFocus);
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MaskedTextDataWindowCardItem_KeyDown);
         this.LostFocus += new System.EventHandler(this.MaskedTextDataWindowCardItem_LostFocus);
         this.Validated += new System.EventHandler(this.MaskedTextDataWindowCardItem_Validated);
         this.Validating += new System.ComponentModel.CancelEventHandler(this.MaskedTextDataWindowCardItem_Validating);
         this.ResumeLayout(false);
      }

      public override bool PreProcessMessage(ref Message msg)
      {
         // When not editing, a message with id 0x0100 still goes through base preprocessing but is
         // reported as handled.
         if (!isEdit && msg.Msg == 0x0100)
         {
            base.PreProcessMessage(ref msg);
            return true;
         }
			return base.PreProcessMessage(ref msg);
      }
		protected override void WndProc(ref Message m)
		{
         // When not editing, the two listed message ids are dropped before the text box sees them.
         if (!isEdit && (m.Msg == 0x201 || m.Msg == 0x204 ))
         {
            return;
         }
			base.WndProc(ref m);
		}

      /// <summary>
      /// The row is checked before the edit flag, so a negative row returns false even while
      /// editing; unlike LostFocus this writes whether or not the text changed.
      /// </summary>
      public bool endEdit()
      {
         string colname = "";
         int curRow = 0;

         curRow = card.getCurRow(); 
         if (curRow < 0)
         {
            return false;
         }
         try
         {
            if (!isEdit)
            {
               return false;
            }
            colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
            if (this.Text == "")
            {
               dw.setValue(curRow, colname, System.DBNull.Value);
            }
            else
            {
               dw.setValue(curRow, colname, this.Text);
            }
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      }

      public object getItemValue()
      {
         // Empty text reads back as DBNull, matching what the write paths store.
         if (this.Text == "")
         {
            return (System.DBNull.Value);
         }
         else
         {
            return (this.Text);
         }
         
      }
   }
}
