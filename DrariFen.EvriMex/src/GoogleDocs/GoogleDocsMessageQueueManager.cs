using System;
using System.Text;
using System.Xml;
using System.IO;

using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Documents;
using Google.Documents;

using DrariFen.Utility;

namespace DrariFen.EvriMex.GoogleDocs
{
    public class GoogleDocsMessageQueueManager
    {
        private string mUploadsFolder = string.Empty;

        #region Ctor/Dtor

        public GoogleDocsMessageQueueManager()
        {
            this.ResetUploadsPath();
        }

        #endregion

        #region PUBLIC_METHODS

        public void ResetUploadsPath()
        {
            mUploadsFolder = String.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataUploads]"), ConfigManager.Instance.PrimaryEmail);
        }

        /// <summary>
        /// Enqueue a message to create a folder
        /// </summary>
        /// <param name="folderName">folder to create</param>
        /// <param name="parentDocID">parent folder to add into gDocs</param>
        /// <param name="localDir">local directory to save folder into</param>
        public void Generate_CreateFolder_Message(string folderName, string parentDocID, string localDir, Guid guid)
        {
            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;


                #region Create CreateFolder Message

                XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

                xmlMessage.Formatting = System.Xml.Formatting.Indented;
                xmlMessage.WriteStartDocument();
                xmlMessage.WriteStartElement("message");

                xmlMessage.WriteElementString("command", "CreateFolder");
                xmlMessage.WriteElementString("realname", folderName);

                if (! string.IsNullOrEmpty(parentDocID))
                    xmlMessage.WriteElementString("parentfolderid", parentDocID);

                xmlMessage.WriteElementString("localdir", localDir);

                xmlMessage.WriteEndElement();
                xmlMessage.WriteEndDocument();

                xmlMessage.Close();
                // A drop's folders are written within one tick of the file system's clock; the
                // exact time keeps a folder ahead of its subfolders when the engine hears them.
                File.SetLastWriteTimeUtc(tempName, DateTime.UtcNow);

                if (File.Exists(tempName))
                    File.Move(tempName, submitName);

                if (File.Exists(tempName))
                    File.Delete(tempName);	// clean up - just in case

                #endregion
        }

