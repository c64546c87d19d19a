/*
 * Progress event data for a restore that adds a file name and a result code to the base message,
 * progress and type. Both are set once in the constructor and are read-only afterwards.
 */
using DrariFen.Utility;
using ResultCode = DrariFen.EvriMex.Providers.ResultCode;

namespace DrariFen.BMU.BusinessLogic
{
    public class RestoreProgressEventArgs : ProgressEventArgs
    {
        private string mFileName;
        public string FileName
        {
            get { return mFileName; }
        }

        private ResultCode mResult;
        public ResultCode Result
        {
            get { return mResult; }
        }

        public RestoreProgressEventArgs(string message, int progress, int type, string fileName, ResultCode result)
            : base(message, progress, type)
        {
            mFileName = fileName;
            mResult = result;
        }

        /// <summary>
        /// Returns only the base message, so the file name and result are not part of the text.
        /// </summary>
        public override string ToString()
        {
            string output = base.Message;
            return output;
        }
    }
}
