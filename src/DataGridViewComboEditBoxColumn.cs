/*
 * A grid combo-box column whose cells let the user type values that are not in the list and keep
 * them. Each cell switches the shared editing control to an editable style and, on Validating,
 * adds unknown typed text to the editor's and the column's item lists and stores it in the current
 * cell. When a cell is formatted, any non-blank value missing from its items is first added to
 * both the cell and the column lists, so the base formatting finds it among the items.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Plat.PlatControl
{
   public class DataGridViewComboEditBoxColumn : DataGridViewComboBoxColumn
   {
      public DataGridViewComboEditBoxColumn() 
      {
         DataGridViewComboEditBoxCell cell = new DataGridViewComboEditBoxCell();
         // Cells for new rows are cloned from this template, so every cell in the column gets the
         // editable behavior.
         this.CellTemplate = cell;
      }

   }

   public class DataGridViewComboEditBoxCell : DataGridViewComboBoxCell
   {

      public override void InitializeEditingControl(int rowIndex, object
      initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
      {

         base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
         // Get the content control of the cell
         ComboBox comboBox = (ComboBox)DataGridView.EditingControl;
         if (comboBox != null)
         {
            // DropDown style allows free text instead of only list choices.
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            // The editing control is reused across cells and this runs each time editing starts,
            // so removing first keeps a single subscription.
            comboBox.Validating -= comboBox_Validating;
            comboBox.Validating += comboBox_Validating;
         }
      }

      protected override object GetFormattedValue(Object value,
         int rowIndex, ref DataGridViewCellStyle cellStyle,
         TypeConverter valueTypeConverter,
         TypeConverter formattedValueTypeConverter,
         DataGridViewDataErrorContexts context)
      {

         if (value != null)
         {
            if (value.ToString().Trim() != String.Empty)
            {
               // For example, a stored value "X" not yet in Items is added to both lists on its
               // first formatting; later calls find it and skip this.
               if (this.Items.IndexOf(value) == -1)
               {
                  this.Items.Add(value);
                  DataGridViewComboBoxColumn dgvCombo = (DataGridViewComboBoxColumn)this.OwningColumn;
                  dgvCombo.Items.Add(value);
               }
            }
         }
         return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
      }

      public void comboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         DataGridViewComboBoxEditingControl comboBox = (DataGridViewComboBoxEditingControl)sender;
         // Blank text is never added to the lists.
         if (comboBox.Text.Trim() == String.Empty)
            return;

         DataGridView dataGridView = comboBox.EditingControlDataGridView;
         object value = comboBox.Text;
         if (comboBox.Items.IndexOf(value) == -1)
         {
            DataGridViewComboBoxColumn dgvCombo = (DataGridViewComboBoxColumn)dataGridView.Columns[dataGridView.CurrentCell.ColumnIndex];
            comboBox.Items.Add(value);
            dgvCombo.Items.Add(value);
            // Assigning the cell keeps the newly added text as the cell's value.
            dataGridView.CurrentCell.Value = value;
         }
      }
   }

}
