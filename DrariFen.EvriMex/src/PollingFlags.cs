/*
 * Hold plain boolean flags marking whether an upload, a download or polling is in progress, and
 * whether polling is requested or should be performed; every constructor starts each flag as
 * false.
 */
namespace DrariFen.EvriMex
{
    internal class UploadFileFlags
    {
        public bool IsUploading;
        public UploadFileFlags()
        {
            this.IsUploading = false;
        }
    }

    internal class DownloadFileFlags
    {
        public bool IsDownloading;
        public DownloadFileFlags()
        {
            this.IsDownloading = false;
        }
    }


    internal class PollingFlags
    {
        public bool PerformPolling;
        public bool RequestPolling;
        public bool IsPolling;
        public PollingFlags()
        {
            this.PerformPolling = false;
            this.RequestPolling = false;
            this.IsPolling = false;
        }

    }
}
