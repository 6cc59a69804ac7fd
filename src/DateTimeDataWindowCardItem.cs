/*
 * A date picker used as a card item for one bound column. Values are loaded by setItemValue, where
 * DBNull shows the current time for a plain value and a fixed date for a row value. Entering the
 * control registers it as the card's current item and records the value it had on entry. Enter is
 * turned into a Tab key press, and edit mode starts switched on, unlike the combo and masked text
 * items.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Plat.PlatControl
{
	public class DateTimeDataWindowCardItem : DateTimePicker, DataWindowItemInterface
	{
   private DataWindowCardBean card;
   private DataBeanEventInterface DBEventInterFace;
   private DataRow dtRow;
   private object oldvalue;
   /// <summary>
   /// Never assigned after this, so getEventRet reports true.
   /// </summary>
   private bool eventRet = true;
   /// <summary>
   /// Cleared by setItemValue(DataRow) while loading; the ValueChanged handler returns at once
   /// while it is false.
   /// </summary>
   private bool backFillFlag = true;

   public DateTimeDataWindowCardItem()
		{
			InitializeComponent();
			// Starts at the current time, so an unbound picker still shows a date.
			this.Value = DateTime.Now;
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
         
      }

      public void setDataWindowItemValue()
      {
         string colname ="";
         colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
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
            // A DatePicker cannot be empty, so DBNull is shown as the current time.
            this.Value = System.DateTime.Now;
         }
         else
            this.Value = Convert.ToDateTime(value);
      }

      public void setItemValue(DataRow dtrow)
      {
         object value = null;
         string colname = "";
         backFillFlag = false;
         colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         value = dtrow[colname];
         if (value is DBNull)
         {
            // For a row, DBNull is shown as 1 January 1900 instead of the current time.
            this.Value =DateTime.Parse("1900-1-1");
         }
         else
         {
            this.Value = Convert.ToDateTime(value);
            dtRow = dtrow;
            backFillFlag = true;
         }
      }
      
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         if (keyData == Keys.Return)
         {
            // Enter moves focus on by sending a Tab key press; the original key is marked handled.
            SendKeys.Send("\t");
            return (true);
         }
         else
         {
            return (base.ProcessCmdKey(ref msg, keyData));
         }
      }

      private void DateTimeDataWindowCardItem_GotFocus(object sender, EventArgs e)
      {
         card.setCurItem(this);
         oldvalue = Value;
      }

      private void DateTimeDataWindowCardItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
      }

      private void DateTimeDataWindowCardItem_ValueChanged(object sender, EventArgs e)
      {
         string colname = "";
         if (!backFillFlag)
         {
            return;
         }
         try
         {
            colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         }
         catch (Exception)
         {
            colname = "";
         }
         if (String.IsNullOrEmpty(colname))
         {
            return;
         }

      }
      private void InitializeComponent()
      {
         this.SuspendLayout();
         this.CalendarMonthBackground = System.Drawing.SystemColors.ActiveCaptionText;
         this.ValueChanged += new System.EventHandler(this.DateTimeDataWindowCardItem_ValueChanged);
         this.Enter +=new EventHandler(DateTimeDataWindowCardItem_Enter);
         this.MouseEnter +=new EventHandler(DateTimeDataWindowCardItem_MouseEnter);

         this.Validating += new System.ComponentModel.CancelEventHandler(this.DateTimeDataWindowCardItem_Validating);
         this.ResumeLayout(false);
      }

      /// <summary>
      /// Starts true, so the picker is editable from the start.
      /// </summary>
      private bool isEdit = true;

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
         // When not editing, the two listed message ids are dropped; everything else reaches the
         // picker.
         if (!isEdit && (m.Msg == 0x201 || m.Msg == 0x204))
         {
            return;
         }
         base.WndProc(ref m);
      }

      /// <summary>
      /// Writes nothing; returns false when not editing or when reading the binding throws,
      /// otherwise true.
      /// </summary>
      public bool endEdit()
      {
         string colname = "";
         try
         {
            if (!isEdit)
            {
               return false;
            }
            colname = (this.DataBindings[0].BindingMemberInfo.BindingMember);
         }
         catch (Exception)
         {
            return false;
         }
         return true;
      }

      public object getItemValue()
      {
         // Always a DateTime, even when the column held DBNull, since Value cannot be null.
         return (this.Value );
      }

      void DateTimeDataWindowCardItem_MouseEnter(object sender, EventArgs e)
      {
      }
      /// <summary>
      /// Wired to Enter in InitializeComponent: makes this the card's current item and keeps the
      /// value on entry in oldvalue.
      /// </summary>
      void DateTimeDataWindowCardItem_Enter(object sender, EventArgs e)
      {
         card.setCurItem(this);
         oldvalue = Value;
      }

      
	}
}
