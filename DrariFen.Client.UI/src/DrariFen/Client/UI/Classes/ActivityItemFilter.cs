/*
 * Selects subsets of activity items for display from a dictionary keyed by string. Each filter
 * method walks the dictionary's values and returns a new list of the items that meet one test. The
 * tests use an item's document type, the extension of its file name or path, its Hidden and
 * Starred flags, the size of its access list, its owner email, or its folder membership. Every
 * filter stores itself in a shared delegate field, so AllItemsFromLastFilter and ItemPassesFilter
 * can later re-run whichever filter ran most recently on this instance. AllNamedFolderItemsFilter
 * also reads the FolderId property, which has to be set before that filter runs.
 */
#region Using

using System;
using System.Collections.Generic;
using System.IO;
using DrariFen.EvriMex.GoogleDocs;
using Google.Documents;
using DrariFen.Utility;

#endregion

namespace DrariFen.Client.UI.Classes
{
    /// <summary>
    /// Instances hold state: what ItemPassesFilter answers depends on which filter method was last
    /// called on the same instance, so two views sharing one instance each see the other's latest
    /// filter.
    /// </summary>
    public class ActivityItemFilter
    {
        #region Properties

        /// <summary>
        /// Only AllNamedFolderItemsFilter reads this, and it reads it when it runs, so changing it
        /// after that filter is recorded changes what a later replay returns.
        /// </summary>
        public string FolderId { get; set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Keeps every item whose Hidden flag is false, in the dictionary's enumeration order; an
        /// empty dictionary gives an empty list but still records this filter.
        /// </summary>
        public List<ActivityItem> AllItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (!item.Hidden)
                {
                    result.Add(item);
                }
            }
            // Storing the method group here is what lets AllItemsFromLastFilter replay it; every
            // filter ends with the same kind of assignment.
            lastFilterApplied = AllItemsFilter;
            return result;
        }

