/*
 * Defines Page, a UserControl subclass that adds no behavior of its own.
 */
using System.Windows.Forms;

namespace Microsoft.Windows.Forms.Navigation
{
    /// <summary>
    /// Page
    /// </summary>
    public class Page : UserControl
    {
        /// <summary>
        /// Only runs the UserControl constructor.
        /// </summary>
        public Page()
            : base()
        {
        }
    }

}
