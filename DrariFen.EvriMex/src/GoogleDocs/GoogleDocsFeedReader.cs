/*
 * Pulls document and folder entries from the Google Documents feed, using request settings from
 * the shared GoogleDocsAuthManager instance and gzip-compressed responses. Each method builds a
 * fresh DocumentsRequest, then either returns the entries as a list or pushes them one at a time
 * to DoNotifyDocumentReceived. IsBusy is true for the length of each call and is reset even after
 * a logged failure. Exceptions inside the request and loop are written through DBG.ERROR rather
 * than passed to the caller.
 */
using System;
using System.Collections.Generic;
using Google.GData.Client;
using Google.GData.AccessControl;
using Google.GData.Documents;
using Google.GData;
using Google.GData.Extensions;
using Google.Documents;
using DrariFen.Utility;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Carries a text message for a reader error; the property only wraps the private field.
    /// </summary>
    public class GoogleDocsFeedReaderErrorEventArgs: EventArgs
    {
        string message;
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }
    }

    public class GoogleDocsFeedReaderEventArgs : EventArgs
    {
        public string mSiteName;
        public string mUrlName;

        /// <summary>
        /// Stores both names as given, without any checks.
        /// </summary>
        public GoogleDocsFeedReaderEventArgs(string siteName, string urlName)
        {
            this.mSiteName = siteName;
            this.mUrlName = urlName;
        }
    }

    public class GoogleDocsFeedReader
    {
        public event NotifyDocumentReceived DoNotifyDocumentReceived;
        public bool IsBusy = false;

        public GoogleDocsFeedReader()
        {
        }

        /// <summary>
        /// Blocks until the whole feed, folders included, has been read. On failure the list holds
        /// only the entries added before the exception, so it may be empty.
        /// </summary>
        public List<Document> RetrieveLatestDocuments()
        {
            IsBusy = true;
            List<Document> list = new List<Document>();

            try
            {
                RequestSettings settings = GoogleDocsAuthManager.Instance.GetRequestSettings(100, true);
                DocumentsRequest dr = new DocumentsRequest(settings);
                ((GDataRequestFactory)dr.Service.RequestFactory).UseGZip = true;
                Feed<Document> f = dr.GetEverything();

                foreach (Document entry in f.Entries)
                {
                    list.Add(entry);
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            IsBusy = false;
            return list;
        }

        /// <summary>
        /// Entries reach callers only through DoNotifyDocumentReceived; with no subscriber they are
        /// read and dropped. A handler that throws is caught by the same block, which ends delivery
        /// of the remaining entries.
        /// </summary>
        public void RetrieveAllDocuments(bool getFolders)
        {
            IsBusy = true;
            try
            {
                RequestSettings settings = GoogleDocsAuthManager.Instance.GetRequestSettings(100, false);
                DocumentsRequest dr = new DocumentsRequest(settings);
                ((GDataRequestFactory)dr.Service.RequestFactory).UseGZip = true;
                Feed<Document> f;
                if (getFolders)
                {
                    f = dr.GetEverything();
                }
                else
                {
                    f = dr.GetEverythingExceptFolders();
                }
                foreach (Document entry in f.Entries)
                {
                    if (this.DoNotifyDocumentReceived != null)
                    {
                        DoNotifyDocumentReceived(entry);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            IsBusy = false;
        }

        public List<Document> RetrieveAllFolders()
        {
            IsBusy = true;
            List<Document> list = new List<Document>();

            try
            {
                RequestSettings settings = GoogleDocsAuthManager.Instance.GetRequestSettings(100, false);
                DocumentsRequest dr = new DocumentsRequest(settings);
                ((GDataRequestFactory)dr.Service.RequestFactory).UseGZip = true;

                Feed<Document> f = dr.GetFolders();

                foreach (Document entry in f.Entries)
                {
                    // The subscriber check runs for each entry. With a handler attached, every
                    // folder goes to it and the returned list stays empty; with none, all folders
                    // land in the list.
                    if (this.DoNotifyDocumentReceived != null)
                    {
                        DoNotifyDocumentReceived(entry);
                    }
                    else
                    {
                        list.Add(entry);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
            IsBusy = false;
            return list; 
        }

    }
}
