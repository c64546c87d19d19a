/*
 * Carries what is known about one synced remote document or folder: its ids, local file names,
 * document and download types, folders, access and revision lists, local and remote times, size,
 * flags, owner and service URIs. Instances are built field by field through the long constructor,
 * or filled by XmlSerializer through the parameterless one. SerializeAdditionalInfo and
 * DeserializeAdditionalInfo turn an object into UTF-8 XML text and back. SetNewDocType changes the
 * document type by hand and rewrites the first local file name to match, using TweakToNewFileName
 * to pick a name not yet on disk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Google.Documents;
using Google.GData.Documents;

namespace DrariFen.EvriMex.DataAccess
{
    using DBG = DrariFen.Utility.DBG;
    using FileUtilities = DrariFen.Utility.FileUtilities;

    [Serializable()]
    public class FeedbackObject2
    {

        /// <summary>
        /// Null rather than empty until set, and XmlSerializer leaves a null string out of its
        /// output, so it comes back null after a round trip.
        /// </summary>
        public string ETag = null;


        public string DocID, ResourceID;
        public List<string> FileNames;
        public Document.DocumentType DocType;
        public Document.DownloadType DocDownloadType;
        public string Action;
        public List<string> Folders;
        public List<FileAccessEntry> AccessList;
        public List<FileRevisionEntry> RevisionList;

        public DateTime LocalUpdateTime, RemotePublishTime, RemoteUpdateTime;
        public long FileSize;

        public bool IsDocument, IsFolder, IsPDF, IsPresentation, IsSpreadsheet, IsStarred, IsReadOnly, IsDraft, IsHidden;
        public string OwnerName, OwnerEmail;

        public string FeedUri, MediaUri, EditUri, SelfUri, AlternateUri;
        private bool mCanInvite = false;

        private string _gDocsFolderID = string.Empty;
        private string _aclEntryUri = string.Empty;
        private GDocFileType _supportedFileType = new GDocFileType();

        #region Properties
        /// <summary>
        /// Within this class only SetNewDocType sets it, and only when the new type is not Unknown;
        /// DocType is left as it was, so the two can differ.
        /// </summary>
        public Document.DocumentType ManualDocType { get; set; }

        public GDocFileType SupportedFileType
        {
            set { _supportedFileType = value; }
            get { return _supportedFileType; }
        }

        public string AclEntryUri
        {
            set { _aclEntryUri = value; }
            get { return _aclEntryUri; }
        }

        public string GDocsFolderID
        {
            set { _gDocsFolderID = value; }
            get { return _gDocsFolderID; }
        }

        public bool WritersCanInvite
        {
            set { mCanInvite = value; }
            get { return mCanInvite; }
        }
        #endregion

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and fills public fields and
        /// read/write properties after calling it.
        /// </summary>
        public FeedbackObject2()
        { }

        public FeedbackObject2(
                string docId,
                string resourceId,
                List<string> fileNames,
                Document.DocumentType docType,
                Document.DownloadType docDownloadType,
                string action,
                List<string> folders,
                List<FileAccessEntry> accessList,
                List<FileRevisionEntry> revisionList,
                string gDocsFolderId,

                DateTime localUpdateTime,
                DateTime remotePublishTime,
                DateTime remoteUpdateTime,
                long fileSize,


                bool isDocument,
                bool isFolder,
                bool isPDF,
                bool isPresentation,
                bool isSpreadsheet,
                bool isStarred,
                bool isReadonly,
                bool isDraft,
                bool isHidden,

                string ownerName,
                string ownerEmail,

                string feedUri,
                string mediaUri,
                string editUri,
                string selfUri,
                string alternateUri,

                string eTag,

                string aclEntryUri,

                GDocFileType supportedFileType,

                bool canInvite)
        {
            // The lists are kept by reference, not copied, so later changes the caller makes to
            // them show up in this object.
            DocID = docId;
            ResourceID = resourceId;
            FileNames = fileNames;
            DocType = docType;
            DocDownloadType = docDownloadType;
            Action = action;
            Folders = folders;
            AccessList = accessList;
            RevisionList = revisionList;
            GDocsFolderID = gDocsFolderId;

            LocalUpdateTime = localUpdateTime;
            RemotePublishTime = remotePublishTime;
            RemoteUpdateTime = remoteUpdateTime;
            FileSize = fileSize;

            IsDocument = isDocument;
            IsFolder = isFolder;
            IsPDF = isPDF;
            IsPresentation = isPresentation;
            IsSpreadsheet = isSpreadsheet;
            IsStarred = isStarred;
            IsReadOnly = isReadonly;
            IsDraft = isDraft;
            IsHidden = isHidden;

            OwnerName = ownerName;
            OwnerEmail = ownerEmail;

            FeedUri = feedUri;
            MediaUri = mediaUri;
            EditUri = editUri;
            SelfUri = selfUri;
            AlternateUri = alternateUri;

            ETag = eTag;

            AclEntryUri = aclEntryUri;

            SupportedFileType = supportedFileType;

            WritersCanInvite = canInvite;
        }


        public override string ToString()
        {
            // Returns an empty string instead of the default type name.
            return string.Empty;
        }

        #region Serialization / Deserialization
        /// <summary>
        /// Encodes the text as UTF-8 bytes and lets XmlSerializer read a new FeedbackObject2 from
        /// them; this instance is not changed. Any failure, such as malformed XML or a null
        /// argument, is logged through DBG.ERROR and yields null, so callers must check the result.
        /// </summary>
        public FeedbackObject2 DeserializeAdditionalInfo(string xml)
        {
            FeedbackObject2 objFeedbackObject = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FeedbackObject2));
                System.IO.MemoryStream stream = new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(xml));
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                objFeedbackObject = serializer.Deserialize(stream) as FeedbackObject2;
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
            return objFeedbackObject;
        }

        /// <summary>
        /// Writes entry as XML into a memory stream and decodes the bytes as UTF-8. On any
        /// exception the error is logged and the empty string is returned, so an empty result means
        /// failure.
        /// </summary>
        public string SerializeAdditionalInfo(FeedbackObject2 entry)
        {
            string xml = string.Empty;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FeedbackObject2));
                MemoryStream stream = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.None;
                serializer.Serialize(stream, entry);

                // BaseStream is the same MemoryStream the serializer wrote to, and ToArray ignores
                // the stream position, so the whole output is read even though the position sits
                // at the end.
                stream = (MemoryStream)writer.BaseStream;
                xml = UTF8Encoding.UTF8.GetString(stream.ToArray());

                stream.Close();
            }
            catch (Exception ex)
            {
                DBG.ERROR(ex.ToString());
            }
            return xml;
        }
        #endregion

        /// <summary>
        /// FileNames must hold at least one name, since only FileNames[0] is read and replaced; an
        /// Unknown type changes nothing. For PDF, .pdf is appended unless the name already ends
        /// with it, with no existence check, so "Report" becomes "Report.pdf". Word, Excel and
        /// PowerPoint also set DocDownloadType. Any other type leaves DocDownloadType alone and
        /// uses an empty extension.
        /// </summary>
        public void SetNewDocType(Document.DocumentType newDocType, string oldPath, string newPath)
        {
            if (newDocType != Document.DocumentType.Unknown)
            {
                this.ManualDocType = newDocType;
                string realExtension = string.Empty;
                string fullName = this.FileNames[0];
                // fi is built from the name before any path change, so the extension test further
                // down looks at the original name.
                FileInfo fi = new FileInfo(fullName);

                if (this.ManualDocType == Document.DocumentType.PDF)
                {
                    // Add PDF file extension here
                    string fName = fullName;
                    realExtension = ".pdf";
                    if (fullName.EndsWith(realExtension))
                        realExtension = string.Empty;

                    if (FileUtilities.ChangeFilePath(ref fName, oldPath, newPath))
                    {
                        this.FileNames[0] = fName + realExtension;
                    }
                    else
                    {
                        this.FileNames[0] = fullName + realExtension;
                    }

                    this.DocDownloadType = Document.DownloadType.PDF;
                }
                else
                {
                    string fName = fullName;
                    if (FileUtilities.ChangeFilePath(ref fName, oldPath, newPath))
                    {
                        fullName = fName;
                    }

                    if (this.ManualDocType == Document.DocumentType.Word)
                    {
                        realExtension = ".doc";
                        this.DocDownloadType = Document.DownloadType.WORD;
                    }
                    if (this.ManualDocType == Document.DocumentType.Excel)
                    {
                        realExtension = ".xls";
                        this.DocDownloadType = Document.DownloadType.EXCEL;
                    }
                    if (this.ManualDocType == Document.DocumentType.PowerPoint)
                    {
                        realExtension = ".ppt";
                        this.DocDownloadType = Document.DownloadType.POWERPOINT;
                    }

                    // The test is exact and case-sensitive, so ".DOC" does not match ".doc". A
                    // different extension is kept and the new one added, so "C:\x\Notes.txt" as
                    // Word gives "C:\x\Notes.txt (new).doc". A name with no extension and a type
                    // outside the three gives "" equal to "", so it takes the else branch and gets
                    // " (new)" with nothing after it.
                    if (!(realExtension == fi.Extension))
                    {
                        fName = fullName + " (new)" + realExtension;
                    }
                    else
                    {
                        // Same extension: it is swapped out, so "C:\x\Report.doc" gives
                        // "C:\x\Report (new).doc". The folder comes from the name after the path
                        // change.
                        fName = Path.GetDirectoryName(fullName) + @"\" + Path.GetFileNameWithoutExtension(fullName) + " (new)" + realExtension;
                    }

                    // If the chosen name already exists on disk, TweakToNewFileName adds a number,
                    // so the name stored points at no file that existed at the time of the check.
                    if ( File.Exists(fName) )
                    {
                        this.FileNames[0] = TweakToNewFileName(fName, realExtension);
                    }
                    else
                    {
                        this.FileNames[0] = fName;
                    }
                }
            }
        }

        /// <summary>
        /// Strips the last occurrence of the extension, then tries " (2)", " (3)" and so on until
        /// File.Exists is false. For example, "C:\x\Report (new).doc" leads first to "C:\x\Report
        /// (new) (2).doc". The loop keeps counting as long as each tried name exists.
        /// </summary>
        private string TweakToNewFileName(string oldFileName, string @extension)
        {
            string newFileName = string.Empty;
            int num = 2;

            if (oldFileName.LastIndexOf(@extension) > 0)
                // There are cases where the old extension is not in the file name.
                oldFileName = oldFileName.Remove(oldFileName.LastIndexOf(@extension));

            while (true)
            {
                newFileName = string.Format("{0} ({1}){2}", oldFileName, num, @extension);
                if (!File.Exists(newFileName))
                    break;
                num++;
            }

            return newFileName;
        }
    }
}
