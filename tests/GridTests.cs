/*
 * The grid's own jobs: value access, rows, filter, column look-ups and saveFace on a WebDataWindow
 * bound to a BindingSource, then WebDataModel, DBUnit, the two column types and
 * DataWindowTableBean.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Plat.PlatControl.Tests
{
    /// <summary>
    /// Each test builds its own Screen, whose grid shows the table "item" in insertion order (ids
    /// 3, 1, 2). A test passes only if every message box it opens is wrapped in closeDialogs,
    /// because Dispose fails on any other box.
    /// </summary>
    public class GridTests
    {
        [Fact]
        public void valuesAreReadAndWrittenByRowAndDataColumn()
        {
            // Grid row 1 is table row 1, so id 1, name "a"; writing it through setValue must also
            // reach the recorder as an ItemChanged call with that row, column and value.
            using (Screen s = new Screen().show())
            {
                WebDataWindow dw = s.dw;
                dw.setValue(1, "name", "x");
                Assert.Equal("x", dw.getValue(1, "name"));
                Assert.Equal("x", dw.getCellValue(1, "name"));
                Assert.Contains("ItemChanged 1 name x", s.events.calls);

                dw.setCellValue(2, "name", "y");
                Assert.Equal("y", dw.getCellValue(2, "name"));
                // An unknown column in getCellValue yields null without a message box, since a box
                // outside closeDialogs would fail Dispose.
                Assert.Null(dw.getCellValue(2, "nothing"));

                // DBNull written into a cell reads back as null.
                dw.setValue(0, "name", DBNull.Value);
                Assert.Null(dw.getValue(0, "name"));
                // getValue differs from getCellValue here: an unknown column opens exactly one
                // message box and still returns null.
                Assert.Equal(1, s.closeDialogs(delegate { Assert.Null(dw.getValue(0, "nothing")); }));

                Assert.Equal(1, dw.getDataRow(1)["id"]);
                // A row index past the three rows gives null, with no message box.
                Assert.Null(dw.getDataRow(9));

                dw.setCurRow(2);
                Assert.Equal(2, dw.getCurRow());
                Assert.Same(dw.getDataRow(2), dw.getCurDataRow());
            }
        }

        [Fact]
        public void addRowSortsByPrimaryKeyAndMakesTheNewRowCurrent()
        {
            using (Screen s = new Screen().show())
            {
                // After addRow the grid reads in primary-key order (row 0 is id 1, row 2 is id 3),
                // and the new row is current and in edit, so typing into EditingControl fills it.
                DataRowView added = s.dw.addRow();
                Assert.Equal(1, s.dw.getValue(0, "id"));
                Assert.Equal(3, s.dw.getValue(2, "id"));
                Assert.Same(added.Row, s.dw.getCurDataRow());
                s.dw.EditingControl.Text = "4";
                // The typed 4 is committed and the row is found by key 4 with state Added.
                Assert.True(s.dw.acceptData());
                Assert.Equal(DataRowState.Added, s.table.Rows.Find(4).RowState);

                // a second row with the same key breaks the primary key
                s.dw.addRow();
                s.dw.EditingControl.Text = "4";
                // A second id of 4 breaks the primary key, so acceptData returns false, and no
                // message box is allowed to open.
                Assert.False(s.dw.acceptData());
            }
        }

        [Fact]
        public void rowsAreInsertedDeletedClearedAndAccepted()
        {
            using (Screen s = new Screen().show())
            {
                WebDataWindow dw = s.dw;
                // insertRow without an index puts a blank row at the current row's position, here
                // table index 1.
                dw.setCurRow(1);
                DataRow blank = dw.insertRow();
                Assert.Same(blank, s.table.Rows[1]);

                DataRow row = s.table.NewRow();
                row["id"] = 9;
                dw.insertRow(0, row);
                Assert.Same(row, s.table.Rows[0]);
                // Index -1 opens one message box and adds nothing, so the count is 3 original + 2
                // inserted = 5.
                Assert.Equal(1, s.closeDialogs(delegate { dw.insertRow(-1, s.table.NewRow()); }));
                Assert.Equal(5, s.table.Rows.Count);

                dw.AcceptChanges();
                // After AcceptChanges the inserted rows are Unchanged.
                Assert.Equal(DataRowState.Unchanged, row.RowState);

                dw.deleterow(0);
                // Deleting position 0 drops the BindingSource count from 5 to 4; a second delete,
                // of the current row, takes it to 3.
                Assert.Equal(4, s.bds.Count);
                dw.setCurRow(0);
                DataRow current = dw.getCurDataRow();
                dw.deleterow();
                Assert.Equal(3, s.bds.Count);
                // The deleted row stays in the table with state Deleted because it had already
                // been accepted.
                Assert.Equal(DataRowState.Deleted, current.RowState);

                dw.clearData();
                Assert.Equal(0, s.table.Rows.Count);
            }
        }

        [Fact]
        public void filterShowsOnlyMatchingRowsAndReportsABadExpression()
        {
            using (Screen s = new Screen().show())
            {
                // Of amounts 30, 10 and 20 only 20 and 30 pass "amount > 15", so two grid rows
                // remain.
                s.dw.setFilter("amount > 15");
                s.dw.Filter();
                Assert.Equal(2, s.dw.Rows.Count);
                Assert.Equal("amount > 15", s.dw.getFilter());

                s.dw.setFilter("amount >");
                // The incomplete expression opens one message box and keeps the two rows of the
                // earlier filter.
                Assert.Equal(1, s.closeDialogs(s.dw.Filter));
                Assert.Equal(2, s.dw.Rows.Count);
            }
        }

        [Fact]
        public void columnsAreFoundByDataColumnName()
        {
            using (Screen s = new Screen().show())
            {
                WebDataWindow dw = s.dw;
                // Names match without regard to case: "AMOUNT" finds column 2, and a missing name
                // gives -1.
                Assert.Equal(2, dw.getColIndex("AMOUNT"));
                Assert.Equal(-1, dw.getColIndex("nothing"));
                Assert.Equal("day", dw.getDataGridColumn("Day").Name);
                Assert.Null(dw.getDataGridColumn("nothing"));
                Assert.Equal("类别", dw.getColHeadText("KIND"));
                Assert.Null(dw.getColHeadText("nothing"));
                Assert.Equal("amount", dw.getColName(2));
                // An index past the five columns gives an empty string, not null.
                Assert.Equal("", dw.getColName(9));

                // memo exists only in the DataTable, with no grid column, yet haveColumn finds it,
                // so the check looks at the table.
                s.table.Columns.Add("memo", typeof(string));
                Assert.True(dw.haveColumn("memo"));
                Assert.False(dw.haveColumn("nothing"));

                // int and decimal columns both map to "Numeric", DateTime to "Date", string to
                // "String", and an unknown name also falls back to "String".
                Assert.Equal("Numeric", dw.getColumnDataType("id"));
                Assert.Equal("Numeric", dw.getColumnDataType("amount"));
                Assert.Equal("Date", dw.getColumnDataType("day"));
                Assert.Equal("String", dw.getColumnDataType("name"));
                Assert.Equal("String", dw.getColumnDataType("nothing"));

                Assert.False(dw.isSelectColumn("kind"));
                dw.setSelectColArray(new ArrayList { "kind" });
                // The selection list matches by exact name: "kind" marks column 4, "KIND" does
                // not, and only the marked column turns LightCyan.
                Assert.True(dw.isSelectColumn(4));
                Assert.False(dw.isSelectColumn("KIND"));
                Assert.Equal(Color.LightCyan, dw.Columns[4].DefaultCellStyle.BackColor);
                Assert.NotEqual(Color.LightCyan, dw.Columns[1].DefaultCellStyle.BackColor);
            }
        }

        [Fact]
        public void saveFaceWritesEachColumnToTheFileNamedByTheGrid()
        {
            using (Screen s = new Screen().show())
            {
                string file = Path.Combine(Path.GetTempPath(), "face" + Guid.NewGuid() + ".xml");
                // saveFace writes to the path held in the grid's Name and opens one message box.
                s.dw.Name = file;
                s.dw.Columns[1].Width = 123;
                Assert.Equal(1, s.closeDialogs(s.dw.saveFace));

                DataSet face = new DataSet();
                face.ReadXml(file);
                File.Delete(file);
                DataTable rows = face.Tables["face"];
                // One "face" row per grid column, five in all, in column order, so row 1 is
                // "name". The width reads back as the string "123" because ReadXml without a
                // schema loads text.
                Assert.Equal(5, rows.Rows.Count);
                Assert.Equal("name", rows.Rows[1]["colname"]);
                Assert.Equal("名称", rows.Rows[1]["headtext"]);
                Assert.Equal("123", rows.Rows[1]["colwidth"]);
            }
        }

        [Fact]
        public void webDataModelWorksOnTheTableBehindABindingSource()
        {
            using (Screen s = new Screen().show())
            {
                // The model shares the table behind the BindingSource and returns the SQL it was
                // given.
                WebDataModel model = new WebDataModel(s.bds, "select * from item", " item ");
                Assert.Same(s.table, model.getDataTable());
                Assert.Equal("select * from item", model.getTableSql());

                model.setValue(0, "name", "z");
                Assert.Equal("z", model.getValue(0, "name"));
                // As on the grid, an unknown column opens one message box and returns null.
                Assert.Equal(1, s.closeDialogs(delegate { Assert.Null(model.getValue(0, "nothing")); }));
                Assert.Equal(1, model.getDataRow(1)["id"]);
                Assert.Null(model.getDataRow(9));

                model.setFilter("id < 3");
                model.Filter();
                // "id < 3" keeps ids 1 and 2; the empty filter afterwards shows all rows again.
                Assert.Equal(2, s.bds.Count);
                Assert.Equal("id < 3", model.getFilter());
                model.setFilter("");
                model.Filter();

                DataRowView added = model.addRow();
                // The new row is appended at table index 3. Unlike the grid's addRow, the current
                // row stays table row 0.
                Assert.Same(added.Row, model.getDataRow(3));
                DataRow first = model.getCurDataRow();
                Assert.Same(model.getDataRow(0), first);
                Assert.True(model.deleteRow());
                // The removed row was Unchanged, so it remains with state Deleted.
                Assert.Equal(DataRowState.Deleted, first.RowState);
                Assert.True(model.deleteRow(0));
                // An index past the rows returns false without a message box.
                Assert.False(model.deleteRow(9));

                model.clearData();
                Assert.Equal(0, s.table.Rows.Count);
            }
        }

        [Fact]
        public void dbUnitKeepsItsListsInOrder()
        {
            DBUnit unit = new DBUnit();
            // Each setter stores a list read back by position; an index past its end gives null
            // rather than throwing.
            unit.setPrimaryKeyHashtable(new ArrayList { "id", "line" });
            unit.setViewNameHashtable(new ArrayList { "v_item" });
            unit.setTableHashtable(new ArrayList { "item" });
            unit.setQryColStrHashtable(new ArrayList { "id,name" });
            unit.setUpdateColStrHashtable(new ArrayList { "name" });
            Assert.Equal("line", unit.getPrimaryKey(1));
            Assert.Null(unit.getPrimaryKey(2));
            Assert.Equal("v_item", unit.getViewName(0));
            Assert.Null(unit.getViewName(1));
            Assert.Equal("item", unit.getTableName(0));
            Assert.Null(unit.getTableName(1));
            Assert.Equal("id,name", unit.getQueryColStr(0));
            Assert.Null(unit.getQueryColStr(1));
            Assert.Equal("name", unit.getUpdateColStr(0));
            Assert.Null(unit.getUpdateColStr(1));
        }

        [Fact]
        public void calendarColumnEditsADateThroughItsCalendarCell()
        {
            using (Screen s = new Screen().show())
            {
                // Grid row 1 is id 1, whose day is 2024-01-01, and editCell returns the calendar's
                // editing control.
                CalendarEditingControl picker = (CalendarEditingControl)s.editCell(1, "day");
                Assert.Equal(new DateTime(2024, 1, 1), picker.Value.Date);
                picker.Value = new DateTime(2025, 5, 6);
                Assert.True(s.dw.EndEdit());
                Assert.Equal(new DateTime(2025, 5, 6), ((DateTime)s.dw.getValue(1, "day")).Date);
                // After EndEdit the picked date is stored in the row and shown as a short date.
                Assert.Equal(new DateTime(2025, 5, 6).ToShortDateString(), s.dw.Rows[1].Cells["day"].FormattedValue);

                // The calendar column accepts only a calendar cell as template; a check-box cell
                // throws InvalidCastException.
                Assert.Throws<InvalidCastException>(delegate { s.dw.Columns["day"].CellTemplate = new DataGridViewCheckBoxCell(); });
            }
        }

        [Fact]
        public void comboEditBoxColumnKeepsATypedValue()
        {
            using (Screen s = new Screen().show())
            {
                // The DropDown style lets text be typed that is not in the list.
                ComboBox box = (ComboBox)s.editCell(1, "kind");
                Assert.Equal(ComboBoxStyle.DropDown, box.DropDownStyle);
                box.Text = "Z";
                // Moving the current cell ends the edit, which commits "Z" to the row, shows it,
                // and adds it to the column's items.
                s.dw.CurrentCell = s.dw.Rows[1].Cells["name"];
                Assert.Equal("Z", s.dw.getValue(1, "kind"));
                Assert.Equal("Z", s.dw.Rows[1].Cells["kind"].FormattedValue);
                Assert.True(((DataGridViewComboBoxColumn)s.dw.Columns["kind"]).Items.Contains("Z"));
            }
        }

        [Fact]
        public void tableBeanFindsANestedGridAndAttachesTheExportMenu()
        {
            DataWindowTableBean bean = new DataWindowTableBean();
            Panel panel = new Panel();
            WebDataWindow dw = new WebDataWindow();
            panel.Controls.Add(dw);
            bean.Controls.Add(panel);
            // The bean finds the grid even inside a nested panel and puts the export item first in
            // the grid's context menu.
            Assert.Same(dw, bean.getDataWindow());
            Assert.Equal("导出到EXCEL", dw.ContextMenuStrip.Items[0].Text);

            // The screen is never shown; it serves only to close and count the one message box
            // that a bean without a grid opens.
            using (Screen s = new Screen())
            {
                DataWindowTableBean empty = new DataWindowTableBean();
                Assert.Equal(1, s.closeDialogs(delegate { Assert.Null(empty.getDataWindow()); }));
            }
        }
    }
}
