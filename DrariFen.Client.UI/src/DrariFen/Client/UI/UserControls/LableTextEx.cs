using System.Collections.ObjectModel;
using System.Drawing;

namespace DrariFen.Client.UI.UserControls
{
    /// <summary>
    /// One run of text in an EmbosedLabel, drawn after the previous run with its own font and
    /// colour. LeftPadding is the gap before the run, TopPadding and TextTop move it down.
    /// </summary>
    public class LableTextEx
    {
        private string _labelText = string.Empty;
        private Color _textColor = SystemColors.ControlText;
        private Font _textFont;
        private Color _shadowColor = Color.Black;
        private bool _showShadow = false;
        private int _leftPadding = 0;
        private int _topPadding = 0;
        private int _textTop = 0;
        private EmbosedLabel _parent;

        public LableTextEx()
        {
        }

        /// <summary>
        /// The label that draws this run; set when the run is added to its LabelTextList.
        /// </summary>
        public EmbosedLabel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string LabelText
        {
            get { return _labelText; }
            set { _labelText = value ?? string.Empty; Changed(); }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; Changed(); }
        }

        /// <summary>
        /// Null draws the run in its label's font.
        /// </summary>
        public Font TextFont
        {
            get { return _textFont; }
            set { _textFont = value; Changed(); }
        }

        public Color ShadowColor
        {
            get { return _shadowColor; }
            set { _shadowColor = value; Changed(); }
        }

        public bool ShowShadow
        {
            get { return _showShadow; }
            set { _showShadow = value; Changed(); }
        }

        public int LeftPadding
        {
            get { return _leftPadding; }
            set { _leftPadding = value; Changed(); }
        }

        public int TopPadding
        {
            get { return _topPadding; }
            set { _topPadding = value; Changed(); }
        }

        public int TextTop
        {
            get { return _textTop; }
            set { _textTop = value; Changed(); }
        }

        private void Changed()
        {
            if (_parent != null)
                _parent.Invalidate();
        }
    }

    /// <summary>
    /// The runs of an EmbosedLabel; each added run is tied to the label so a change repaints it.
    /// </summary>
    public class LableTextExCollection : Collection<LableTextEx>
    {
        private readonly EmbosedLabel _owner;

        public LableTextExCollection(EmbosedLabel owner)
        {
            _owner = owner;
        }

        public void AddRange(LableTextEx[] items)
        {
            foreach (LableTextEx item in items)
                Add(item);
        }

        protected override void InsertItem(int index, LableTextEx item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
            _owner.Invalidate();
        }

        protected override void SetItem(int index, LableTextEx item)
        {
            item.Parent = _owner;
            base.SetItem(index, item);
            _owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            _owner.Invalidate();
        }

        protected override void ClearItems()
        {
            foreach (LableTextEx item in this)
                item.Parent = null;
            base.ClearItems();
            _owner.Invalidate();
        }
    }
}
