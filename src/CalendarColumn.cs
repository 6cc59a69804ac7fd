/*
 * Defines a grid column whose cells are CalendarCell: the constructor supplies one as the
 * template, and the setter refuses other cell types.
 */
using System;
using System.Windows.Forms;

namespace Plat.PlatControl
{
    public class CalendarColumn : DataGridViewColumn
    {
        public CalendarColumn()
            : base(new CalendarCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a CalendarCell.
                if (value != null &&
                    !typeof(CalendarCell).IsAssignableFrom(value.GetType()))
                {
                    // Null passes; otherwise the type must be CalendarCell itself or a type
                    // derived from it.
                    throw new InvalidCastException("Must be a CalendarCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
