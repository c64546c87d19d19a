using System;
using SourceGrid;
using System.Windows.Forms;

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Implements a mouse selection that follows the cut command ie 
    /// when right clicking on items it does not deselect the selected items 
    /// if the item being clicked is part of the multi selection
    /// </summary>
    class ActivityItemMouseSelection : SourceGrid.Cells.Controllers.ControllerBase
    {
        #region [ Variables ]
        /// <summary>
        /// Set when a plain left click lands on an already selected cell; cleared by any mouse move
        /// so a drag keeps the multi-selection.
        /// </summary>
        private bool selectItemOnMouseUp;
        #endregion

        #region [ Overrides ]
        public override void OnMouseDown(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);

            if (e.Button == MouseButtons.None)
                return;

            // Clicks on fixed header rows or columns leave the selection untouched.
            if (sender.Position.Row < sender.Grid.ActualFixedRows || sender.Position.Column < sender.Grid.ActualFixedColumns)
                return;

            GridVirtual grid = sender.Grid;
            bool isCtrlDown = ((Control.ModifierKeys & Keys.Control) == Keys.Control) && (grid.SpecialKeys & GridSpecialKeys.Control) == GridSpecialKeys.Control;
            bool isShiftDown = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) && (grid.SpecialKeys & GridSpecialKeys.Shift) == GridSpecialKeys.Shift;           
            
            // Cleared on every press so an earlier press cannot trigger a reselect on this mouse
            // up.
            selectItemOnMouseUp = false;
            // normal selection
            if (!isShiftDown && !isCtrlDown)
            {
                // just replace the old selection with this one -> select it and only it
                if (!grid.Selection.IsSelectedCell(sender.Position))
                {
                    grid.Selection.Focus(sender.Position, true);
                }
                // pass this event to the MouseUp event 
                // so that re-selecting a selected item will still clear the multi select
                else
                {
                    if (e.Button == MouseButtons.Left)
                        selectItemOnMouseUp = true;                    
                }
                // Plain clicks end here; the modifier logic below only runs with Ctrl or Shift.
                return;
            }
            
            // Don't deselect any selected items on right mouse click
            if (e.Button == MouseButtons.Right)
                return;
            

            if (isShiftDown && grid.Selection.EnableMultiSelection)
            {
                // in a shift multi-select grab everything between the last selection and where the new selection is 
                grid.Selection.ResetSelection(true);

                Range range = new Range(grid.Selection.ActivePosition, sender.Position);
                grid.Selection.SelectRange(range, true);
            }
            else
            {
                // select multiple but the just clicked on item needs to be toggeled
                bool addSelection = (grid.Selection.EnableMultiSelection == true) && isCtrlDown;
                // un-selecting the other items in a ctrl + select has issues with 
                // the mouse down event firing twice
                if (isCtrlDown && grid.Selection.IsSelectedCell(sender.Position) && grid.Selection.ActivePosition != sender.Position)
                    grid.Selection.SelectCell(sender.Position, false);
                else
                    grid.Selection.Focus(sender.Position, !addSelection);
            }            
        }
        
        public override void OnMouseMove(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            selectItemOnMouseUp = false;
        }

        public override void OnMouseUp(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            if (selectItemOnMouseUp)
            {
                // Deferred plain click: collapses a multi-selection down to the clicked cell.
                sender.Grid.Selection.Focus(sender.Position, true);
            }
        }
        #endregion
    }
}
