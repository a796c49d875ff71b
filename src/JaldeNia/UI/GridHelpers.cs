using System;
using System.Drawing;
using System.Linq;
using TenTec.Windows.iGridLib;

namespace JaldeNia.UI
{
    public static class GridHelpers
    {
        /// <summary>
        /// Sets the grid's selection highlight color such that it appears similar to the kind
        /// of "blend" that we see in the Word ribbon, for example, where, over time, colors have
        /// become less stark and more muted. It slightly emphasizes the editor control's text color.
        /// </summary>
        public static void SetModernSelectionHighlightColor(iGrid grid)
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            grid.SelCellsBackColor = Color.FromArgb(
                (2 * SystemColors.Highlight.R + 8 * SystemColors.Window.R) / 10,
                (2 * SystemColors.Highlight.G + 8 * SystemColors.Window.G) / 10,
                (2 * SystemColors.Highlight.B + 8 * SystemColors.Window.B) / 10);
            grid.SelCellsForeColor = Color.FromArgb(
                (2 * SystemColors.HighlightText.R + 8 * SystemColors.WindowText.R) / 10,
                (2 * SystemColors.HighlightText.G + 8 * SystemColors.WindowText.G) / 10,
                (2 * SystemColors.HighlightText.B + 8 * SystemColors.WindowText.B) / 10);
        }


        /// <param name="processTabKeyHandler">A delegate which accepts the shiftIsUp argument and returns a boolean
        /// indicating whether cancellation removes the cell focus from the grid at all.</param>
        public static void HandleGridTabKey(iGrid grid, Func<bool, bool> processTabKeyHandler, bool shiftPressed)
        {
            // In row mode the iGrid left and right focus actions move between rows, so Tab maps to
            // them.
            if (grid.RowMode)
            { 
                int rowIndex = grid.CurRow is null ? -1 : grid.CurRow.Index;
                if (shiftPressed)
                {
                    grid.PerformAction(iGActions.FocusCellLeft);
                    // Note: in "row mode", this "Left" action actually goes Up...
                }
                else
                {
                    grid.PerformAction(iGActions.FocusCellRight);
                    // ... and this "Right" action actually goes Down.
                }

                // Didn't move; most likely, we're at the end of the grid.
                int newRowIndex = grid.CurRow is null ? -1 : grid.CurRow.Index;
                // Focus did not move, so Tab is handed to the handler with true when Shift was not
                // pressed.
                if (rowIndex == newRowIndex)
                {
                    // The handler's result is not used; the method returns either way.
                    bool consumeTab = processTabKeyHandler((shiftPressed == false));
                    return;
                }
            }
            else
            {
                int rowIndex, colIndex;

                if (grid.CurCell != null)
                {
                    rowIndex = grid.CurCell.RowIndex;
                    colIndex = grid.CurCell.ColIndex;
                }
                else
                {
                    rowIndex = -1;
                    colIndex = -1;
                }

                if (shiftPressed)
                {
                    // In cell mode Shift+Tab moves up and Tab moves down within the column, not
                    // across cells.
                    grid.PerformAction(iGActions.FocusCellUp);
                }
                else
                {
                    grid.PerformAction(iGActions.FocusCellDown);
                }

                // Didn't move; most likely, we're at the end of the grid.
                int newRowIndex, newColIndex;
                if (grid.CurCell != null)
                {
                    newRowIndex = grid.CurCell.RowIndex;
                    newColIndex = grid.CurCell.ColIndex;
                }
                else
                {
                    newRowIndex = -1;
                    newColIndex = -1;
                }

                // Both row and column must be unchanged to count as not moved; no current cell
                // before and after also counts.
                if (newRowIndex == rowIndex && newColIndex == colIndex)
                {
                    bool consumeTab = processTabKeyHandler((shiftPressed == false));
                    return;
                }
            }
        }

    }
}
