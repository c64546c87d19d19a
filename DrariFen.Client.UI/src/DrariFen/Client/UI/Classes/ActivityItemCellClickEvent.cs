using System;
using System.Drawing;
using System.Collections.Generic;
using SourceGrid.Cells.Controllers;
using System.Windows.Forms;
using DrariFen.Client.UI.UserControls;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Cell controller for the activity grid: sets a hand cursor over clickable areas of the name
    /// cell, handles star and name clicks, and opens items on double-click.
    /// </summary>
    class ActivityItemCellClickEvent : ControllerBase
    {
        public override void OnMouseMove(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // handle the mouse over for items
            if (sender.Cell.View.GetType() == typeof(ActivityItemNameCell))
            {
                ActivityItemGrid grid = (ActivityItemGrid)sender.Grid;

                // Null when the row has no recorded click areas, so hover and click are both
                // ignored for that row.
                ClickAreas clickAreas = grid.GetClickAreaForRow(sender.Position.Row);
                if (clickAreas != null)
                {                    
                    Point mousePoint = e.Location;
                    
                    // first area
                    RectangleF area1 = clickAreas[0];
                    if (!area1.IsEmpty && area1.Contains(mousePoint))
                    {
                        // Either area can set the hand cursor; an empty rectangle is skipped so a
                        // blank second area never matches.
                        Cursor.Current = Cursors.Hand;
                    }                    
                    RectangleF area2 = clickAreas[1];
                    if (!area2.IsEmpty)
                    {
                        if (clickAreas[1].Contains(mousePoint))
                        {
                            Cursor.Current = Cursors.Hand;
                        }
                    }
                }                                  
            }
        }

        public override void OnClick(SourceGrid.CellContext sender, EventArgs e)
        {
            base.OnClick(sender, e);
            
            // The cast assumes the grid always passes MouseEventArgs to OnClick; any other
            // EventArgs throws here.
            MouseEventArgs mouseEventArgs = (MouseEventArgs) e;

            if (mouseEventArgs.Button == MouseButtons.Left)
            {
                // handle the when a user clicks the star 
                if (sender.Cell.View.GetType() == typeof(ActivityItemStarCell))
                {
                    
                    SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;
                    ActivityItem item = (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row);
                    // Action and outbox rows have no real file to star, so clicks on their star
                    // cell do nothing.
                    if (!item.IsActionItem && !item.IsOutBoxItem)
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // raise the action
                        ActivityItemHelpers.Instance.RaiseAction(this, ActionTypes.SetFileStarred, item);
                        
                        // Repaints the star cell so the new starred state shows at once.
                        sender.Invalidate();

                        Cursor.Current = Cursors.Default;
                    }
                }
                // handle when a user clicks on the file name
                else if (sender.Cell.View.GetType() == typeof(ActivityItemNameCell))
                {
                    ActivityItemGrid grid = (ActivityItemGrid)sender.Grid;
                   
                    ClickAreas clickAreas = grid.GetClickAreaForRow(sender.Position.Row);
                    if (clickAreas != null)
                    {
                      
                        Point mousePoint = mouseEventArgs.Location;

                        // Returns -1 when the point is in neither area, so a click elsewhere in
                        // the name cell raises no action.
                        int clickIndex = clickAreas.GetAreaIndex(mousePoint);

                        // first area is the file name
                        if (clickIndex == 0)
                        {
                            ActivityItemHelpers.Instance.RaiseAction(this, ActionTypes.OpenLocalFileAsPDF, (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row));
                            sender.Invalidate();
                        }
                        // second area is (This file is no more available)
                        // used to open document that have been changed
                        else if (clickIndex == 1)
                        {
                            // Assumes the grid sits two levels below a DashBoardCtrl; the cast
                            // throws if that layout changes.
                            DashBoardCtrl ctrl = (DashBoardCtrl)grid.Parent.Parent;
                            ActivityItemHelpers.Instance.RaiseAction(ctrl.ParentForm, ActionTypes.OpenAsFileType, (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row));
                            sender.Invalidate();
                        }
                    }                    
                }                
            }
        }
        public override void OnDoubleClick(SourceGrid.CellContext sender, EventArgs e)
        {
            base.OnDoubleClick(sender, e);
            
            SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;

            ActivityItem item = (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row);
            
            // ignore if null 
            // ignore if outbox item (it can NOT be opened)
            // ignore if action item 
            // ignore if deleted item
            if (item != null && !item.IsOutBoxItem && !item.IsActionItem && !item.IsDeletedItem)
            {
                // The online check runs even for Office types, where its result is not used.
                bool isGDocsAvailable = DrariFen.EvriMex.GoogleDocs.GoogleDocsServiceManager.Instance.IsOnline();
                                         
                // open office immediately if it is an Office document
                if (item.DocType == Google.Documents.Document.DocumentType.SpreadSheet || item.DocType == Google.Documents.Document.DocumentType.Document)
                {
                    ActivityItemHelpers.Instance.RaiseAction(this, ActionTypes.OpenLocalFileAsOfficeDoc, item);
                    sender.Invalidate();
                }
                // open the file within the browser
                else if (isGDocsAvailable == true)
                {
                    ActivityItemHelpers.OpenFileInBrowser(item, false);
                }
                // otherwise open as PDF
                else
                {
                    // Offline fallback for non-Office types: open the local PDF copy instead of
                    // the browser.
                    ActivityItemHelpers.Instance.RaiseAction(this, ActionTypes.OpenLocalFileAsPDF, item);
                }                
            }
        }
        /// <summary>
        /// The clickable areas of the item
        /// The grid uses this object to figure out if the mouse is hovering over a clickable area
        /// (to change the cursor from a normal arrow)
        /// + to raise click events
        /// </summary>
        public class ClickAreas
        {
            /// <summary>
            /// Holds exactly two areas: index 0 is the file name, index 1 is the secondary link;
            /// other indexes throw.
            /// </summary>
            private RectangleF[] areaList;

            public ClickAreas()
            {
                areaList = new RectangleF[2];
            }
            /// <summary>
            /// Implementation of iterator pattern
            /// </summary>
            public IEnumerable<RectangleF> GetAreas()
            {               
                foreach (RectangleF rf in areaList)
                {                   
                    yield return rf;
                }                
            }           
            /// <summary>
            /// Clears of all the clickable areas
            /// </summary>
            public void Clear()
            {
                for (int i = 0; i < areaList.Length; i++)
                {
                    areaList[i] = RectangleF.Empty;
                }
            }
            /// <summary>
            /// Returns a clickable area by index
            /// </summary>
            public RectangleF this[int index]
            {
                get
                {
                    return areaList[index];
                }
                set
                {
                    areaList[index] = value;
                }
            }
            /// <summary>
            /// Returns the index of the clickable are at the given point
            /// If no area is at the point return -1
            /// </summary>
            public int GetAreaIndex(Point point)
            {
                int i = 0;
                // Areas are tested in order, so where they overlap the lower index wins.
                foreach (RectangleF rf in areaList)
                {
                    if (rf.Contains(point))
                        return i;
                    i++;
                }

                return -1;
            }
        }
    }
}
