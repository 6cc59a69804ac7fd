/*
 * The cell that CalendarColumn uses as its template: it holds DateTime values, shows them in the
 * short date format and is edited with CalendarEditingControl, a DateTimePicker that the grid hosts
 * as the cell's editing control.
 */
using System;
using System.Windows.Forms;

namespace Plat.PlatControl
{
    /// <summary>
    /// The value is a DateTime while the grid shows formatted text; the grid creates the editor
    /// named by EditType, and this cell loads the value into it.
    /// </summary>
    public class CalendarCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Format d is the current culture's short date pattern, the same form the picker's Short
        /// format and ToShortDateString use.
        /// </summary>
        public CalendarCell()
        {
            // 以短日期格式显示
            this.Style.Format = "d";
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Under Mono the text box cell puts its own text box in place of the grid's editing
            // control, so the picker made from EditType is kept by not calling it there.
            if (Type.GetType("Mono.Runtime") == null)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            }
            // The cast holds because EditType names CalendarEditingControl. A missing or DBNull
            // value opens the picker at DefaultNewRowValue, the current date and time; any other
            // value goes through Convert.ToDateTime, so stored text is parsed too.
            CalendarEditingControl ctl = (CalendarEditingControl)DataGridView.EditingControl;
            if (this.Value == null || this.Value is DBNull)
            {
                ctl.Value = (DateTime)this.DefaultNewRowValue;
            }
            else
            {
                ctl.Value = Convert.ToDateTime(this.Value);
            }
        }

        public override Type EditType
        {
            get { return typeof(CalendarEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }

        public override object DefaultNewRowValue
        {
            // DateTime.Now is read at each call, so every new row gets the time at which it was
            // asked for.
            get { return DateTime.Now; }
        }
    }

    /// <summary>
    /// 日期单元格的编辑控件
    /// </summary>
    public class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private bool valueChanged = false;
        private int rowIndex;

        public CalendarEditingControl()
        {
            this.Format = DateTimePickerFormat.Short;
        }

        public object EditingControlFormattedValue
        {
            // The grid reads the value back as short date text, so the time of day is dropped from
            // the formatted value.
            get { return this.Value.ToShortDateString(); }
            set
            {
                // Only string values are taken; anything else leaves the picker unchanged, and
                // text that DateTime.Parse can't read throws FormatException.
                if (value is string)
                {
                    this.Value = DateTime.Parse((string)value);
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font and the drop-down calendar's colors follow the cell style.
            this.Font = dataGridViewCellStyle.Font;
            this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
            this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        /// <summary>
        /// 方向键等由日期控件自己处理
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops Shift, Ctrl and Alt, so Shift+Left stays in the picker
            // just like Left. The listed keys always go to the picker; any other key goes to it
            // only when the grid doesn't want it.
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        /// <summary>
        /// Nothing is prepared here: the picker keeps its own selection, whatever selectAll says.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        /// <summary>
        /// 值改变时通知数据网格单元格已修改
        /// </summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            // NotifyCurrentCellDirty tells the grid the cell has an uncommitted change, so the
            // grid reads the picker's value on commit. With no grid assigned, only the flag is
            // set.
            valueChanged = true;
            if (this.EditingControlDataGridView != null)
            {
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(eventargs);
        }
    }
}
