/*
 * A drop-down-list combo box that shows and edits one bound column of the card's current row and
 * writes the user's choice back to the data window. The card bean, data window and event interface
 * are injected through setters, and the column name is always read from the first data binding, so
 * all of them must be in place before focus, key, validation or selection events fire.
 * setItemValue clears backFillFlag while it loads a value, so the SelectedValueChanged handler
 * does not send that load back to the data window. While isEdit is false, the listed message ids
 * are swallowed and the control cannot be changed from the keyboard or mouse.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Plat.PlatControl
{
   public class ComboDataWindowCardItem : ComboBox, DataWindowItemInterface
   {
      private WebDataWindow dw;
      private DataWindowCardBean card;
      private DataBeanEventInterface DBEventInterFace;
      private DataRow dtRow;
      /// <summary>
      /// Result of the last ItemChanging check made in Validating; stays true until a validation
      /// has run and is read through getEventRet.
      /// </summary>
      bool eventRet = true;
      /// <summary>
      /// False only while setItemValue is loading a value, which tells the SelectedValueChanged
      /// handler to skip the write-back.
      /// </summary>
      bool backFillFlag = true;

      public ComboDataWindowCardItem()
      {
         InitializeComponent();
      }

      public DataWindowCardBean getCardBean()
      {
         return (card);
      }

      /// <summary>
      /// Reads DataBindings[0], so this fails when the control has no binding.
      /// </summary>
      public string getColName()
      {
         string colname = "";
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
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
      /// Writes through setCellValue rather than setValue; empty text stores DBNull, otherwise the
      /// selected value (not the display text) is stored.
      /// </summary>
      public void setDataWindowItemValue()
      {
         string colname ="";
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
         if (this.Text == "")
         {
            dw.setCellValue(card.getCurRow(), colname, DBNull.Value);
         }
         else
         {
            dw.setCellValue(card.getCurRow(), colname, this.SelectedValue);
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
         // Write-back is suppressed while the value is set in code and turned on again afterwards,
         // so later user selections are written.
         backFillFlag = false;
         if (value is DBNull)
         {
            // A DBNull clears the shown text instead of selecting an item.
            this.Text = null;
         }
         else
            this.SelectedValue =value;
         backFillFlag = true;
      }

      public void setItemValue(DataRow dtrow)
      {
         object value = null;
         string colname = "";
         backFillFlag = false;
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
         value = dtrow[colname];
         if (value is DBNull)
         {
            this.Text = null;
            backFillFlag = true;
         }
         else
         {
            this.SelectedValue = value;
            // The row is remembered only when the column held a value.
            dtRow = dtrow;
            backFillFlag = true;
         }
      }
      
      /// <summary>
      /// Enter goes to the card bean and is marked handled, so the combo box itself never receives
      /// it.
      /// </summary>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         if (keyData == Keys.Return)
         {
            getCardBean().enterHappened();
            return (true);
         }
         else
         {
				return (base.ProcessCmdKey(ref msg, keyData));
         }
      }

      private void ComboDataWindowCardItem_GotFocus(object sender, EventArgs e)
      {
         card.setCurItem(this);
      }

      private void ComboDataWindowCardItem_KeyDown(object sender, KeyEventArgs e)
      {
         DBEventInterFace.KeyClicked(dw, e);
      }

      private void ComboDataWindowCardItem_Validated(object sender, EventArgs e)
      {
        
      }

      /// <summary>
      /// The current text goes to ItemChanging; a false result cancels validation, which keeps
      /// focus here, and is also kept in eventRet.
      /// </summary>
      private void ComboDataWindowCardItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         string colname ="";
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
			eventRet = DBEventInterFace.ItemChanging(dw, card.getCurRow(), colname, this.Text);
			if (!eventRet)
			{
				e.Cancel = true;
			}
      }

      private void ComboDataWindowCardItem_LostFocus(object sender, EventArgs e)
      {
         
      }

      /// <summary>
      /// DataSource must be a DataView; the filter narrows which items are offered.
      /// </summary>
      public void filterDataSource(string filterStr)
      {
         DataView dv0 = (DataView)(this.DataSource);
         dv0.RowFilter = filterStr;
      }

      private void ComboDataWindowCardItem_SelectedValueChanged(object sender, EventArgs e)
      {
         string colname = "";
         //只有用户在字段中（键盘或下拉列表）的选择才回写，绑定和卡片显示的值不回写
         if (!backFillFlag || !(this.Focused || this.DroppedDown))
         {
            return;
         }
         colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
         // Empty text is stored as DBNull rather than as an empty value.
         if (this.Text == "")
         {
            dw.setValue(card.getCurRow(), colname, DBNull.Value);
         }
         else
         {
            dw.setValue(card.getCurRow(), colname, this.SelectedValue);
         }
      }

      void InitializeComponent()
      {
         this.SuspendLayout();
         this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
         this.GotFocus += new System.EventHandler(this.ComboDataWindowCardItem_GotFocus);
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ComboDataWindowCardItem_KeyDown);
         this.Validated += new System.EventHandler(this.ComboDataWindowCardItem_Validated);
         this.Validating += new System.ComponentModel.CancelEventHandler(this.ComboDataWindowCardItem_Validating);
         this.LostFocus += new System.EventHandler(this.ComboDataWindowCardItem_LostFocus);
         this.SelectedValueChanged += new System.EventHandler(this.ComboDataWindowCardItem_SelectedValueChanged);
         this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboDataWindowCardItem_KeyPress);
         this.DropDownStyle = ComboBoxStyle.DropDownList;
         this.ResumeLayout(false);
      }

      private void ComboDataWindowCardItem_KeyPress(object sender, KeyPressEventArgs e)
      {
         e.Handled = false;  
      }

      /// <summary>
      /// Starts false, so the control accepts no input until setIsEdit(true) is called.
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

      public override bool PreProcessMessage(ref Message msg)
      {
         // When not editing, a message with id 0x0100 still goes through base preprocessing but is
         // reported as handled, so it goes no further.
         if ( ! isEdit && msg.Msg == 0x0100)
         {
            base.PreProcessMessage(ref msg);
            return true;
         }
         return base.PreProcessMessage(ref msg);
      }

		protected override void WndProc(ref Message m)
		{
         
         // When not editing, the three listed message ids are dropped before the combo box sees
         // them; every other message passes through.
         if( ! isEdit)
         {
            if (m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x203)
            {
               return;
            }

            base.WndProc(ref m);
         }
         else
         {
            base.WndProc(ref m);
         }
 
		}

      /// <summary>
      /// Commits the current selection like the selection handler but without checking focus;
      /// returns false when not editing or when anything throws, otherwise true.
      /// </summary>
      public bool endEdit()
      {
         string colname = "";
         try
         {
            if ( ! isEdit)
            {
               return false;
            }
            colname = this.DataBindings[0].BindingMemberInfo.BindingMember;
            if (this.Text == "")
            {
               dw.setValue(card.getCurRow(), colname, DBNull.Value);
            }
            else
            {
               dw.setValue(card.getCurRow(), colname, this.SelectedValue);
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
         return (this.SelectedValue); 
      }
   }
}
