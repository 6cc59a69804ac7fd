/*
 * Example program: one window with a DataWindowTableBean holding a WebDataWindow and a
 * DataWindowCardBean beside it, both over an in-memory DataSet table. Every callback the grid
 * and the card raise is written to the console.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace Plat.PlatControl.Example
{
    /// <summary>
    /// 将每个回调写到控制台，校验一律通过
    /// </summary>
    class ConsoleEvents : DataBeanEventInterface
    {
        public void KeyClicked(WebDataWindow dw, KeyEventArgs e) { Console.WriteLine("KeyClicked " + e.KeyCode); }
        public bool ItemChanging(WebDataWindow dw, int row, string colName, object value)
        {
            Console.WriteLine("ItemChanging " + row + " " + colName + " " + value);
            return true;
        }
        public void ItemChanged(WebDataWindow dw, int row, string colName, object value) { Console.WriteLine("ItemChanged " + row + " " + colName + " " + value); }
        public void popSelect(WebDataWindow dw, string eventName, string colName) { Console.WriteLine("popSelect " + eventName + " " + colName); }
        public void DoubleClick(WebDataWindow dw, int row, string colName) { Console.WriteLine("DoubleClick " + row + " " + colName); }
        public void RowFocusChanged(WebDataWindow dw, int row, string colName) { Console.WriteLine("RowFocusChanged " + row + " " + colName); }
        public bool RowValidating(WebDataWindow dw, int row)
        {
            Console.WriteLine("RowValidating " + row);
            return true;
        }
        public bool RowFocusChanging(WebDataWindow dw, int row, string colName)
        {
            Console.WriteLine("RowFocusChanging " + row + " " + colName);
            return true;
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add("item");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("amount", typeof(decimal));
            table.Columns.Add("day", typeof(DateTime));
            table.Columns.Add("kind", typeof(string));
            // With id as the primary key, the DataTable throws ConstraintException on a second row
            // with the same id, and Rows.Find can look rows up by id.
            table.PrimaryKey = new DataColumn[] { table.Columns["id"] };
            table.Rows.Add(1, "pen", 2.5m, new DateTime(2024, 1, 5), "A");
            table.Rows.Add(2, "ink", 7m, new DateTime(2024, 2, 10), "B");
            table.Rows.Add(3, "paper", 12m, new DateTime(2024, 3, 15), "A");
            table.Rows.Add(4, "ruler", 3m, new DateTime(2024, 4, 20), "C");
            // AcceptChanges leaves all four rows Unchanged, so they start as existing rows with no
            // pending edits. The tests show the grid locking such rows while editing is off.
            table.AcceptChanges();
            // The grid and all four card fields bind to this one BindingSource, so they share its
            // current row: moving in the grid moves what the card shows.
            BindingSource bds = new BindingSource(ds, "item");

            WebDataWindow dw = new WebDataWindow();
            dw.Dock = DockStyle.Fill;
            // addColumn gives each column the table's column name as both its name and its data
            // property, so cells are found by that name, e.g. Cells["name"].
            addColumn(dw, new DataGridViewTextBoxColumn(), "id", "编号");
            addColumn(dw, new DataGridViewTextBoxColumn(), "name", "名称");
            addColumn(dw, new DataGridViewTextBoxColumn(), "amount", "金额");
            // The day column is edited with a date picker instead of a text box.
            addColumn(dw, new CalendarColumn(), "day", "日期");
            DataGridViewComboEditBoxColumn kindColumn = new DataGridViewComboEditBoxColumn();
            kindColumn.Items.AddRange("A", "B", "C");
            addColumn(dw, kindColumn, "kind", "类别");
            dw.setDataSource(bds);
            // The tests show that a column in this list raises popSelect instead of ItemChanged
            // when its value is set, and raises popSelect on a double-click.
            dw.setSelectColArray(new ArrayList { "name" });

            DataWindowTableBean tableBean = new DataWindowTableBean();
            tableBean.Dock = DockStyle.Fill;
            tableBean.Controls.Add(dw);

            TextDataWindowCardItem nameItem = new TextDataWindowCardItem();
            nameItem.DataBindings.Add("Text", bds, "name");
            MaskedTextDataWindowCardItem amountItem = new MaskedTextDataWindowCardItem();
            amountItem.DataBindings.Add("Text", bds, "amount");
            ComboDataWindowCardItem kindItem = new ComboDataWindowCardItem();
            DataTable kinds = new DataTable();
            kinds.Columns.Add("code");
            kinds.Rows.Add("A");
            kinds.Rows.Add("B");
            kinds.Rows.Add("C");
            // Value and display both come from code, so the combo lists A, B and C, matching the
            // grid column's items, and its SelectedValue is bound to kind.
            kindItem.DataSource = kinds;
            kindItem.ValueMember = "code";
            kindItem.DisplayMember = "code";
            kindItem.DataBindings.Add("SelectedValue", bds, "kind");
            DateTimeDataWindowCardItem dayItem = new DateTimeDataWindowCardItem();
            dayItem.DataBindings.Add("Value", bds, "day");

            DataWindowCardBean card = new DataWindowCardBean();
            card.Dock = DockStyle.Right;
            card.Width = 220;
            int top = 10;
            // Each field sits at x 10, is 200 wide and 24 high, and is 34 pixels below the one
            // before, so the tops are 10, 44, 78 and 112.
            foreach (Control item in new Control[] { nameItem, amountItem, kindItem, dayItem })
            {
                item.SetBounds(10, top, 200, 24);
                top += 34;
                card.Controls.Add(item);
            }

            ConsoleEvents events = new ConsoleEvents();
            // The fields are added to the card before setCard runs; the tests likewise call
            // setDataWindow, setCard and setDBEventInterface again after adding a field to a card
            // that is already set up. Grid and card are then linked both ways and get the same
            // callbacks.
            card.setDataWindow(dw);
            card.setCard();
            dw.setCard(card);
            dw.setDataWindowEventInterFace(events);
            card.setDBEventInterface(events);
            // The tests show that with edit type 3 an unchanged row is locked while setIsEdit is
            // false; here both the grid and the card are set editable.
            dw.setEditType(3);
            dw.setIsEdit(true);
            card.setIsEdit(true);
            tableBean.getDataWindow();

            Form form = new Form();
            form.Text = "Plat.PlatControl";
            form.Width = 760;
            form.Height = 300;
            // WinForms docks the last added control first, so the card takes its 220 pixels on the
            // right and the table bean fills what is left.
            form.Controls.Add(tableBean);
            form.Controls.Add(card);
            Application.Run(form);
        }

        static void addColumn(WebDataWindow dw, DataGridViewColumn column, string name, string header)
        {
            column.DataPropertyName = name;
            column.Name = name;
            column.HeaderText = header;
            dw.Columns.Add(column);
        }
    }
}
