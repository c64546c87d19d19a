/*
 * Internal interface declaring one parameterless QueryRecords method that returns a bool.
 */
using System.Windows.Forms;

namespace DrariFen.Utility
{
    interface IOLPIMBase
    {
        bool QueryRecords();
    }
}
