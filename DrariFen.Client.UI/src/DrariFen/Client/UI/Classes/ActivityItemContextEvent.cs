/*
 * Handles right clicks on data rows of the activity grid. It picks one of the menus its owner
 * assigned through the write-only properties, based on the item's kind and how many rows are
 * selected, and shows it at the mouse position. A menu that was never assigned stays null, so
 * nothing is shown for that case.
 */
using System;
using System.Windows.Forms;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;
using SourceGrid;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Shows the context menu that fits the right-clicked activity item.
    /// </summary>
    internal class ActivityItemContextEvent : SourceGrid.Cells.Controllers.ControllerBase
    {
        private ContextMenuStrip normalItemMenu;
        private ContextMenuStrip normalItemMenuManyItems;
        private ContextMenuStrip conflictItemMenu;
        private ContextMenuStrip restoreItemMenu;
        private ContextMenuStrip outboxItemMenu;

        public ContextMenuStrip NormalContextMenu
        {
            set { normalItemMenu = value; }
        }

        public ContextMenuStrip NormalContextMenuManyItems
        {
            set { normalItemMenuManyItems = value; }
        }

        public ContextMenuStrip ConflictContextMenu
        {
            set { conflictItemMenu = value; }
        }

        public ContextMenuStrip RestoreContextMenu
        {
            set { restoreItemMenu = value; }
        }

        public ContextMenuStrip OutboxContextMenu
        {
            set { outboxItemMenu = value; }
        }

        public override void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            try
            {
                // Only the right button counts, and clicks on fixed header rows are ignored.
                if (e.Button == MouseButtons.Right && sender.Position.Row >= sender.Grid.FixedRows)
                {
                    SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;
                    ActivityItem item = (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row);
                    ContextMenuStrip menu = null;
                    // The selection count decides between the single-item menus and the many-items
                    // menu. Outbox items and deleted items get no menu when more than one row is
                    // selected.
                    int selectedCount = grid.SelectedDataRows.Length;

                    // Action items are checked first, so an action item that is also an outbox or
                    // deleted item gets only the conflict menu, and only when it has a conflict
                    // type.
                    if (item.IsActionItem)
                    {
                        if (item.ConflictType != SyncConflictType.None)
                        {
                            menu = conflictItemMenu;
                        }
                    }
                    else if (item.IsOutBoxItem)
                    {
                        // Only outbox items that are queued, uploading or failed get the outbox
                        // menu; other upload states get none.
                        if (item.ConflictType == SyncConflictType.UploadError
                            || item.ConflictType == SyncConflictType.UploadQueued
                            || item.ConflictType == SyncConflictType.Uploading)
                        {
                            menu = selectedCount > 1 ? null : outboxItemMenu;
                        }
                    }
                    else if (item.IsDeletedItem)
                    {
                        menu = selectedCount > 1 ? null : restoreItemMenu;
                    }
                    else
                    {
                        menu = selectedCount > 1 ? normalItemMenuManyItems : normalItemMenu;
                    }

                    if (menu != null)
                    {
                        menu.Show(sender.Grid, new System.Drawing.Point(e.X, e.Y));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while choosing or showing the menu is logged and not passed on to
                // the grid.
                DBG.ERROR(ex.ToString());
            }
        }
    }
}
