using System.Windows.Forms;

namespace DrariFen.EvriMex.Utility
{
    /// <summary>
    /// IUserInterventionTask
    /// </summary>
    public interface IUserInterventionTask
    {
        /// <summary>
        /// Run
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        bool Run(Form parentForm, object context);
    }
}
