/*
 * Checks that FileInfoCtrl's status label draws its activity, path and status texts left to right.
 * Paint clears a bitmap to white and draws the label into it. Inked marks each column holding a
 * pixel with brightness below 0.6, and LastInked returns the rightmost marked column, or -1. Each
 * text added is expected to move that edge further right, and clearing all three texts leaves no
 * ink.
 */
using System.Drawing;
using System.Windows.Forms;
using DrariFen.Client.UI.UserControls;
using Xunit;

namespace UI.Tests
{
    [Collection("UI")]
    public class ControlTests
    {
        private static Bitmap Paint(Control control)
        {
            // The bitmap matches the control's size, so it has one column per pixel of width.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        /// <summary>
        /// The columns (x) where something darker than the background is drawn.
        /// </summary>
        private static bool[] Inked(Bitmap bitmap)
        {
            bool[] inked = new bool[bitmap.Width];
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.6f)
                        inked[x] = true;
            return inked;
        }

        private static int LastInked(bool[] inked)
        {
            for (int x = inked.Length - 1; x >= 0; x--)
                if (inked[x])
                    return x;
            // -1 means no column has any ink.
            return -1;
        }

        [Fact]
        public void StatusBarDrawsActivityPathAndStatusOneAfterTheOther()
        {
            using (FileInfoCtrl ctrl = new FileInfoCtrl())
            {
                // Dropping the background image and painting white leaves the text as the only
                // dark pixels.
                ctrl.BackgroundImage = null;
                ctrl.BackColor = Color.White;
                ctrl.Size = new Size(572, 23);
                ctrl.CreateControl();
                // Mono draws a control's children apart, so the status label is drawn itself.
                Control label = ctrl.Controls[0];

                ctrl.Activity = "Uploading: ";
                ctrl.FilePath = string.Empty;
                ctrl.Status = string.Empty;
                int activityEnd = LastInked(Inked(Paint(label)));
                // The activity text alone has to reach past column 20.
                Assert.True(activityEnd > 20, "the activity text is drawn");

                ctrl.FilePath = "report.docx";
                int pathEnd = LastInked(Inked(Paint(label)));
                // Adding the path has to move the right edge at least 30 columns further.
                Assert.True(pathEnd > activityEnd + 30, "the path is drawn after the activity");

                ctrl.Status = "(40%)";
                Assert.True(LastInked(Inked(Paint(label))) > pathEnd + 10, "the status is drawn after the path");

                ctrl.Activity = string.Empty;
                ctrl.FilePath = string.Empty;
                ctrl.Status = string.Empty;
                // With all three texts empty, nothing is drawn, so the result is -1.
                Assert.Equal(-1, LastInked(Inked(Paint(label))));
            }
        }
    }
}
