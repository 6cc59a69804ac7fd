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
        /// Runs the action and closes every form it opens (message boxes); returns how many.
        /// </summary>
        public static int closeDialogs(Action action)
        {
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            int closed = 0;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !before.Contains(f)).ToList())
                {
                    f.Close();
                    closed++;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return closed;
        }

        public void Dispose()
        {
            closeDialogs(delegate { form.Close(); form.Dispose(); });
        }
    }
}
