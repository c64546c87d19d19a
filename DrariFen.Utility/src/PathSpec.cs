/*
 * Describes one watched location (a directory, or "*" or "[Any]" for everywhere) with subfolder
 * and event flags, file-name filters, excluded paths, tags and a rating, and decides whether a
 * full file or directory path falls under it. MatchesPath first places the path's directory
 * against the root, then rejects any directory under an exception, then applies the wildcard
 * filters to the file name. Static helpers compare paths segment by segment and check Hidden,
 * System or Temporary attributes. GetCommonRoots collapses a set of specs into root directories to
 * watch. A small event-argument class carrying a Guid and an optional object sits alongside.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;

using DrariFen.Utility;

namespace DrariFen.Utility
{
	/// <summary>
	/// Code access security demands full trust from any class deriving from PathSpec and from any
	/// immediate caller linking to its members.
	/// </summary>
	[PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
	[PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
	public class PathSpec
	{
		#region attributes
		/// <summary>
		/// Stored as passed in. Only the constructor taking a context and no filters appends a
		/// trailing backslash, so code reading mPath directly may see it with or without one; "*"
		/// and "[Any]" stand for every location.
		/// </summary>
		private string mPath;
		private bool mSubfolders;
		private bool mCreateEvent;
		private bool mChangeEvent;
		private bool mRenameEvent;
		private bool mDeleteEvent;
		private bool mAutoPublish;
		private string mContext = string.Empty;
		/// <summary>
		/// Filters, exceptions and tags are string lists that allow duplicates. The array
		/// properties hand out copies, so changes must go through the Add and Remove methods.
		/// </summary>
		private ArrayList mFilters = new ArrayList();
		private ArrayList mExceptions = new ArrayList();
		private ArrayList mTags = new ArrayList();
        private int mRating;

		public string Path {
			get
			{
				// A backslash is appended when read, so "*" comes back as "*\". GetCommonRoots
				// compares the stored path with "*" and "[Any]".
				if (!mPath.EndsWith(@"\"))
				{
					return mPath + @"\";
				}
				else
				{
					return mPath;
				}
			}
		}

		public bool SubFolders {
			get { return mSubfolders; }
		}

		public bool CreateEvent {
			get { return mCreateEvent; }
		}

		public bool ChangeEvent	{
			get { return mChangeEvent; }
		}

		public bool RenameEvent {
			get { return mRenameEvent; }
		}

		public bool DeleteEvent {
			get { return mDeleteEvent; }
		}

		public bool AutoPublish {
			get { return mAutoPublish; }
		}

		public string Context {
			get { return mContext; }
		}

		public string[] Filters	{
			get { return (string[])mFilters.ToArray(typeof(string)); }
		}
		public string[] Tags {
			get { return (string[])mTags.ToArray(typeof(string)); }
		}
		public int Rating {
			get { return mRating; }
		}

		public string[] Exceptions {
			get { return (string[])mExceptions.ToArray(typeof(string)); }
		}
		#endregion

		#region constructors
		/// <summary>
		/// Leaves context empty, with no filters (so every file name matches), no exceptions, no
		/// tags, rating zero and auto-publish off.
		/// </summary>
		public PathSpec( string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent )
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
		}

		public PathSpec ( string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, string context )
		{
			mPath = path;

			// Wildcard roots are kept bare so the "*" and "[Any]" checks in MatchesPath and
			// GetCommonRoots still recognise them.
			if (mPath != "*" && mPath != "[Any]" && !mPath.EndsWith(@"\"))
			{
				mPath += @"\";
			}

			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mContext = context;
		}

		public PathSpec ( string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, string context, string[] filters, string[] exceptions )
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mContext = context;

			// ArrayList.AddRange throws ArgumentNullException for a null array, so callers pass
			// empty arrays rather than null.
			mFilters.AddRange(filters);
			mExceptions.AddRange(exceptions);
		}

		/// <summary>
		/// The only constructor that sets AutoPublish; every other one leaves it false.
		/// </summary>
		public PathSpec ( string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, bool autopublish, string context, string[] filters, string[] exceptions )
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mAutoPublish = autopublish;
			mContext = context;

			mFilters.AddRange(filters);
			mExceptions.AddRange(exceptions);
		}

		public PathSpec ( string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, string context, string[] filters, string[] tags, string[] exceptions )
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mContext = context;

			mFilters.AddRange(filters);
			mExceptions.AddRange(exceptions);
			mTags.AddRange(tags);
		}

		public PathSpec(string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, string context, string[] filters, string[] tags, int rating, string[] exceptions)
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mContext = context;

			mFilters.AddRange(filters);
			mExceptions.AddRange(exceptions);
			mTags.AddRange(tags);
			mRating = rating;
		}

		public PathSpec(string path, bool subfolders, bool createEvent, bool changeEvent, bool renameEvent, bool deleteEvent, string context, string[] filters, int rating, string[] exceptions)
		{
			mPath = path;
			mSubfolders = subfolders;
			mCreateEvent = createEvent;
			mChangeEvent = changeEvent;
			mRenameEvent = renameEvent;
			mDeleteEvent = deleteEvent;
			mContext = context;

			mFilters.AddRange(filters);
			mExceptions.AddRange(exceptions);
			mRating = rating;
		}
		#endregion

		#region accessors
		public void AddFilter(string filter)
		{
			mFilters.Add(filter);
		}

		/// <summary>
		/// Removes only the first equal entry, compared case-sensitively; a filter that is not
		/// present is ignored.
		/// </summary>
		public void RemoveFilter(string filter)
		{
			mFilters.Remove(filter);
		}

		public void AddTag(string tag)
		{
			mTags.Add(tag);
		}

		public void RemoveTag(string tag)
		{
			mTags.Remove(tag);
		}

		public void SetRating(int rating)
		{
			mRating = rating;
		}


		public void AddException(string ex)
		{
			mExceptions.Add(ex);
		}

		public void RemoveException(string ex)
		{
			mExceptions.Remove(ex);
		}
		#endregion

		#region matching functions
		/// <summary>
		/// Example with root "C:\data" and subfolders on: "C:\data\logs\a.txt" splits into
		/// directory "C:\data\logs\" and name "a.txt". That directory lies under the root, so the
		/// result then rests on the exceptions and the filters. With subfolders off, the directory
		/// must equal the root exactly, ignoring case. Exceptions are checked even for wildcard
		/// roots.
		/// </summary>
		public bool MatchesPath(string path)
		{
			if (path == null)
				throw new ArgumentNullException("fileName");

			if (path.Length == 0)
				throw new ArgumentException("empty string not allowed", "fileName");

			string filePath = System.IO.Path.GetDirectoryName(path);
			string fileName = System.IO.Path.GetFileName(path);

			// GetDirectoryName gives null for a bare root such as "C:\". That path is then treated
			// as a directory with no file name, so no filters apply.
			if (filePath == null)
			{
				filePath = path;
				fileName = string.Empty;
			}

			// The trailing backslash lets the directory compare equal to Path, which always ends
			// in one.
			if (!filePath.EndsWith(@"\"))
			{
				filePath += @"\";
			}

			bool pathMatch;
			if (mPath == "*" || mPath == "[Any]")
			{
				pathMatch = true;
			}
			else
			{
				if (SubFolders)
				{
					//: check to see if the root path is a parent of the file path
					pathMatch = PathSpec.PathContainsPath(mPath, filePath);
				}
				else
				{
					//: only match the root directory
					pathMatch = (string.Compare(this.Path, filePath, true) == 0);
				}
			}

			if (pathMatch)
			{
				//: make sure this path is not in the exceptions list
				foreach (string ex in mExceptions)
				{
					// Any exception path that contains the file's directory vetoes the match,
					// whatever the filters say.
					if (PathSpec.PathContainsPath(ex, filePath)) return false;
				}

				// A path ending in a backslash yields an empty name, so a directory matches on
				// location alone.
				if (fileName == null || fileName.Length == 0) return true;

				return this.MatchesFileName(fileName);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// With no filters every name matches; an empty name also matches.
		/// </summary>
		private bool MatchesFileName(string fileName)
		{
			if (fileName == null || fileName.Length == 0) return true;
			if (mFilters == null || mFilters.Count == 0) return true;

			foreach (string expression in mFilters)
			{
				// "*.*" is short-circuited because its regex would require a dot, so "README"
				// still matches it. Filters are alternatives, and one hit is enough.
				if (expression == "*" || expression == "*.*" || FileMatchesExpression(fileName, expression)) return true;
			}

			return false;
		}

		private bool MatchesTag(string path)
		{
            return true;
		}

        private bool MatchesRating(string path) 
        {
            return true;
                }
        #endregion

		#region helpers
		/// <summary>
		/// Walks from path up toward basePath and returns true as soon as an existing file or
		/// directory on the way has the Hidden, System or Temporary attribute. basePath itself and
		/// the drive root are never tested. Example with base "C:\": for "C:\a\b.txt" it checks the
		/// file, then "C:\a". The parent "C:\" trims to "C:", which equals the trimmed base, so it
		/// returns false. Any exception is logged through DBG.INFO and reported as false.
		/// </summary>
		public static bool AnyPartOfPathIsSysHiddenTemp( string path, string basePath ) 
		{
			try
			{
				string pathWithoutTrail = path.TrimEnd(new char[]{'\\'});
				
				string basePathWithoutTrail = basePath;
				// A "*" base means walk up as far as the drive root of path.
				if (basePath == "*") basePathWithoutTrail = System.IO.Path.GetPathRoot(path);
				basePathWithoutTrail = basePathWithoutTrail.TrimEnd(new char[]{'\\'});

				if (String.Compare(pathWithoutTrail,basePathWithoutTrail,true) == 0) return false;

				System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
				if (fileInfo.Exists) 
				{
					if ((fileInfo.Attributes & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary)) != 0) 
					{
						return true;
					}

					return AnyPartOfPathIsSysHiddenTemp(fileInfo.Directory.FullName,basePathWithoutTrail);
				}

				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
				if (directoryInfo.Exists) 
				{
					//: shortcut out of here at the drive root
					if (String.Compare(directoryInfo.FullName,directoryInfo.Root.FullName,true) == 0)
					{
						return false;
					}

					if ((directoryInfo.Attributes & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary)) != 0)
					{
						return true;
					}
			
					System.IO.DirectoryInfo directoryParentInfo = directoryInfo.Parent;
					if (directoryParentInfo == null) 
					{
						return false;
					}
					else 
					{
						return AnyPartOfPathIsSysHiddenTemp(directoryParentInfo.FullName,basePathWithoutTrail);
					}
				}

				// A path that exists as neither a file nor a directory drops its last segment and
				// retries. A deleted or not-yet-created item is thus judged by its nearest
				// existing ancestor.
				int index = path.LastIndexOf(@"\");
				if (index != -1) 
				{
					return AnyPartOfPathIsSysHiddenTemp(path.Substring(0,index),basePathWithoutTrail);
				}

				return false;
			}
			catch (Exception ex)
			{
				DBG.INFO(ex.ToString());
				return false;
			}
		}

        /// <summary>
        /// Returns directories to watch so that every spec is covered. Nested roots are dropped,
        /// while specs lying anywhere under a hidden, system or temporary folder are added back as
        /// separate roots even when a parent root already covers them. Empty input gives an empty
        /// array.
        /// </summary>
        public static string[] GetCommonRoots(PathSpec[] paths)
        {
            ArrayList roots = new ArrayList();

            ArrayList dangerousPaths = new ArrayList();

            foreach (PathSpec spec in paths)
            {
                if (PathSpec.AnyPartOfPathIsSysHiddenTemp(spec.Path,System.IO.Path.GetPathRoot(spec.Path))) 
                {
                    dangerousPaths.Add(spec);
                }
            }

            foreach (PathSpec spec in paths)
            {
                if (spec.mPath == "*" || spec.mPath == "[Any]")
                {
                    roots.Clear();
                    // A single wildcard spec discards the roots gathered so far. It returns every
                    // drive name plus the flagged spec paths, with no duplicates removed.
                    foreach (MDriveInfo drive in MDriveInfo.GetAllDrives())
                    {
                        roots.Add(drive.Name);
                    }

                    foreach (PathSpec dangerousSpec in dangerousPaths)
                    {
                        roots.Add(dangerousSpec.Path);
                    }

                    return (string[])roots.ToArray(typeof(string));
                }
                else
                {
                    roots.Add(spec.Path);
                }
            }

            // After a case-insensitive sort, a path comes before longer paths that begin with it.
            // Each path is then checked only against the most recently kept root, roots[j].
            // Example: "C:\a\", "C:\a\b\", "D:\x\" keep "C:\a\" and "D:\x\".
            roots.Sort(new CaseInsensitiveComparer());
            ArrayList retval = new ArrayList();
            int j = 0;

            //: initialize the list with the first element
            if (roots.Count > 0) retval.Add(roots[0]);

            for (int i = 1; i < roots.Count; i++)
            {
                if (!PathContainsPath((string)roots[j],(string)roots[i]))
                {
                    retval.Add(roots[i]);
                    j = i;
                }
            }

            // Flagged paths are appended unless the same string, ignoring case, is already a root.
            foreach (PathSpec dangerousSpec in dangerousPaths)
                {
                bool alreadyThere = false;
                foreach (string rootPath in retval)
                {
                    if (String.Compare(rootPath,dangerousSpec.Path,true) == 0) alreadyThere = true;
                }
                if (!alreadyThere) retval.Add(dangerousSpec.Path);
            }

            return (string[])retval.ToArray(typeof(string));
        }

        /// <summary>
        /// True when the given path is this spec's root or one of its parent directories, compared
        /// against the root as stored.
        /// </summary>
        public bool IsAncestor(string path)
        {
            return PathContainsPath(path,mPath);
        }

		private static bool FileMatchesExpression(string file, string expression)
		{
			// An empty name never matches a pattern here, though MatchesFileName accepts empty
			// names before reaching this point.
			if (file == null || file.Length == 0) return false;

            // The filter turns into an anchored, case-insensitive regex. Regex characters are
            // escaped, then '*' and '?' become wildcards. '?' matches zero or one
            // character, so "a?.txt" matches both "a.txt" and "ab.txt".
            string regex = String.Format("^{0}$", System.Text.RegularExpressions.Regex.Escape(expression));
            // After escaping, '*' reads as "\*" and '?' as "\?", so these replacements hit only
            // the wildcard characters.
            regex = regex.Replace("\\*", ".*");
            regex = regex.Replace("\\?", ".?");

			System.Text.RegularExpressions.Regex e =
                new System.Text.RegularExpressions.Regex(regex , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return e.IsMatch(file);
		}

		/// <summary>
		/// Both paths are lowercased before splitting, so case never changes the result. When every
		/// outer segment matches, the outer path contains the inner one. An inner path with fewer
		/// segments than the outer returns false.
		/// </summary>
		public static bool PathContainsPath(string outerPath, string innerPath)
		{
			string[] outerParts = FileUtilities.SplitPath(outerPath.ToLower());
			string[] innerParts = FileUtilities.SplitPath(innerPath.ToLower());

			for (int i = 0; i < outerParts.Length; i++)
			{
				// An empty segment in the outer path, such as the one after a trailing backslash,
				// ends the compare early with a match; the first one (before the root "/") is a part
				// like any other. Only the outer path's segments have to line up with the start of
				// the inner one.
				if (outerParts[i] == "" && i > 0) return true;
				if (i >= innerParts.Length) return false;
				if (String.Compare(outerParts[i], innerParts[i], true) != 0) return false;
			}

			return true;
		}

		/// <summary>
		/// Tests only the item itself, not its ancestors; a path that does not exist, or a drive
		/// root, gives false. Unlike AnyPartOfPathIsSysHiddenTemp, exceptions from FileInfo or
		/// DirectoryInfo reach the caller.
		/// </summary>
		public static bool PathIsSysHiddenTemp( string path ) 
		{
		
			//: save some file access by shortcutting out of here if we know it is not
			// going to be a directory
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
			if (fileInfo.Exists) 
			{
				if ((fileInfo.Attributes & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary)) != 0) 
				{
					return true;
				}
			}
			else 
			{
				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
				if (directoryInfo.Exists) 
				{
					//: shortcut out of here at the drive root
					if (String.Compare(directoryInfo.FullName,directoryInfo.Root.FullName,true) == 0) {
						return false;
					}

					if ((directoryInfo.Attributes & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary)) != 0) {
						return true;
					}
				}
			}
			return false;
        }
		#endregion

	}

	#region NotifyIconExOnClickBalloonArgs
	/// <summary>
	/// Carries a Guid identifying the balloon's event and an optional payload object; the
	/// one-argument constructor leaves ObjParam null.
	/// </summary>
	public class NotifyIconExOnClickBalloonArgs
	{
        #region Attributes
		private object mObjectParam;
		private Guid mReferenceId;
		
		public Guid EventId
		{
			get { return mReferenceId; }
		}

		public object ObjParam
		{
			get { return mObjectParam; }
		}
        #endregion

        #region Constructors
		public NotifyIconExOnClickBalloonArgs(Guid id)
		{
			mReferenceId = id;
		}

		public NotifyIconExOnClickBalloonArgs(Guid id, object obj)
		{
			mReferenceId = id;
			mObjectParam = obj;
        }
        #endregion
    }
    #endregion
}
