/*
 * Sets a star cell's tooltip to offer starring or unstarring, based on the row's current Starred
 * state, and shows it when the mouse enters the cell.
 */
using System;
using SourceGrid.Cells.Models;

namespace DrariFen.Client.UI.Classes
{
    class ActivityItemStarToolTip : SourceGrid.Cells.Controllers.ToolTipText
    {
        /// <summary>
        /// Hides the base class's Default with this class's own shared tooltip model.
        /// </summary>
        public static new SourceGrid.Cells.Models.ToolTip Default = new SourceGrid.Cells.Models.ToolTip();

        public override void OnMouseEnter(SourceGrid.CellContext sender, EventArgs e)
        {
            base.OnMouseEnter(sender, e);
            
            SourceGrid.DataGrid grid = sender.Grid as SourceGrid.DataGrid;            
            ActivityItem item = (ActivityItem)grid.Rows.IndexToDataSourceRow(sender.Position.Row);
            if (item != null && !item.IsOutBoxItem)
            {
                ToolTip ttip;
                ttip = (ToolTip)sender.Cell.Model.FindModel(typeof(IToolTipText));

                if (ttip != null)
                {
                    if (item.Starred == true)
                        ttip.ToolTipText = "Unstar this File";
                    else
                        ttip.ToolTipText = "Star this File";

                    // The base call ran before the text changed, so the tooltip is applied again
                    // with the new text. Outbox rows keep whatever text the model already had.
                    this.ApplyToolTipText(sender, e);
                }
            } 
        }
    }
}
