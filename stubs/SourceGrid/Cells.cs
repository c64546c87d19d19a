// Stands in for SourceGrid.Cells and its Virtual, DataGrid, Models and Controllers namespaces
// (part of the SourceGrid / DevAge grid library, not served): the per-column virtual cells, the
// models they hold and the controllers that receive a cell's mouse and key events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Models;

namespace SourceGrid.Cells
{
    /// <summary>A cell standing for every row of a column: its view, models and controllers.</summary>
    public interface ICellVirtual
    {
        Views.Cell View { get; set; }
        ModelContainer Model { get; }
        void AddController(IController controller);
    }
}

namespace SourceGrid.Cells.Virtual
{
    public class CellVirtual : ICellVirtual
    {
        internal readonly ControllerContainer Controllers = new ControllerContainer();

        public CellVirtual()
        {
            View = new Views.Cell();
            Model = new ModelContainer();
        }

        public Views.Cell View { get; set; }
        public ModelContainer Model { get; private set; }

        public void AddController(IController controller)
        {
            Controllers.AddController(controller);
        }
    }

    public class ColumnHeader : CellVirtual
    {
        public ColumnHeader()
        {
            View = new Views.ColumnHeader();
            ResizeEnabled = true;
        }

        /// <summary>Whether the column's width can be dragged at the header's right edge.</summary>
        public bool ResizeEnabled { get; set; }
    }
}

namespace SourceGrid.Cells.DataGrid
{
    /// <summary>The header of a DataGrid column: shows the caption and the sort state.</summary>
    public class ColumnHeader : Virtual.ColumnHeader
    {
        public ColumnHeader(string caption)
        {
            Model.ValueModel = new ValueModel(caption);
            Model.AddModel(new SortableHeader());
        }
    }
}

namespace SourceGrid.Cells.Editors
{
    // Imported by the callers, who edit nothing in the grid: it holds no editor.
    internal static class NoEditor
    {
    }
}

namespace SourceGrid.Conditions
{
    // Imported by the callers, who set no conditional views.
    internal static class NoCondition
    {
    }
}

namespace SourceGrid.Cells.Models
{
    public interface IModel
    {
    }

    public interface IValueModel : IModel
    {
        object GetValue(CellContext context);
    }

    public interface IImage : IModel
    {
        System.Drawing.Image ImageValue { get; }
    }

    public interface IToolTipText : IModel
    {
        string ToolTipText { get; }
    }

    public interface ISortableHeader : IModel
    {
        SortStatus SortStatus { get; }
    }

    public class ValueModel : IValueModel
    {
        readonly object value;

        public ValueModel(object value)
        {
            this.value = value;
        }

        public object GetValue(CellContext context)
        {
            return value;
        }
    }

    public class Image : IImage
    {
        public Image(System.Drawing.Image image)
        {
            ImageValue = image;
        }

        public System.Drawing.Image ImageValue { get; set; }
    }

    public class ToolTip : IToolTipText
    {
        public string ToolTipText { get; set; }
    }

    public class SortStatus
    {
        public SortStatus(HeaderSortStyle style, IComparer comparer)
        {
            Style = style;
        }

        internal readonly HeaderSortStyle Style;
    }

    public class SortableHeader : ISortableHeader
    {
        public SortableHeader()
        {
            SortStatus = new SortStatus(HeaderSortStyle.None, null);
        }

        public SortStatus SortStatus { get; set; }
    }

    /// <summary>The models of a cell; the value model gives the cell's value.</summary>
    public class ModelContainer
    {
        readonly List<IModel> models = new List<IModel>();

        public IValueModel ValueModel { get; set; }

        public IModel FindModel(Type type)
        {
            return models.Find(type.IsInstanceOfType);
        }

        public void AddModel(IModel model)
        {
            models.Add(model);
        }

        public void RemoveModel(IModel model)
        {
            models.Remove(model);
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>Receives the mouse and key events of a cell (of the grid's cells when added to
    /// the grid, of one column's cells when added to its cell).</summary>
    public interface IController
    {
        void OnMouseDown(CellContext sender, MouseEventArgs e);
        void OnMouseUp(CellContext sender, MouseEventArgs e);
        void OnMouseMove(CellContext sender, MouseEventArgs e);
        void OnMouseEnter(CellContext sender, EventArgs e);
        void OnMouseLeave(CellContext sender, EventArgs e);
        void OnClick(CellContext sender, EventArgs e);
        void OnDoubleClick(CellContext sender, EventArgs e);
        void OnKeyDown(CellContext sender, KeyEventArgs e);
    }

    public class ControllerBase : IController
    {
        public virtual void OnMouseDown(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseUp(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseMove(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseEnter(CellContext sender, EventArgs e) { }
        public virtual void OnMouseLeave(CellContext sender, EventArgs e) { }
        public virtual void OnClick(CellContext sender, EventArgs e) { }
        public virtual void OnDoubleClick(CellContext sender, EventArgs e) { }
        public virtual void OnKeyDown(CellContext sender, KeyEventArgs e) { }
    }

    public class ControllerContainer : IEnumerable<IController>
    {
        readonly List<IController> controllers = new List<IController>();

        public void AddController(IController controller)
        {
            controllers.Add(controller);
        }

        public void RemoveController(IController controller)
        {
            controllers.Remove(controller);
        }

        public IController FindController(Type type)
        {
            return controllers.Find(type.IsInstanceOfType);
        }

        // A copy, so a controller may add or remove controllers while an event is handed on.
        public IEnumerator<IController> GetEnumerator()
        {
            return controllers.ToArray().AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Shows the cell's tooltip model as the grid's tooltip while the mouse is over it.</summary>
    public class ToolTipText : ControllerBase
    {
        public static readonly ToolTipText Default = new ToolTipText();

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            base.OnMouseEnter(sender, e);
            ApplyToolTipText(sender, e);
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            base.OnMouseLeave(sender, e);
            sender.Grid.ToolTipText = string.Empty;
        }

        protected virtual void ApplyToolTipText(CellContext sender, EventArgs e)
        {
            IToolTipText model = (IToolTipText)sender.Cell.Model.FindModel(typeof(IToolTipText));
            sender.Grid.ToolTipText = model == null ? string.Empty : model.ToolTipText ?? string.Empty;
        }
    }

    /// <summary>The grid's own selection by mouse: a click selects the row, Control+click adds
    /// or removes it, Shift+click selects the rows from the active one.</summary>
    public class MouseSelection : ControllerBase
    {
        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            GridVirtual grid = sender.Grid;
            if (e.Button == MouseButtons.None || sender.Position.Row < grid.ActualFixedRows)
                return;
            bool multi = grid.Selection.EnableMultiSelection;
            bool control = multi && (Control.ModifierKeys & Keys.Control) != 0 && (grid.SpecialKeys & GridSpecialKeys.Control) != 0;
            bool shift = multi && (Control.ModifierKeys & Keys.Shift) != 0 && (grid.SpecialKeys & GridSpecialKeys.Shift) != 0;
            if (shift)
            {
                grid.Selection.ResetSelection(true);
                grid.Selection.SelectRange(new Range(grid.Selection.ActivePosition, sender.Position), true);
            }
            else if (control && grid.Selection.IsSelectedCell(sender.Position))
                grid.Selection.SelectCell(sender.Position, false);
            else
                grid.Selection.Focus(sender.Position, !control);
        }
    }
}
