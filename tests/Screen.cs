/*
 * Test harness: a shown Form holding a WebDataWindow bound with setDataSource to a BindingSource
 * over the DataSet table "item" (id primary key, name, amount, day, kind), a DataBeanEventInterface
 * that records every callback, and a helper that closes the message boxes a call opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plat.PlatControl.Tests
{
    public class Recorder : DataBeanEventInterface
    {
        public List<string> calls = new List<string>();
        public bool allowItem = true;
        public bool allowRow = true;
        public bool allowFocus = true;

        public void KeyClicked(WebDataWindow dw, KeyEventArgs e) { calls.Add("KeyClicked " + e.KeyCode); }
        public bool ItemChanging(WebDataWindow dw, int row, string colName, object value)
        {
            calls.Add("ItemChanging " + row + " " + colName + " " + value);
            return allowItem;
        }
        public void ItemChanged(WebDataWindow dw, int row, string colName, object value) { calls.Add("ItemChanged " + row + " " + colName + " " + value); }
        public void popSelect(WebDataWindow dw, string eventName, string colName) { calls.Add("popSelect " + eventName + " " + colName); }
        public void DoubleClick(WebDataWindow dw, int row, string colName) { calls.Add("DoubleClick " + row + " " + colName); }
        public void RowFocusChanged(WebDataWindow dw, int row, string colName) { calls.Add("RowFocusChanged " + row + " " + colName); }
        public bool RowValidating(WebDataWindow dw, int row)
        {
            calls.Add("RowValidating " + row);
            return allowRow;
        }
        public bool RowFocusChanging(WebDataWindow dw, int row, string colName)
        {
            calls.Add("RowFocusChanging " + row + " " + colName);
            return allowFocus;
        }
    }

    public class Screen : IDisposable
    {
        public Form form = new Form();
        public DataSet ds = new DataSet();
        public DataTable table;
        public BindingSource bds;
        public WebDataWindow dw = new WebDataWindow();
        public Recorder events = new Recorder();
        /// <summary>
        /// Takes the focus away from the grid.
        /// </summary>
        public TextBox other = new TextBox();
        /// <summary>
        /// Closes every other form (a message box) while the screen lives, counting them.
        /// </summary>
        private Timer closer = new Timer();
        private int dialogs = 0;
        private int expected = 0;

        public Screen()
        {
            table = ds.Tables.Add("item");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("amount", typeof(decimal));
            table.Columns.Add("day", typeof(DateTime));
            table.Columns.Add("kind", typeof(string));
            table.PrimaryKey = new DataColumn[] { table.Columns["id"] };
            table.Columns["id"].AutoIncrement = true;
            table.Columns["id"].AutoIncrementSeed = 100;
            table.Rows.Add(3, "c", 30m, new DateTime(2024, 3, 3), "B");
            table.Rows.Add(1, "a", 10m, new DateTime(2024, 1, 1), "A");
            table.Rows.Add(2, "b", 20m, new DateTime(2024, 2, 2), "A");
            table.AcceptChanges();
            bds = new BindingSource(ds, "item");

            addColumn(new DataGridViewTextBoxColumn(), "id", "编号");
            addColumn(new DataGridViewTextBoxColumn(), "name", "名称");
            addColumn(new DataGridViewTextBoxColumn(), "amount", "金额");
            addColumn(new CalendarColumn(), "day", "日期");
            DataGridViewComboEditBoxColumn kind = new DataGridViewComboEditBoxColumn();
            kind.Items.AddRange("A", "B");
            addColumn(kind, "kind", "类别");
            dw.setDataSource(bds);
            dw.setDataWindowEventInterFace(events);
            dw.Dock = DockStyle.Fill;
            form.Controls.Add(dw);
            form.Controls.Add(other);
            closer.Interval = 100;
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    f.Close();
                    dialogs++;
                }
            };
            closer.Start();
        }

        public DataWindowCardBean card;
        public TextDataWindowCardItem nameItem = new TextDataWindowCardItem();
        public TextDataWindowCardItem amountItem = new TextDataWindowCardItem();
        public MaskedTextDataWindowCardItem idItem = new MaskedTextDataWindowCardItem();
        public ComboDataWindowCardItem kindItem = new ComboDataWindowCardItem();
        public DateTimeDataWindowCardItem dayItem = new DateTimeDataWindowCardItem();

        /// <summary>
        /// Adds a card beside the grid whose items are bound to the same BindingSource, joined to
        /// the grid as a caller joins them; the id field is disabled, which makes it read-only.
        /// </summary>
        public Screen withCard()
        {
            card = new DataWindowCardBean();
            card.Dock = DockStyle.Right;
            nameItem.DataBindings.Add("Text", bds, "name");
            amountItem.DataBindings.Add("Text", bds, "amount");
            idItem.DataBindings.Add("Text", bds, "id");
            idItem.Enabled = false;
            DataTable kinds = new DataTable();
            kinds.Columns.Add("code");
            kinds.Rows.Add("A");
            kinds.Rows.Add("B");
            kindItem.DataSource = kinds;
            kindItem.ValueMember = "code";
            kindItem.DisplayMember = "code";
            kindItem.DataBindings.Add("SelectedValue", bds, "kind");
            dayItem.DataBindings.Add("Value", bds, "day");
            int top = 0;
            foreach (Control item in new Control[] { nameItem, amountItem, idItem, kindItem, dayItem })
            {
                item.Top = top;
                top += 30;
                card.Controls.Add(item);
            }
            card.setDataWindow(dw);
            card.setCard();
            dw.setCard(card);
            card.setDBEventInterface(events);
            card.setIsEdit(true);
            form.Controls.Add(card);
            return this;
        }

        /// <summary>
        /// Turns editing on and makes the cell current in the focused grid, which starts its edit;
        /// returns the editing control.
        /// </summary>
        public Control editCell(int row, string colName)
        {
            dw.setEditType(3);
            dw.setIsEdit(true);
            dw.Focus();
            dw.CurrentCell = dw.Rows[row].Cells[colName];
            return dw.EditingControl;
        }

        /// <summary>
        /// Raises a control's protected On... method, as the control does on user input.
        /// </summary>
        public static void raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private void addColumn(DataGridViewColumn column, string name, string header)
        {
            column.DataPropertyName = name;
            column.Name = name;
            column.HeaderText = header;
            dw.Columns.Add(column);
        }

        public Screen show()
        {
            form.Show();
            Application.DoEvents();
            return this;
        }

        /// <summary>
        /// Runs the action and returns how many message boxes it opened; the closer shuts them.
        /// </summary>
        public int closeDialogs(Action action)
        {
            int before = dialogs;
            action();
            expected += dialogs - before;
            return dialogs - before;
        }

        /// <summary>
        /// Closes the form; a message box that opened outside closeDialogs fails the test.
        /// </summary>
        public void Dispose()
        {
            form.Close();
            form.Dispose();
            closer.Stop();
            closer.Dispose();
            Assert.True(expected == dialogs, "a message box opened unasked");
        }
    }
}
