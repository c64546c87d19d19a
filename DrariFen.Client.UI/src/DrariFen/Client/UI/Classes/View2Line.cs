/*
 * Draws a SourceGrid cell whose normal content starts top-left, while elements added through
 * AddSecondLine are anchored bottom-left as a second line. GetElements yields the base elements
 * first and the second-line ones after them. OnDrawContent walks that sequence, either drawing
 * every element over the full area or, in ReverseHorizontal mode, handing each element only the
 * area left by the ones before it. Clone goes through the copy constructor, so the second-line
 * list is cloned too.
 */
using System;
using System.Collections.Generic;
using DevAge.Drawing;
using System.Drawing;
using SourceGrid.Cells.Views;
using DevAge.Drawing.VisualElements;

namespace DrariFen.Client.UI.Classes
{
    class View2Line : Cell
    {
        VisualElementList mTexts = new VisualElementList();

        public View2Line()
        {
            TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
            ElementsDrawMode = ElementsDrawMode.ReverseHorizontal;
        }

        public View2Line(View2Line other)
            : base(other)
        {
            // Gives the copy its own cloned list, so AddSecondLine on one cell does not add to the
            // other's list.
            mTexts = (VisualElementList)other.mTexts.Clone();
        }

        /// <summary>
        /// Text to be drawn within the cell
        /// </summary>
        public DevAge.Drawing.VisualElements.VisualElementList SecondLine { get { return mTexts; } }

        /// <summary>
        /// Adds Second line element to bottom
        /// </summary>
        /// <param name="element">element to add</param>
        public void AddSecondLine(IVisualElement element)
        {
            // Overwrites any anchor the element already had, so every second-line element is
            // pinned to the bottom-left.
            element.AnchorArea = new AnchorArea(DevAge.Drawing.ContentAlignment.BottomLeft, false);
            mTexts.Add(element);
        }

        protected override void OnDrawContent(DevAge.Drawing.GraphicsCache graphics, RectangleF area)
        {
            if (ElementsDrawMode == ElementsDrawMode.Overlap)
            {
                foreach (IVisualElement element in GetElements())
                    element.Draw(graphics, area);
            }
            else if (ElementsDrawMode == ElementsDrawMode.ReverseHorizontal)
            {
                using (MeasureHelper temp = new MeasureHelper(graphics))
                {
                    float originalHeight = area.Height;
                    int areaIndex = 0;
                    foreach (IVisualElement element in GetElements())
                    {
                        RectangleF drawingArea;
                        element.Draw(graphics, area, out drawingArea);
                        //Actualizo la zona
                        area = CalculateRemainingArea(area, element.AnchorArea, drawingArea);

                        // Stops once no width remains, so any later elements, second-line ones
                        // included, are not drawn.
                        if (area.Width <= 0)
                            break;

                        // After a bottom-anchored element, OnDrawArea receives its drawn rectangle
                        // with a running index starting at 0. The height is then restored so the
                        // next element is not confined vertically, while the reduced width carries
                        // over.
                        if (element.AnchorArea != null && element.AnchorArea.HasBottom)
                        {
                            OnDrawArea(areaIndex++, drawingArea);
                            area.Height = originalHeight;
                        }
                    }
                }       
            }
            else
                throw new ApplicationException("DrawMode not supported");

        }

        protected override IEnumerable<IVisualElement> GetElements()
        {
            foreach (IVisualElement element in GetBaseElements())
                yield return element;
            foreach (IVisualElement element in SecondLine)
                yield return element;
        }

        /// <summary>
        /// Subclasses can override this to replace the base elements while the second line is still
        /// appended after them.
        /// </summary>
        protected virtual IEnumerable<IVisualElement> GetBaseElements()
        {
            return base.GetElements();
        }

        /// <summary>
        /// Empty hook that subclasses can override to learn where each bottom-anchored element was
        /// drawn.
        /// </summary>
        protected virtual void OnDrawArea(int index, RectangleF drawArea)
        {
        }

        public override object Clone()
        {
            return new View2Line(this);
        }
    }
}