        /// <summary>
        /// Enqueue a message to remove a folder
        /// </summary>
        /// <param name="gFolderDocID">folder's gDoc ID</param>
        /// <param name="folderName">folder name</param>
        public void Generate_RemoveFolder_Message(string gFolderDocID, string folderName)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create RemoveFolder Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "RemoveFolder");
            xmlMessage.WriteElementString("realname", folderName);
            xmlMessage.WriteElementString("gdocid", gFolderDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to rename a folder
        /// </summary>
        public void Generate_RenameFolder_Message(string newFolderName, string gFolderDocID, string gParentFolderDocID)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create RenameFolder Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "RenameFolder");
            xmlMessage.WriteElementString("realname", newFolderName);
            xmlMessage.WriteElementString("gdocid", gFolderDocID);
            xmlMessage.WriteElementString("parentfolderid", gParentFolderDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to create a file in gDocs
        /// </summary>
        /// <param name="gParentFolderID">folder to add file in gDocs</param>
        /// <param name="sourceFilePath">full path to file</param>
        /// <param name="realName">file name to add in gDocs</param>
        /// <param name="localPath">full local path to file (if this type of file can be generated)</param>
        /// <param name="localDir">local directory to save new file into</param>
        /// <param name="isConvert">whether to convert supported file types as well</param>
        public void Generate_CreateFile_Message(string gParentFolderID, string sourceFilePath, string realName, string localPath, string localDir, bool isConvert)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create CreateFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "CreateFile");
            xmlMessage.WriteElementString("realname", realName);
            xmlMessage.WriteElementString("srcname", sourceFilePath);

            if (! string.IsNullOrEmpty(localPath))
                xmlMessage.WriteElementString("localpath", localPath);

            if (! string.IsNullOrEmpty(gParentFolderID))
                xmlMessage.WriteElementString("parentfolderid", gParentFolderID);

            xmlMessage.WriteElementString("localdir", localDir);

            if(isConvert)
                xmlMessage.WriteElementString("isconvert", "1");

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to rename a file in gDocs
        /// </summary>
        /// <param name="newFileName">new file name</param>
        /// <param name="gDocID">the file's gDoc ID</param>
        public void Generate_RenameFile_Message(string newFileName, string gDocID)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create RenameFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "RenameFile");
            xmlMessage.WriteElementString("realname", newFileName);
            xmlMessage.WriteElementString("gdocid", gDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to delete file from gDocs
        /// </summary>
        /// <param name="gDocID">file's gDoc ID</param>
        /// <param name="fileName">file name</param>
        /// <param name="filePath">local path to file</param>
        public void Generate_DeleteFile_Message(string gDocID, string fileName, string filePath)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create DeleteFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "DeleteFile");
            xmlMessage.WriteElementString("realname", fileName);
            xmlMessage.WriteElementString("localpath", filePath);
            xmlMessage.WriteElementString("gdocid", gDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to star file in gDocs
        /// </summary>
        /// <param name="gDocID">file's gDoc ID</param>
        /// <param name="fileName">file's name</param>
        public void Generate_StarFile_Message(string gDocID, string fileName)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create StarFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "StarFile");
            xmlMessage.WriteElementString("realname", fileName);
            xmlMessage.WriteElementString("gdocid", gDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to hide file in gDocs
        /// </summary>
        /// <param name="gDocID">file's gDoc ID</param>
        /// <param name="fileName">file's name</param>
        public void Generate_HideFile_Message(string gDocID, string fileName)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create HideFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "HideFile");
            xmlMessage.WriteElementString("realname", fileName);
            xmlMessage.WriteElementString("gdocid", gDocID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to manually download a file from gDocs
        /// This is not used for auto updates
        /// This is often called for download as
        /// </summary>
        /// <param name="gDocID">file's gDoc ID</param>
        /// <param name="fileName">file's name</param>
        /// <param name="documentType">file's type</param>
        /// <param name="newFilePath">full local path to save the file into</param>
        /// <param name="showFileAfterDownloadCompleted">whether we need to invoke associated shell program after completion</param>        
        public void Generate_ManualFileDownload_Message(string gDocID, string fileName, Document.DocumentType documentType, string newFilePath, bool isOpenAs, string guidString, bool showFileAfterDownloadCompleted)
        {
            Guid guid = Guid.Empty;

            if (! string.IsNullOrEmpty(guidString))
            {
                guid = new Guid(guidString);
            }
            else
            {
                guid = Guid.NewGuid();
            }

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;


                #region Create DownloadFile Message

                XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

                xmlMessage.Formatting = System.Xml.Formatting.Indented;
                xmlMessage.WriteStartDocument();
                xmlMessage.WriteStartElement("message");

                if (documentType == Document.DocumentType.PDF)
                    xmlMessage.WriteElementString("command", "DownloadAsPDF");
                else if (documentType == Document.DocumentType.Document)
                    xmlMessage.WriteElementString("command", "CreateAsNewDocument");
                else if (documentType == Document.DocumentType.Spreadsheet)
                    xmlMessage.WriteElementString("command", "CreateAsNewSpreadsheet");
                else if (documentType == Document.DocumentType.Presentation)
                    xmlMessage.WriteElementString("command", "CreateAsNewPresentation");
                else
                    xmlMessage.WriteElementString("command", "DownloadFile");

                xmlMessage.WriteElementString("realname", fileName);
                xmlMessage.WriteElementString("doctype", documentType.ToString());

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = Path.Combine(mUploadsFolder, guid.ToString()); // filename only when download as
                    if (documentType == Document.DocumentType.Document)
                        newFilePath += ".doc";
                    else if (documentType == Document.DocumentType.Spreadsheet)
                        newFilePath += ".xls";
                    else if (documentType == Document.DocumentType.Presentation)
                        newFilePath += ".ppt";
                }

                xmlMessage.WriteElementString("localpath", newFilePath);
                xmlMessage.WriteElementString("gdocid", gDocID);

                if (showFileAfterDownloadCompleted)
                {
                    xmlMessage.WriteElementString("isopen", "1");
                }

                xmlMessage.WriteEndElement();
                xmlMessage.WriteEndDocument();

                xmlMessage.Close();

                if (File.Exists(tempName))
                    File.Move(tempName, submitName);

                if (File.Exists(tempName))
                    File.Delete(tempName);	// clean up - just in case

                #endregion
        }

        /// <summary>
        /// Enqueue a message to move a file to another place inside the gDocs service
        /// </summary>
        /// <param name="gDocID">file's gDoc ID</param>
        /// <param name="gParentFolderID">new gDocs folder to move into</param>
        /// <param name="isRootFolder">whether the destination is root folder</param>
        public void Generate_MoveFile_Message(string gDocID, string gParentFolderID, bool isRootFolder)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create MoveFile Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "MoveFile");

            if(isRootFolder)
                xmlMessage.WriteElementString("isroot", "1");

            xmlMessage.WriteElementString("gdocid", gDocID);
            xmlMessage.WriteElementString("parentfolderid", gParentFolderID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }

        /// <summary>
        /// Enqueue a message to move a folder to another place inside the gDocs service
        /// </summary>
        /// <param name="folderID">folder's gDoc ID</param>
        /// <param name="parentFolderID">new parent folder's gDoc ID to move into</param>
        /// <param name="isRootFolder">whether the destination folder is root folder</param>
        public void Generate_MoveFolder_Message(string folderID, string parentFolderID, bool isRootFolder)
        {
            Guid guid = Guid.NewGuid();

            // Get path to temporary file
            string tempName = Path.GetTempFileName();

            // Get path to submit directory
            string submitName = Path.Combine(mUploadsFolder, guid + ".message");

            // Only generate a new message if we don't already do it
            if (File.Exists(submitName))
                return;

            #region Create MoveFolder Message

            XmlTextWriter xmlMessage = new XmlTextWriter(tempName, System.Text.Encoding.UTF8);

            xmlMessage.Formatting = System.Xml.Formatting.Indented;
            xmlMessage.WriteStartDocument();
            xmlMessage.WriteStartElement("message");

            xmlMessage.WriteElementString("command", "MoveFolder");

            if (isRootFolder)
                xmlMessage.WriteElementString("isroot", "1");

            xmlMessage.WriteElementString("gdocid", folderID);
            xmlMessage.WriteElementString("parentfolderid", parentFolderID);

            xmlMessage.WriteEndElement();
            xmlMessage.WriteEndDocument();

            xmlMessage.Close();

            if (File.Exists(tempName))
                File.Move(tempName, submitName);

            if (File.Exists(tempName))
                File.Delete(tempName);	// clean up - just in case

            #endregion
        }
        
        #endregion

        #region Singleton
        public static readonly GoogleDocsMessageQueueManager Instance = new GoogleDocsMessageQueueManager();
        #endregion
    }
}
