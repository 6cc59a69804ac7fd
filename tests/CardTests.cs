/*
 * The joined parts: the grid's callbacks, its edit lock and Enter key, and the card linked to the
 * grid with setCard, whose fields show and edit the grid's current row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace Plat.PlatControl.Tests
{
    /// <summary>
    /// Each test builds a Screen, shows it and disposes it at the end of the using block; the card
    /// tests call withCard first.
    /// </summary>
    public class CardTests
    {
        [Fact]
        public void gridEditsAskItemChangingAndReportItemChanged()
        {
            using (Screen s = new Screen().show())
            {
                // Writing into the editing control puts the cell in edit mode. EndEdit then asks
                // ItemChanging with row 1, column name and the new text, and the refusal leaves
                // the stored value a.
                s.editCell(1, "name").Text = "new";
                Assert.True(s.dw.IsCurrentCellInEditMode);
                s.events.allowItem = false;
                s.dw.EndEdit();
                Assert.Contains("ItemChanging 1 name new", s.events.calls);
                Assert.Equal("a", s.dw.getValue(1, "name"));

                s.events.allowItem = true;
                // Once allowed, the same pending text commits, EndEdit returns true and
                // ItemChanged follows.
                Assert.True(s.dw.EndEdit());
                Assert.Equal("new", s.dw.getValue(1, "name"));
                Assert.Contains("ItemChanged 1 name new", s.events.calls);
            }
        }

        [Fact]
        public void lookupColumnsRaisePopSelectAndOthersDoubleClick()
        {
            using (Screen s = new Screen().show())
            {
                s.dw.setSelectColArray(new ArrayList { "kind" });
                // With kind in the select list, setting it reports popSelect with event name
                // ItemChanged and no plain ItemChanged at all.
                s.dw.setValue(1, "kind", "B");
                Assert.Contains("popSelect ItemChanged kind", s.events.calls);
                Assert.DoesNotContain(s.events.calls, c => c.StartsWith("ItemChanged"));

                s.dw.setIsEdit(true);
                s.dw.setEditType(3);
                // The arguments are column then row: column 4 of row 1 is kind, a select column,
                // so popSelect reports DoubleClick; column 1 is name, which gets the plain
                // DoubleClick.
                Screen.raise(s.dw, "OnCellDoubleClick", new DataGridViewCellEventArgs(4, 1));
                Assert.Contains("popSelect DoubleClick kind", s.events.calls);
                Screen.raise(s.dw, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 2));
                Assert.Contains("DoubleClick 2 name", s.events.calls);

                // an unchanged row is locked against lookups while editing is off
                s.events.calls.Clear();
                s.dw.setIsEdit(false);
                Screen.raise(s.dw, "OnCellDoubleClick", new DataGridViewCellEventArgs(4, 2));
                Assert.Empty(s.events.calls);
            }
        }

        [Fact]
        public void rowChecksCanRefuseToLeaveARowWhileTheGridHasFocus()
        {
            using (Screen s = new Screen().show())
            {
                s.other.Focus();
                // Focus goes to another control and back so that the grid holds the focus when the
                // row checks run.
                s.dw.Focus();
                s.dw.CurrentCell = s.dw.Rows[1].Cells["name"];
                Assert.Contains("RowFocusChanged 1 name", s.events.calls);

                s.events.allowRow = false;
                // A refused RowValidating cancels leaving row 1.
                Assert.True(leaveRow(s.dw, 1));
                Assert.Contains("RowValidating 1", s.events.calls);

                s.events.allowRow = true;
                s.events.allowFocus = false;
                // Once RowValidating passes, RowFocusChanging can still cancel; getEventRet then
                // reads 0, and reads 1 after both checks pass.
                Assert.True(leaveRow(s.dw, 1));
                Assert.Contains("RowFocusChanging 1 name", s.events.calls);
                Assert.Equal(0, s.dw.getEventRet());

                s.events.allowFocus = true;
                Assert.False(leaveRow(s.dw, 1));
                Assert.Equal(1, s.dw.getEventRet());

                // after the grid loses focus no row check runs
                s.other.Focus();
                s.events.allowRow = false;
                s.events.calls.Clear();
                Assert.False(leaveRow(s.dw, 1));
                Assert.Empty(s.events.calls);
            }
        }

        /// <summary>
        /// Raises RowValidating as the grid does when the current row is left; true when refused.
        /// </summary>
        private static bool leaveRow(WebDataWindow dw, int row)
        {
            // Column 1 is name, so the focus callback reports 1 name.
            DataGridViewCellCancelEventArgs e = new DataGridViewCellCancelEventArgs(1, row);
            Screen.raise(dw, "OnRowValidating", e);
            return e.Cancel;
        }

        [Fact]
        public void keysAreForwardedAndEnterMovesToTheNextEditableCell()
        {
            using (Screen s = new Screen().show())
            {
                // A key down such as F5 reaches KeyClicked with its key code.
                Screen.raise(s.dw, "OnKeyDown", new KeyEventArgs(Keys.F5));
                Assert.Contains("KeyClicked F5", s.events.calls);

                s.dw.Columns["name"].ReadOnly = true;
                s.dw.CurrentCell = s.dw.Rows[0].Cells["id"];
                // Enter moves right and skips read-only columns: from id at column 0, it passes
                // the read-only name and lands on amount at column 2.
                pressKey(s.dw, Keys.Return);
                Assert.Equal(2, s.dw.CurrentCell.ColumnIndex);
                s.dw.CurrentCell = s.dw.Rows[0].Cells["kind"];
                // From kind, the last column, Enter wraps to column 0 of the next row.
                pressKey(s.dw, Keys.Return);
                Assert.Equal(1, s.dw.CurrentCell.RowIndex);
                Assert.Equal(0, s.dw.CurrentCell.ColumnIndex);

                int entered = 0;
                s.dw.enterKey += delegate { entered++; };
                // With the default Enter handling off, Enter raises enterKey once and the current
                // cell stays where it is.
                s.dw.setDefaultEnterKeyFlag(false);
                pressKey(s.dw, Keys.Return);
                Assert.Equal(1, entered);
                Assert.Equal(0, s.dw.CurrentCell.ColumnIndex);
            }
        }

        /// <summary>
        /// Hands a key press to the control as the message loop does; true when the control took
        /// it, so it never reaches the field.
        /// </summary>
        private static bool pressKey(Control control, Keys key)
        {
            // 0x100 is WM_KEYDOWN with the key code as wParam; PreProcessMessage returns true when
            // the control consumed the key.
            Message m = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            return control.PreProcessMessage(ref m);
        }

        [Fact]
        public void unchangedRowsAreLockedUnlessEditingIsOn()
        {
            using (Screen s = new Screen().show())
            {
                s.dw.Focus();
                s.dw.setEditType(3);
                s.dw.setIsEdit(false);
                // With edit type 3 and editing off, moving onto the unchanged row 1 doesn't start
                // editing, while moving onto the row just added by addRow does.
                s.dw.CurrentCell = s.dw.Rows[1].Cells["name"];
                Assert.False(s.dw.IsCurrentCellInEditMode);

                s.dw.addRow();
                int added = s.dw.Rows.Count - 1;
                s.dw.CurrentCell = s.dw.Rows[added].Cells["name"];
                Assert.True(s.dw.IsCurrentCellInEditMode);

                // setUseCardFlag(true) locks even the added row.
                s.dw.setUseCardFlag(true);
                s.dw.CurrentCell = s.dw.Rows[added].Cells["amount"];
                Assert.False(s.dw.IsCurrentCellInEditMode);

                // edit type 1 locks unchanged rows again on every row move
                s.dw.setUseCardFlag(false);
                s.dw.setEditType(1);
                s.dw.setIsEdit(true);
                s.dw.CurrentCell = s.dw.Rows[0].Cells["name"];
                Assert.False(s.dw.IsCurrentCellInEditMode);
            }
        }

        [Fact]
        public void cardShowsTheCurrentRowAndTheGridsChanges()
        {
            using (Screen s = new Screen().withCard().show())
            {
                s.dw.setCurRow(2);
                // showCard replaces the stray text with row 2's name, b, and a later setValue on
                // the grid reaches the field too.
                s.nameItem.Text = "junk";
                s.dw.showCard();
                Assert.Equal("b", s.nameItem.Text);

                s.dw.setValue(2, "name", "q");
                Assert.Equal("q", s.nameItem.Text);
            }
        }

        [Fact]
        public void aFieldEditedInTheCardLandsInTheCurrentRow()
        {
            using (Screen s = new Screen().withCard().show())
            {
                s.dw.setCurRow(2);
                // Focusing a field makes it the card's current item. When focus moves back to the
                // grid, the typed text lands in row 2 only, row 0 keeps c, and ItemChanged is
                // reported.
                s.nameItem.Focus();
                Assert.Same(s.nameItem, s.card.getCurItem());
                s.nameItem.Text = "typed";
                s.dw.Focus();
                Assert.Equal("typed", s.dw.getValue(2, "name"));
                Assert.Equal("c", s.dw.getValue(0, "name"));
                Assert.Contains("ItemChanged 2 name typed", s.events.calls);
            }
        }

        [Fact]
        public void acceptDataCommitsTheFocusedField()
        {
            using (Screen s = new Screen().withCard().show())
            {
                s.dw.setCurRow(1);
                s.amountItem.Focus();
                s.amountItem.Text = "12.5";
                // The test sets Modified as typing would; the text then commits as the decimal
                // 12.5.
                s.amountItem.Modified = true;
                Assert.True(s.card.acceptData());
                Assert.Equal(12.5m, s.dw.getValue(1, "amount"));
                Assert.Contains("ItemChanged 1 amount 12.5", s.events.calls);

                // the field writes into the row it shows last, even one whose value is empty
                s.dw.setCurRow(0);
                s.dw.showCard();
                // Row 0 is shown first, then row 2 with its name emptied, so the write must go to
                // row 2 and leave row 0's c.
                s.table.Rows.Find(2)["name"] = DBNull.Value;
                s.dw.setCurRow(2);
                s.dw.showCard();
                s.nameItem.Focus();
                s.nameItem.Text = "typed";
                Assert.True(s.card.acceptInput());
                Assert.Equal("typed", s.dw.getValue(2, "name"));
                Assert.Equal("c", s.dw.getValue(0, "name"));
            }
        }

        [Fact]
        public void textFieldsRefuseTextThatIsNotOfTheColumnsType()
        {
            using (Screen s = new Screen().withCard().show())
            {
                // text of the wrong type is refused before the caller is asked
                s.amountItem.Text = "abc";
                // abc fails the numeric check in the amount field: the test expects one dialog and
                // no ItemChanging for it.
                Assert.Equal(1, s.closeDialogs(delegate { s.card.ValidateChildren(); }));
                Assert.DoesNotContain(s.events.calls, c => c.StartsWith("ItemChanging 0 amount"));

                s.amountItem.Text = "-3";
                s.events.allowItem = false;
                // -3 is numeric, so the caller is asked and its refusal shows in getEventRet; 12.5
                // then passes.
                s.card.ValidateChildren();
                Assert.Contains("ItemChanging 0 amount -3", s.events.calls);
                Assert.False(s.amountItem.getEventRet());

                s.events.allowItem = true;
                s.amountItem.Text = "12.5";
                s.card.ValidateChildren();
                Assert.True(s.amountItem.getEventRet());

                TextDataWindowCardItem dayText = new TextDataWindowCardItem();
                dayText.DataBindings.Add("Text", s.bds, "day");
                s.card.Controls.Add(dayText);
                // The card is set up again so that it takes in the field just added to it.
                s.card.setDataWindow(s.dw);
                s.card.setCard();
                s.card.setDBEventInterface(s.events);
                // February 30 exists in no year, so that text can't parse and one dialog follows;
                // 2024 is a leap year, so 2024-02-29 parses and reaches ItemChanging.
                dayText.Text = "2023-02-30";
                Assert.Equal(1, s.closeDialogs(delegate { s.card.ValidateChildren(); }));
                dayText.Text = "2024-02-29";
                Assert.Equal(0, s.closeDialogs(delegate { s.card.ValidateChildren(); }));
                Assert.Contains("ItemChanging 0 day 2024-02-29", s.events.calls);

                // a yes/no column takes the text true or false
                s.table.Columns.Add("done", typeof(bool)).DefaultValue = false;
                TextDataWindowCardItem doneText = new TextDataWindowCardItem();
                doneText.DataBindings.Add("Text", s.bds, "done");
                s.card.Controls.Add(doneText);
                s.card.setDataWindow(s.dw);
                s.card.setCard();
                s.card.setDBEventInterface(s.events);
                doneText.Text = "true";
                Assert.Equal(0, s.closeDialogs(delegate { s.card.ValidateChildren(); }));
                Assert.Contains("ItemChanging 0 done true", s.events.calls);
            }
        }

        [Fact]
        public void comboFieldWritesANewSelectionBack()
        {
            using (Screen s = new Screen().withCard().show())
            {
                s.dw.setCurRow(1);
                s.kindItem.Focus();
                // Choosing B while the combo has focus writes B into row 1 and reports
                // ItemChanged.
                s.kindItem.SelectedValue = "B";
                Assert.Equal("B", s.dw.getValue(1, "kind"));
                Assert.Contains("ItemChanged 1 kind B", s.events.calls);
            }
        }

        [Fact]
        public void comboFieldWritesNothingBackForValuesItOnlyShows()
        {
            using (Screen s = new Screen().withCard().show())
            {
                // the date field's binding can't show an empty date
                s.table.Columns["day"].DefaultValue = DateTime.Today;
                s.dw.setCurRow(1);
                s.dw.addRow();
                s.dw.setCurRow(0);
                // a grid value missing from the combo's list, shown while the field has the focus
                s.kindItem.Focus();
                // Only the grid's own write reaches the table: Z lands in the row with id 2, the
                // rows with ids 1 and 3 stay Unchanged, and only one ItemChanged for kind is
                // reported.
                s.dw.setValue(1, "kind", "Z");
                Assert.Equal(DataRowState.Unchanged, s.table.Rows.Find(1).RowState);
                Assert.Equal(DataRowState.Unchanged, s.table.Rows.Find(3).RowState);
                Assert.Equal("Z", s.table.Rows.Find(2)["kind"]);
                Assert.Single(s.events.calls, c => c.StartsWith("ItemChanged") && c.Contains(" kind "));
            }
        }

        [Fact]
        public void enterInTheJumpFieldFocusesTheAcceptButton()
        {
            using (Screen s = new Screen().withCard().show())
            {
                Button ok = new Button();
                s.form.Controls.Add(ok);
                // setJump ties the amount field to the button: Enter there focuses the button,
                // while Enter in name doesn't.
                s.card.setJump("amount", ok);
                s.nameItem.Focus();
                pressKey(s.nameItem, Keys.Return);
                Assert.False(ok.Focused);
                s.amountItem.Focus();
                pressKey(s.amountItem, Keys.Return);
                Assert.True(ok.Focused);
            }
        }

        [Fact]
        public void disabledFieldsStayReadOnlyWhenTheCardIsEditable()
        {
            using (Screen s = new Screen().withCard().show())
            {
                // The id field stays enabled but is colored LavenderBlush and is not editable,
                // unlike name.
                Assert.True(s.idItem.Enabled);
                Assert.Equal(Color.LavenderBlush, s.idItem.BackColor);
                Assert.False(s.idItem.getIsEdit());
                Assert.True(s.nameItem.getIsEdit());
                // a read-only field takes the keys typed into it, and Tab still leaves it
                s.idItem.Focus();
                // The read-only field consumes the digit key while name lets it through, and Tab
                // still moves focus off the read-only field.
                Assert.True(pressKey(s.idItem, Keys.D5));
                Assert.False(pressKey(s.nameItem, Keys.D5));
                pressKey(s.idItem, Keys.Tab);
                Assert.False(s.idItem.Focused);

                // Turning card editing off makes name, kind and day consume typed keys too;
                // turning it back on restores name, but id stays read-only.
                s.card.setIsEdit(false);
                Assert.False(s.nameItem.getIsEdit());
                foreach (Control item in new Control[] { s.nameItem, s.kindItem, s.dayItem })
                {
                    Assert.True(pressKey(item, Keys.D5));
                }
                Assert.False(s.card.getIsEdit());
                s.card.setIsEdit(true);
                Assert.True(s.nameItem.getIsEdit());
                Assert.False(s.idItem.getIsEdit());
            }
        }
    }
}
