/*
 * Holds the state of one remote Google document or folder during sync: change flags, its current,
 * renamed and moved paths, the parent folder IDs, the library Document object and a Message from
 * the message queue namespace.
 */
using System;
using System.Collections.Generic;
using Google.Documents;
using Google.GData.Documents;
using DrariFen.EvriMex.MessageQueue;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Don't use Document, it will collide with GData.Documents.Document
    /// </summary>
    public class GoogleDocument
    {
        public string DocID = String.Empty;

        public bool IsFolder = false;
        public bool IsModified = false;
        public bool IsPathTooLong = false;

        /// <summary>
        /// A new document is marked IsNew by default, while every other flag starts false.
        /// </summary>
        public bool IsNew = true;

        public bool IsRenamed = false;
        public bool IsMoved = false;

        public bool IsDuplicate = false;
        public bool IsReadOnly = false;
        public bool IsPermissionChanged = false;

        // The remote document path
        public List<string> ParentFolderIDs = new List<string>();
        public string FilePath = String.Empty;

        public string RenamedPath = String.Empty; // For renamed
        public string MovedPath = String.Empty; // For moved

        public Google.Documents.Document FileObject;
        public Message Message;

        public override String ToString()
        {
            // Adds nothing over the default, which returns the type's full name rather than the
            // path or ID.
            return base.ToString();
        }
    }
}