        /// <summary>
        /// Copies every value, hidden items included, so which items appear depends entirely on the
        /// dictionary the caller passes in.
        /// </summary>
        public List<ActivityItem> AllRecentItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                result.Add(item);
            }
            lastFilterApplied = AllRecentItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps non-hidden items whose type is Pdf, plus items of type Other whose extension is
        /// not recognised by GetAllowedTypes and is neither pptx nor odp.
        /// </summary>
        public List<ActivityItem> AllPDFItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                bool shouldConsider = false;
                if (item.DocType == Google.Documents.Document.DocumentType.Pdf)
                {
                    shouldConsider = true;
                }
                else if (item.DocType == Document.DocumentType.Other)
                {
                    // Unlike the other filters this reads FilePath, not FileName; FileInfo throws
                    // for a null or empty path, so items of type Other need a usable FilePath.
                    var fileinfo = new FileInfo(item.FilePath);
                    string extension = fileinfo.Extension;
                    // A file with no extension leaves shouldConsider false and is excluded.
                    if (!String.IsNullOrEmpty(extension))
                    {
                        // Example: ".PDF" becomes "pdf", so the lookup key has no dot and is
                        // lowercase.
                        extension = extension.TrimStart(new[] { '.' }).ToLower();
                        // A non-empty answer excludes the item. An empty answer keeps it unless
                        // the extension is pptx or odp: "txt" is kept, "pptx" is not.
                        string allowedType = GoogleDocsServiceManager.Instance.GetAllowedTypes(extension);
                        if ((string.IsNullOrEmpty(allowedType)))
                        {
                            shouldConsider = ((extension != "pptx") && (extension != "odp"));
                        }
                        else
                        {
                            shouldConsider = false;
                        }
                    }
                }
                // Hidden is tested last, so it overrides either branch that set shouldConsider to
                // true.
                if (item.Hidden)
                {
                    if (shouldConsider)
                    {
                        shouldConsider = false;
                    }
                }
                if (shouldConsider)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllPDFItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps non-hidden items typed Document, Presentation or Spreadsheet. The extension is
        /// ignored, so a .docx file of type Other is excluded. The type list is rebuilt on each
        /// call.
        /// </summary>
        internal List<ActivityItem> AllGoogleFileItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var googleFileTypes = new List<Document.DocumentType>();
            googleFileTypes.Add(Document.DocumentType.Document);
            googleFileTypes.Add(Document.DocumentType.Presentation);
            googleFileTypes.Add(Document.DocumentType.Spreadsheet);
            foreach (var item in list.Values)
            {
                if (googleFileTypes.Contains(item.DocType) && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllGoogleFileItemsFilter;
            return result;
        }

        /// <summary>
        /// Type-only test: a non-hidden item is kept only when its DocType is Document, whatever
        /// its extension.
        /// </summary>
        internal List<ActivityItem> AllGoogleDocumentItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.DocType == Document.DocumentType.Document && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllGoogleDocumentItemsFilter;
            return result;
        }

        /// <summary>
        /// Type-only test for Presentation; hidden items are dropped.
        /// </summary>
        internal List<ActivityItem> AllGooglePresentationItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.DocType == Document.DocumentType.Presentation && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllGooglePresentationItemsFilter;
            return result;
        }

        /// <summary>
        /// Type-only test for Spreadsheet; hidden items are dropped.
        /// </summary>
        internal List<ActivityItem> AllGoogleSpreadsheetItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.DocType == Document.DocumentType.Spreadsheet && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllGoogleSpreadsheetItemsFilter;
            return result;
        }

        /// <summary>
        /// Ignores DocType and matches only the extension of FileName, so a Google-typed item whose
        /// name has no Office extension is excluded. Example: "Budget.XLSX" gives ".xlsx", which
        /// matches.
        /// </summary>
        internal List<ActivityItem> AllOfficeFileItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officeFileTypes = new List<string>();
            officeFileTypes.Add(".doc");
            officeFileTypes.Add(".docx");
            officeFileTypes.Add(".ppt");
            officeFileTypes.Add(".pptx");
            officeFileTypes.Add(".xls");
            officeFileTypes.Add(".xlsx");
            foreach (var item in list.Values)
            {
                // FileInfo is used here only to parse the name. Extension keeps its leading dot,
                // which is why the list entries include one, and a name without an extension gives
                // "", which never matches. FileInfo throws on a null or empty FileName.
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (officeFileTypes.Contains(extension) && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllOfficeFileItemsFilter;
            return result;
        }

        /// <summary>
        /// Takes the union of the type test and the extension test. A Document-typed item with no
        /// extension passes on its type, and "report.odt" of type Other passes on its extension.
        /// Hidden items are dropped in either case.
        /// </summary>
        public List<ActivityItem> AllDocumentItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officeDocumentTypes = new List<string>();
            officeDocumentTypes.Add(".doc");
            officeDocumentTypes.Add(".docx");
            officeDocumentTypes.Add(".odt");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (item.DocType == Document.DocumentType.Document || officeDocumentTypes.Contains(extension))
                {
                    if (!item.Hidden)
                    {
                        result.Add(item);
                    }
                }
            }
            lastFilterApplied = AllDocumentItemsFilter;
            return result;
        }

        /// <summary>
        /// A narrower form of AllDocumentItemsFilter: only .doc and .docx, with no .odt and no type
        /// test.
        /// </summary>
        internal List<ActivityItem> AllOfficeDocumentItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officeDocumentTypes = new List<string>();
            officeDocumentTypes.Add(".doc");
            officeDocumentTypes.Add(".docx");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (officeDocumentTypes.Contains(extension) && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllOfficeDocumentItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps non-hidden items that are Presentation-typed or end in .ppt, .pptx or .odp,
        /// matched case-insensitively through ToLower.
        /// </summary>
        public List<ActivityItem> AllPresentationItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officePresentationTypes = new List<string>();
            officePresentationTypes.Add(".ppt");
            officePresentationTypes.Add(".pptx");
            officePresentationTypes.Add(".odp");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (item.DocType == Document.DocumentType.Presentation || officePresentationTypes.Contains(extension))
                {
                    if (!item.Hidden)
                    {
                        result.Add(item);
                    }
                }
            }
            lastFilterApplied = AllPresentationItemsFilter;
            return result;
        }

        /// <summary>
        /// Extension-only: .ppt and .pptx. Presentation-typed items without those extensions are
        /// left out.
        /// </summary>
        internal List<ActivityItem> AllOfficePresentationItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officePresentationTypes = new List<string>();
            officePresentationTypes.Add(".ppt");
            officePresentationTypes.Add(".pptx");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (officePresentationTypes.Contains(extension) && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllOfficePresentationItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps non-hidden items that are Spreadsheet-typed or end in .xls, .xlsx or .ods.
        /// </summary>
        public List<ActivityItem> AllSpreadSheetItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officeSpreadSheetTypes = new List<string>();
            officeSpreadSheetTypes.Add(".xls");
            officeSpreadSheetTypes.Add(".xlsx");
            officeSpreadSheetTypes.Add(".ods");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (item.DocType == Document.DocumentType.Spreadsheet || officeSpreadSheetTypes.Contains(extension))
                {
                    if (!item.Hidden)
                    {
                        result.Add(item);
                    }
                }
            }
            lastFilterApplied = AllSpreadSheetItemsFilter;
            return result;
        }

        /// <summary>
        /// Extension-only: .xls and .xlsx, with no .ods and no type test.
        /// </summary>
        internal List<ActivityItem> AllOfficeSpreadSheetItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            var officeSpreadSheetTypes = new List<string>();
            officeSpreadSheetTypes.Add(".xls");
            officeSpreadSheetTypes.Add(".xlsx");
            foreach (var item in list.Values)
            {
                var fileinfo = new FileInfo(item.FileName);
                string extension = fileinfo.Extension.ToLower();
                if (officeSpreadSheetTypes.Contains(extension) && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllOfficeSpreadSheetItemsFilter;
            return result;
        }

        /// <summary>
        /// An item counts as shared when its access list has more than one entry. A count of 1 or a
        /// null list excludes it, and a count of 2 includes it. Hidden is not checked here, so
        /// hidden items can appear.
        /// </summary>
        public List<ActivityItem> AllShareItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.AccessList != null && item.AccessList.Count > 1)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllShareItemsFilter;
            return result;
        }

        /// <summary>
        /// Both conditions are required: a starred item that is hidden is left out.
        /// </summary>
        public List<ActivityItem> AllStarredItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.Starred && !item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllStarredItemsFilter;
            return result;
        }


        /// <summary>
        /// The complement of AllItemsFilter: every value lands in exactly one of the two results.
        /// </summary>
        public List<ActivityItem> AllHiddenItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.Hidden)
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllHiddenItemsFilter;
            return result;
        }


        /// <summary>
        /// Copies all values unchanged, so the caller's dictionary alone decides which items
        /// appear; the conflicted and outbox filters below behave the same way.
        /// </summary>
        public List<ActivityItem> AllDeletedItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                result.Add(item);
            }
            lastFilterApplied = AllDeletedItemsFilter;
            return result;
        }


        public List<ActivityItem> AllConflictedItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                result.Add(item);
            }
            lastFilterApplied = AllConflictedItemsFilter;
            return result;
        }

        public List<ActivityItem> AllOutBoxItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                result.Add(item);
            }
            lastFilterApplied = AllOutBoxItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps items owned by someone other than the configured primary address. The !=
        /// comparison is ordinal and case-sensitive, so the same address in different letter case
        /// counts as a different owner. Items with no owner email are excluded, and Hidden is not
        /// checked.
        /// </summary>
        internal List<ActivityItem> AllSharedFolderItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if(!string.IsNullOrEmpty(item.OwnerEmail) && (item.OwnerEmail != ConfigManager.Instance.PrimaryEmail))
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllSharedFolderItemsFilter;
            return result;
        }

        /// <summary>
        /// Keeps items whose FolderInfo has a key equal to FolderId at the moment of the call; a
        /// null FolderInfo excludes the item.
        /// </summary>
        internal List<ActivityItem> AllNamedFolderItemsFilter(Dictionary<string, ActivityItem> list)
        {
            var result = new List<ActivityItem>();
            foreach (var item in list.Values)
            {
                if (item.FolderInfo != null && item.FolderInfo.ContainsKey(FolderId))
                {
                    result.Add(item);
                }
            }
            lastFilterApplied = AllNamedFolderItemsFilter;
            return result;
        }


        /// <summary>
        /// Re-runs the most recently recorded filter on the given dictionary. Before any filter has
        /// run it returns an empty list. The replay reassigns lastFilterApplied to the same method,
        /// so the recorded filter is unchanged afterwards.
        /// </summary>
        public List<ActivityItem> AllItemsFromLastFilter(Dictionary<string, ActivityItem> list)
        {
            List<ActivityItem> result;
            if (lastFilterApplied == null)
            {
                result = new List<ActivityItem>();
            }
            else
            {
                result = lastFilterApplied(list);
            }
            return result;
        }

        /// <summary>
        /// Wraps the single item in a one-entry dictionary keyed by GDocId and replays the last
        /// filter on it. This works because each filter judges every item on its own, with no
        /// dependence on the other entries. Before any filter has run, the result is false.
        /// Dictionary.Add throws if GDocId is null.
        /// </summary>
        public bool ItemPassesFilter(ActivityItem item)
        {
            var newList = new Dictionary<string, ActivityItem>();
            newList.Add(item.GDocId, item);
            var result = AllItemsFromLastFilter(newList);
            // The filters add the same object they read from the dictionary, so Contains finds the
            // item exactly when it passed.
            return result.Contains(item);
        }

        #endregion

        #region private members

        /// <summary>
        /// Matches the signature every filter method shares, so any of them can be stored and
        /// replayed.
        /// </summary>
        delegate List<ActivityItem> ItemsFilterDelegate(Dictionary<string, ActivityItem> list);

        /// <summary>
        /// Null until the first filter call, which is why AllItemsFromLastFilter checks for null
        /// before invoking it.
        /// </summary>
        private ItemsFilterDelegate lastFilterApplied;

        #endregion
    }
}
