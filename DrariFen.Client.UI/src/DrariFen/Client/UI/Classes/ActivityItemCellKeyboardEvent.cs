/*
 * Keyboard handling for the activity item grid. Return opens the focused item, Shift with Up or
 * Down grows the selection by one row past its edge, and Home and End jump to the first data row
 * and the last row. Items are looked up from the grid's data source by row position, and any other
 * key gets the base controller's handling.
 */
using System.Windows.Forms;
using Google.Documents;

namespace DrariFen.Client.UI.Classes
{
    internal class ActivityItemCellKeyboardEvent:SourceGrid.Cells.Controllers.ControllerBase
    {
        public override void OnKeyDown(SourceGrid.CellContext sender, KeyEventArgs e)
        {
            // Shift counts only when it is held and the grid has Shift enabled in SpecialKeys;
            // otherwise Up and Down break out without being handled and without calling base.
            bool shiftEnabled = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) && (sender.Grid.SpecialKeys & SourceGrid.GridSpecialKeys.Shift) == SourceGrid.GridSpecialKeys.Shift;

            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;
                        ActivityItem item = (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row);
                        
                        // A null row, or an outbox, action or deleted item, is skipped. The key is
                        // still marked handled in every case. Any type other than spreadsheet or
                        // document goes to the browser.
                        if (item != null && !item.IsOutBoxItem && !item.IsActionItem && !item.IsDeletedItem)
                        {
                            // open office immediately if it is an Office document
                            if (item.DocType == Document.DocumentType.SpreadSheet || item.DocType == Document.DocumentType.Document)
                            {
                                ActivityItemHelpers.Instance.RaiseAction(this, ActionTypes.OpenLocalFileAsOfficeDoc, item);
                                sender.Invalidate();
                            }
                            else
                            {
                                ActivityItemHelpers.OpenFileInBrowser(item, false);
                            }
                        }
                        e.Handled = true;
                    }
                    break;
                case Keys.Up:
                case Keys.Down:
                    // Use custom shift select value
                    if (shiftEnabled == true)
                    {
                        bool isUpKey = e.KeyCode == Keys.Up;
                        int nextIndex = 0;
                        // The target is one above the lowest selected row or one below the
                        // highest. Example with rows 3 to 5 selected: Up starts at Rows.Count and
                        // ends at 2, Down starts at 0 and ends at 6. With nothing selected the
                        // index stays 0.
                        int[] selectedRows = sender.Grid.Selection.GetSelectionRegion().GetRowsIndex();
                        if (selectedRows.Length > 0)
                        {
                            // we are going up
                            if (isUpKey == true)
                                nextIndex = sender.Grid.Rows.Count;
                            // find the next row to increment or decrement to
                            foreach (int currentIndex in selectedRows)
                            {
                                // going up
                                if (isUpKey == true)
                                {
                                    // we want the smallest 
                                    if (currentIndex <= nextIndex)
                                        nextIndex = currentIndex - 1;
                                }
                                // going down
                                else
                                {
                                    // The order of selectedRows does not change the result,
                                    // because each larger index moves the running value past
                                    // itself.
                                    if (currentIndex >= nextIndex)
                                        nextIndex = currentIndex + 1;
                                }
                            }
                        }
                        // off the top
                        nextIndex = (nextIndex < 0 ) ? 0 : nextIndex;                                                                           
                        // off the bottom
                        nextIndex = (nextIndex >= sender.Grid.Rows.Count - 1) ? sender.Grid.Rows.Count - 1 : nextIndex;                       
                        // don't focus rows that are already selected
                        if (sender.Grid.Selection.IsSelectedRow(nextIndex) == false)
                            sender.Grid.Selection.Focus(new SourceGrid.Position(nextIndex, 0), false);

                        // The result is clamped to the grid's rows, so Up with row 0 selected
                        // gives -1 and then 0. Focus with false adds the row without clearing the
                        // selection. The key is marked handled even when the target was already
                        // selected and nothing changes.
                        e.Handled = true;
                    }
                    break;
                // focus the first item
                case Keys.Home:
                    SourceGrid.DataGrid grid2 = sender.Grid as SourceGrid.DataGrid;
                    // Starts at FixedRows to skip the header rows and passes true, which replaces
                    // the selection with that one row. Neither Home nor End marks the key handled
                    // or calls base.
                    grid2.Selection.Focus(new SourceGrid.Position(grid2.FixedRows, 0), true);
                    break;
                // focus the last item
                case Keys.End:
                    SourceGrid.DataGrid grid3 = sender.Grid as SourceGrid.DataGrid;
                    // Focuses the last row in column 0 and resets the selection, the same way as
                    // Home.
                    grid3.Selection.Focus(new SourceGrid.Position(grid3.Rows.Count - 1, 0), true);
                    break;
                default:
                    base.OnKeyDown(sender,e);
                    break;
            }            
        }
    }
}
