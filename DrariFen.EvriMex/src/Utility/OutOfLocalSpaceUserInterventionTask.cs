/*
 * Handles the out-of-local-space case. Both constructors pass any exception and context to
 * UserInterventionTask.
 */
using System;
using DrariFen.Utility;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace DrariFen.EvriMex.Utility
{
    [Serializable]
    public class OutOfLocalSpaceUserInterventionTask : UserInterventionTask
    {
        //************************** Parameterless Constructor ************************
        public OutOfLocalSpaceUserInterventionTask()
        {
        }

        //*************************** Constructor *************************************
        public OutOfLocalSpaceUserInterventionTask(Exception originalException,
            object context)
            : base(originalException, context)
        {
        }

        //************************** Run ***************************
        public override bool Run(Form parentForm, object context)
        {
            // Looks up the FormStrings resources by base name in the assembly that contains this
            // class.
            ResourceManager manager = new ResourceManager("DrariFen.EvriMex.FormStrings",
                Assembly.GetExecutingAssembly());

            // Returns true whatever the form and context are.
            return true;
        }
    }
}
