using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Starts a drag of a single selected activity item once the mouse leaves a small box around
    /// the press point.
    /// </summary>
    class ActivityItemDragDropEvent : SourceGrid.Cells.Controllers.ControllerBase
    {
        private Rectangle dragOriginBox = Rectangle.Empty;
       
        public override void OnMouseDown(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            // Is the single item being dragged
            base.OnMouseDown(sender, e);
            SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;
            // Multi-row selections never set the origin box, so they cannot be dragged.
            if (grid.SelectedDataRows.Length == 1)
            {
                // don't allow cancel actions, failed actions or still copying actions to be dragged onto explorer
                ActivityItem item = (ActivityItem)grid.SelectedDataRows[0];
                if (item.IsActionItem || item.IsOutBoxItem)
                {
                    dragOriginBox = Rectangle.Empty;
                    return;
                }                
                // Store position in drag rectangle
                Size dragSize = SystemInformation.DragSize;
                // Box of SystemInformation.DragSize centred on the press; e.g. a 4x4 drag size at
                // (100,50) spans (98,48) to (102,52).
                dragOriginBox = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);                
            }
        }
        
        public override void OnMouseMove(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
                                   
            // The 1st time a mouse starts to move the dragOriginBox will be empty            
            // See OnMouseDown for creation of the dragOriginBox
            if (dragOriginBox != Rectangle.Empty && e.Button != MouseButtons.None)
            {
                // if the drag is outside the dragOriginBox and data is selected
                if (((!dragOriginBox.Contains(e.X, e.Y)) && ((SourceGrid.DataGrid)sender.Grid).SelectedDataRows.Length > 0))
                {
                    // start the drag and store the result
                    SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;
                    if (grid.SelectedDataRows.Length == 1)
                    {
                        ActivityItem item = (ActivityItem)grid.SelectedDataRows[0];
                        // deleted items can NOT be dragged
                        if (!item.IsDeletedItem)
                        {
                            // The item goes out under a custom format name; drop targets must ask
                            // for this exact name.
                            DragDropEffects effect = grid.DoDragDrop(new DataObject("MiviTec.ActivityItem", item), DragDropEffects.All);
                            // reset the drag box()
                            dragOriginBox = Rectangle.Empty;
                        }
                    }
                }
            }
        }
    }
}
