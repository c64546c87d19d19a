using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Windows.Forms;

using DrariFen.Utility;
namespace DrariFen.EvriMex
{
    /// <summary>
    /// This class specifies the attributes of a supported file for Google Docs
    /// </summary>
    public class SupportedFile
    {
        public string FileExtension = string.Empty;
        public long MaxFileSize = 0;

        public SupportedFile(string extension, long maxSize)
        {
            this.FileExtension = extension;
            this.MaxFileSize = maxSize;
        }
    }

    /// <summary>
    /// This class contains results of the directory info
    /// </summary>
    public class FolderInfo
    {
        public string FolderName = string.Empty;
        public string FormattedSize = string.Empty;
        public long TotalFilesSize = 0;
        public int TotalFilesCount = 0;

        public FolderInfo(string folder)
        {
            this.FolderName = folder;
        }
    }

    /// <summary>
    /// This class maintains a list of the supported file types
    /// </summary>
    public class SupportedFileTypes
    {
        #region static_fields...

        public static readonly SupportedFileTypes Instance = new SupportedFileTypes();

        #endregion

        #region fields...

        private List<SupportedFile> mSupportedFiles = new List<SupportedFile>();

        #endregion fields...

        #region properties...

        public List<SupportedFile> SupportedFiles
        {
            get
            {
                return this.mSupportedFiles;
            }
        }

        #endregion properties...

        public SupportedFileTypes()
        {
            this.mSupportedFiles.Add(new SupportedFile("TXT", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("HTM", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("HTML", (long)500)); 

            this.mSupportedFiles.Add(new SupportedFile("DOC", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("DOCX", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("RTF", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("ODT", (long)500)); 
            this.mSupportedFiles.Add(new SupportedFile("SXW", (long)500)); 

            this.mSupportedFiles.Add(new SupportedFile("CSV", (long)1024)); 
            this.mSupportedFiles.Add(new SupportedFile("TSV", (long)1024)); 
            this.mSupportedFiles.Add(new SupportedFile("TAB", (long)1024)); 

            this.mSupportedFiles.Add(new SupportedFile("PPT", (long)10 * 1024));
            this.mSupportedFiles.Add(new SupportedFile("PPS", (long)10 * 1024));

            this.mSupportedFiles.Add(new SupportedFile("XLS", (long)10 * 1024)); 
            this.mSupportedFiles.Add(new SupportedFile("XLSX", (long)10 * 1024)); 
            this.mSupportedFiles.Add(new SupportedFile("ODS", (long)10 * 1024)); 
        }

        /// <summary>
        /// This method returns a FolderInfo which contains information for all the supported file types
        /// </summary>
        /// <returns></returns>
        public FolderInfo GetDirectoryInfo(string folder)
        {
            int totalFilesCount = 0;
            long totalFilesSize = (long)0;
            string[] files = null;
            FileInfo fileInfo = null;

            // Check to make sure it is a supported file
            foreach (SupportedFile file in this.SupportedFiles)
            {
                files = Directory.GetFiles(folder, "*." + file.FileExtension, SearchOption.TopDirectoryOnly);
                foreach (string fileName in files)
                {
                    fileInfo = new FileInfo(fileName);

                    // Only include valid supported files which are below a specified maximum file size
                    if ((fileInfo.Length > 0) && (fileInfo.Length <= file.MaxFileSize * 1024) && string.Equals(fileInfo.Extension.TrimStart('.'), file.FileExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        totalFilesSize += fileInfo.Length;
                        totalFilesCount++;
                    }
                }
            }

            return new FolderInfo(folder) { TotalFilesCount = totalFilesCount, TotalFilesSize = totalFilesSize, FormattedSize = FileUtility.GetFileSize((ulong)totalFilesSize) };
        }
 
        /// <summary>
        /// This method returns true if the filename matches one within the list
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public bool IsValidGDocFile(string fullPath)
        {
            bool retValue = false;

            // Extract the name from the file
            FileInfo info = new FileInfo(fullPath);

            // Exclude the DrariFen.txt file
            if ((info.Name.ToLower() != "drarifen.txt"))
            {
                // Check to make sure it is a supported file
                string fileExt = info.Extension.Replace(".", "");
                long fileLength = info.Length;

                foreach (SupportedFile file in this.SupportedFiles)
                {
                    if ((file.FileExtension.ToLower() == fileExt.ToLower()) && (fileLength > 0) && (fileLength <= file.MaxFileSize * 1024))
                    {
                        retValue = true;
                        break;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// This method extracts only those files which are valid for Google Docs sync
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public string[] ExtractValidGDocFiles(string folder)
        {
            ArrayList fileSet = new ArrayList();
            string[] files = null;
            FileInfo fileInfo = null;
            
            foreach (SupportedFile file in this.SupportedFiles)
            {
                files = Directory.GetFiles(folder, "*." + file.FileExtension, SearchOption.TopDirectoryOnly);
                foreach (string fileName in files)
                {
                    fileInfo = new FileInfo(fileName);

                    if (fileInfo.Name.ToLower() != "drarifen.txt")
                    {
                        // Only include valid supported files which are below a specified maximum file size
                        if ((fileInfo.Length > 0) && (fileInfo.Length <= file.MaxFileSize * 1024))
                        {
                            fileSet.Add(fileName);
                        }
                    }
                }
            }

            return (string[])fileSet.ToArray(typeof(string));
        }
    }
}
