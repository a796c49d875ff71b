/*
 * Drives iGrid controls on real, shown forms to check GridHelpers.HandleGridTabKey in row and cell
 * mode, the order of multi-row selection, virtual rows filled through the dynamic-content and
 * formatting events, and check-box commits that BeforeCommitEdit can cancel. Several checks reach
 * the DataGridView the grid contains and call its members directly, to raise formatting, tooltip
 * requests and edits as user input would. Application.DoEvents after showing lets the window
 * create handles and lay out before anything is asserted.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JaldeNia.UI;
using TenTec.Windows.iGridLib;
using Xunit;

namespace TME.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Columns are added between BeginUpdate and EndUpdate, then setting Rows.Count creates
        /// that many blank rows. The form is shown and messages pumped so the grid exists on screen
        /// before the caller moves the current cell.
        /// </summary>
        private static iGrid ShowGrid(Form form, int rows, int cols, bool rowMode)
        {
            var grid = new iGrid { Dock = DockStyle.Fill, RowMode = rowMode };
            form.Controls.Add(grid);
            grid.BeginUpdate();
            for (int c = 0; c < cols; c++)
                grid.Cols.Add("col" + c, "Column " + c);
            grid.EndUpdate();
            grid.Rows.Count = rows;
            form.Show();
            Application.DoEvents();
            return grid;
        }

        [Fact]
        public void TabInRowModeMovesBetweenRowsAndLeavesTheGridAtTheEnds()
        {
            using (var form = new Form { Size = new Size(400, 300) })
            {
                iGrid grid = ShowGrid(form, 3, 2, rowMode: true);
                var handed = new List<bool>();
                // Records the direction each time the helper hands focus out of the grid, true for
                // forward and false for backward, and returns true to the helper.
                bool Handler(bool forward) { handed.Add(forward); return true; }

                // With rows 0 to 2, Tab from row 1 moves to row 2 without calling the handler. Tab
                // from row 2, the last row, stays there and calls the handler with true. Shift+Tab
                // from row 0 calls it with false.
                grid.CurCell = grid.Cells[1, 0];
                GridHelpers.HandleGridTabKey(grid, Handler, shiftPressed: false);
                Assert.Equal(2, grid.CurRow.Index);
                Assert.Empty(handed);

                GridHelpers.HandleGridTabKey(grid, Handler, shiftPressed: false);
                Assert.Equal(2, grid.CurRow.Index);
                Assert.Equal(new[] { true }, handed);

                grid.CurCell = grid.Cells[0, 0];
                GridHelpers.HandleGridTabKey(grid, Handler, shiftPressed: true);
                Assert.Equal(new[] { true, false }, handed);
            }
        }

        [Fact]
        public void TabInCellModeMovesDownTheColumn()
        {
            using (var form = new Form { Size = new Size(400, 300) })
            {
                iGrid grid = ShowGrid(form, 2, 3, rowMode: false);
                var handed = new List<bool>();

                // In cell mode Tab from row 0, column 2 moves to row 1 in the same column instead
                // of across. From that last row the next Tab calls the handler with true.
                grid.CurCell = grid.Cells[0, 2];
                GridHelpers.HandleGridTabKey(grid, f => { handed.Add(f); return true; }, shiftPressed: false);
                Assert.Equal(1, grid.CurCell.RowIndex);
                Assert.Equal(2, grid.CurCell.ColIndex);
                Assert.Empty(handed);

                GridHelpers.HandleGridTabKey(grid, f => { handed.Add(f); return true; }, shiftPressed: false);
                Assert.Equal(new[] { true }, handed);
            }
        }

        [Fact]
        public void SelectedRowsListDataAndGroupRowsInRowOrder()
        {
            using (var form = new Form { Size = new Size(400, 300) })
            {
                // Starting from zero rows, Rows.Add places the group row at index 0 and the data
                // rows at 1 and 2.
                iGrid grid = ShowGrid(form, 0, 2, rowMode: true);
                grid.SelectionMode = iGSelectionMode.MultiExtended;
                iGRow group = grid.Rows.Add();
                group.Type = iGRowType.ManualGroupRow;
                group.Cells[0].Value = "Russian";
                var term = new object();
                iGRow data1 = grid.Rows.Add();
                data1.Cells[0].Value = "кошка";
                data1.Cells[0].AuxValue = term;
                iGRow data2 = grid.Rows.Add();

                // Rows are selected out of order, yet SelectedRows lists them by index 0, 1, 2.
                // Filtering by Data type and by the AuxValue reference leaves only data1,
                // excluding the group row and the empty data2.
                data2.Selected = true;
                group.Selected = true;
                data1.Selected = true;

                Assert.Equal(new[] { 0, 1, 2 }, grid.SelectedRows.Select(r => r.Index));
                Assert.Equal(new[] { data1 }, grid.SelectedRows.Where(r => r.Type == iGRowType.Data && r.Cells[0].AuxValue == term));

                // After switching to single selection, selecting data1 makes it the only selected
                // row.
                grid.SelectionMode = iGSelectionMode.One;
                data1.Selected = true;
                Assert.Equal(new[] { data1 }, grid.SelectedRows);
            }
        }

        [Fact]
        public void VirtualRowsTakeTextColoursAndTooltipsFromTheEvents()
        {
            using (var form = new Form { Size = new Size(400, 300) })
            {
                iGrid grid = ShowGrid(form, 0, 1, rowMode: true);
                // The rows store no text: CellDynamicContents supplies each row's text from log by
                // index, and CellDynamicFormatting colours only row 1.
                var log = new[] { "Reading", "Term skipped" };
                var tips = new List<int>();
                grid.CellDynamicContents += (s, e) => e.Text = log[e.RowIndex];
                grid.CellDynamicFormatting += (s, e) => e.ForeColor = e.RowIndex == 1 ? Color.DarkGreen : e.ForeColor;
                grid.RequestCellToolTipText += (s, e) => tips.Add(e.RowIndex);
                // The rows are created after the handlers are attached, so they are displayed
                // through them.
                grid.Rows.Count = 2;

                var view = grid.Controls.OfType<DataGridView>().Single();
                Assert.Equal("Term skipped", view.Rows[1].Cells[0].FormattedValue);
                Assert.Equal(Color.DarkGreen, GetFormattedForeColor(view, 1));

                // The mouse entering a cell asks for its tooltip.
                typeof(DataGridView).GetMethod("OnCellMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view, new object[] { new DataGridViewCellEventArgs(0, 1) });
                // OnCellMouseEnter is protected and is raised through reflection. Exactly one
                // tooltip request, for row 1, must follow.
                Assert.Equal(new[] { 1 }, tips);
            }
        }

        /// <summary>
        /// Hooks CellFormatting and forces a repaint with Refresh to capture the ForeColor the view
        /// applied to the given row. The result stays Color.Empty if no formatting ran for that
        /// row.
        /// </summary>
        private static Color GetFormattedForeColor(DataGridView view, int row)
        {
            Color color = Color.Empty;
            view.CellFormatting += (s, e) => { if (e.RowIndex == row) color = e.CellStyle.ForeColor; };
            view.Refresh();
            return color;
        }

        [Fact]
        public void CheckBoxEditIsStoredUnlessBeforeCommitEditRefusesIt()
        {
            using (var form = new Form { Size = new Size(400, 300) })
            {
                var grid = new iGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                // The check-box style makes the Primary cells edit a bool value.
                var checkStyle = new iGCellStyle(true) { Type = iGCellType.Check };
                grid.Cols.Add("name", "Name");
                grid.Cols.Add("primary", "Primary").CellStyle = checkStyle;
                grid.Rows.Count = 2;
                form.Show();
                Application.DoEvents();

                bool refuse = false;
                var committed = new List<int>();
                // BeforeCommitEdit cancels the commit while refuse is set, and AfterCommitEdit
                // logs the row of every commit that goes through.
                grid.BeforeCommitEdit += (s, e) => { if (refuse) e.Result = iGEditResult.Cancel; };
                grid.AfterCommitEdit += (s, e) => committed.Add(e.RowIndex);
                var view = grid.Controls.OfType<DataGridView>().Single();

                // Acts like a click on the check box: it starts editing column 1 and flips the
                // editing value. It marks the cell dirty so the change counts, then ends the edit
                // and pumps messages so the grid's commit events run.
                void Toggle(int row)
                {
                    view.CurrentCell = view.Rows[row].Cells[1];
                    view.BeginEdit(false);
                    var editing = (IDataGridViewEditingCell)view.CurrentCell;
                    editing.EditingCellFormattedValue = !(bool)editing.EditingCellFormattedValue;
                    view.NotifyCurrentCellDirty(true);
                    view.EndEdit();
                    Application.DoEvents();
                }

                // Row 0's unset cell formats as unchecked, so toggling stores true and logs row 0.
                Toggle(0);
                Assert.Equal(true, grid.Cells[0, 1].Value);
                Assert.Equal(new[] { 0 }, committed);

                refuse = true;
                // With refuse set the commit is cancelled, so row 1 keeps its null value and the
                // log gains no entry.
                Toggle(1);
                Assert.Null(grid.Cells[1, 1].Value);
                Assert.Equal(new[] { 0 }, committed);
            }
        }
    }
}
