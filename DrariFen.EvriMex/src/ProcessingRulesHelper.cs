/*
 * Static helpers that query, expand, edit and copy a ProcessingRules dataset. In that dataset each
 * ProcessingRule row owns child Path rows, Filters rows (FileTypes/Type, Tags/Tag, Ratings/Rating)
 * and Exception rows. The read methods turn enabled Include or Exclude rules into PathSpec arrays,
 * path trees, per-provider match lists or a published XML summary. GetFilters and
 * PathSpecFromPathRow are their shared building blocks, and MDriveInfo and SpecialPaths resolve
 * wildcard and named paths. The write methods add, merge, upgrade or delete rule rows, and
 * CopyHack makes copies by an XML round trip. FilterByProviderID keeps a static per-provider cache
 * that stays as built until ClearFilteredRuleCache is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

using DrariFen.Utility;
using DrariFen.EvriMex.Utility;
using DrariFen.EvriMex.DataAccess;


namespace DrariFen.EvriMex
{
    /// <summary>
    /// Code access security demands: every caller that links to this class and every subclass must
    /// hold full trust.
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust"),
       PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class ProcessingRulesHelper
    {
        /// <summary>
        /// A plain public static, so any assignment changes it for the whole process.
        /// </summary>
        public static int CurrentRulesVersion = 2;

        /// <summary>
        /// Cache of per-provider filtered copies, keyed by the providerID string exactly as passed
        /// to FilterByProviderID. The Hashtable keys are case-sensitive, so "abc" and "ABC" would
        /// be separate entries. Being static, entries outlive any one ProcessingRules instance and
        /// are dropped only by ClearFilteredRuleCache.
        /// </summary>
        private static Hashtable mFilteredProviderRules = new Hashtable();

        /// <summary>
        /// Instance-level resources for FormStrings; the static AddDrivesToRule builds its own
        /// ResourceManager instead of using this one.
        /// </summary>
        private ResourceManager resourcesFormStrings =
            new ResourceManager("DrariFen.EvriMex.FormStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Collects the PathSpecs of every enabled rule, or only of enabled Include rules when
        /// includeRulesOnly is true, and returns one spec per distinct path. Wildcards and special
        /// paths are expanded through GetPathsForRule. Paths are keyed case-insensitively, so
        /// "C:\Data\" and "c:\data\" collapse into one entry.
        /// </summary>
        public static PathSpec[] PathsForRules(ProcessingRules rules,
            bool includeRulesOnly)
        {
            // the local pathspec mapping to avoid redundancies
            Hashtable pathMap = CollectionsUtil.CreateCaseInsensitiveHashtable();
            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                if (rule.Enabled)
                {
                    // With includeRulesOnly false, Exclude rules contribute their paths as well.
                    if (!includeRulesOnly || (rule.Action == "Include"))
                    {
                        PathSpec[] paths = GetPathsForRule(rule);
                        foreach (PathSpec path in paths)
                        {
                            // An existing recursive spec for the same path is never replaced;
                            // otherwise the later rule's spec overwrites the earlier one. Example:
                            // rule A gives C:\Data\ recursive and rule B gives C:\Data\
                            // non-recursive; A's spec is kept in either order, because when B
                            // comes first A overwrites it at the assignment below.
                            if (pathMap.ContainsKey(path.Path))
                            {
                                // handle duplicate entries
                                PathSpec loPath = (PathSpec)pathMap[path.Path];
                                
                                // hashtable already has a pathspec for the same path,
                                // do not overwrite if subfolder setting is different (-->
                                // probably the other is a recursive setting == true)
                                if (loPath.SubFolders)
                                {
                                    continue;
                                }
                            }
                            
                            pathMap[path.Path] = path;
                        }
                    }
                }
            }

            // return the scrubbed path list
            ArrayList newPathSpecs = new ArrayList();
            // Result order follows Hashtable enumeration, not rule order.
            foreach (PathSpec ps in pathMap.Values)
            {
                newPathSpecs.Add(ps);
            }
            return (PathSpec[])newPathSpecs.ToArray(typeof(PathSpec));

        }


        /// <summary>
        /// Returns one PathSpec per distinct path (case-insensitive) taken from enabled Exclude
        /// rules that have no effective filters. Duplicates follow the same rule as in
        /// PathsForRules: a recursive entry is never replaced.
        /// </summary>
        public static PathSpec[] ExclusionPathsForRules(ProcessingRules rules)
        {
            Hashtable pathMap = CollectionsUtil.CreateCaseInsensitiveHashtable();

            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                if (rule.Enabled && rule.Action == "Exclude")
                {
                    // If an exclusion rule has the same path and no filters, 
                    // then it considered an "All Folders" exclusion that
                    // negates all no-filter inclusions.
                    string[] filters = GetFilters(rule);
                    // Passes when there are zero filters, or exactly one filter that is "*" or
                    // "*.*". Example: {} and {"*.*"} pass; {"*.jpg"} and {"*","*.txt"} fail.
                    // GetFilters returns an application's file types when ApplicationID is set, so
                    // an application-bound rule passes only if that list is empty or a lone
                    // wildcard.
                    if (filters.Length <= 1 && !(filters.Length == 1 && filters[0] != "*" && filters[0] != "*.*"))
                    {
                        PathSpec[] paths = GetPathsForRule(rule);
                        foreach (PathSpec path in paths)
                        {
                            if (pathMap.ContainsKey(path.Path))
                            {
                                //hashtable already has a pathspec for the same path,
                                //do not override recursive settings.

                                PathSpec loPath = (PathSpec)pathMap[path.Path];
                                if (loPath.SubFolders)
                                {
                                    continue;
                                }
                            }

                            pathMap[path.Path] = path;
                        }
                    }
                }
            }

            ArrayList newPathSpecs = new ArrayList();
            foreach (PathSpec ps in pathMap.Values)
            {
                newPathSpecs.Add(ps);
            }
            return (PathSpec[])newPathSpecs.ToArray(typeof(PathSpec));
        }

        /// <summary>
        /// Returns candidatePaths minus two groups: three-character drive roots marked in the first
        /// pass, and any path that another remaining path covers by prefix. The first pass compares
        /// paths case-insensitively; the second is case-sensitive.
        /// </summary>
        public static PathSpec[] RemovePathsExcludedByAllRules(PathSpec[] candidatePaths,
            ProcessingRules rules)
        {
            // Case-insensitive table used twice: first as the set of drive roots to drop, then,
            // after Clear, as the set of redundant paths.
            Hashtable hitTest = CollectionsUtil.CreateCaseInsensitiveHashtable();
            //Find all the drives in candidate paths that are excluded in all
            //rules so they can be removed.
            try
            {
                foreach (PathSpec candidatePath in candidatePaths)
                {
                    // A Path of exactly three characters, such as "C:\", is treated as a drive
                    // root. Every other candidate skips the rule scan and survives the first pass.
                    if (candidatePath.Path.Length == 3) //assume: it's a drive
                    {
                        bool removeMe = false;
                        foreach (ProcessingRules.ProcessingRuleRow rule in
                            rules.ProcessingRule)
                        {
                            if (!rule.Enabled && rule.Action == "Exclude")
                            {
                                // if the aggregate path does not have filters and
                                // the rule has filters, then skip the rule
                                //
                                // If an exclusion rule has the same path and no filters, 
                                // then it considered an "All Folders" exclusion that
                                // negates all no-filter inclusions
                                string[] filters = GetFilters(rule);
                                // Same "no effective filters" test as in ExclusionPathsForRules.
                                if (filters.Length <= 1 && !(filters.Length == 1 && filters[0] != "*" && filters[0] != "*.*"))
                                {
                                    PathSpec[] paths = GetPathsForRule(rule);
                                    foreach (PathSpec path in paths)
                                    {
                                        // Case-insensitive, so "c:\" from a rule equals the
                                        // candidate "C:\".
                                        if (String.Compare(path.Path, candidatePath.Path, true) == 0)
                                        {
                                            removeMe = true;
                                        }
                                    }
                                } // end if (filters.Length == 0)
                            } // end if (!rule.Enabled...
                        } // end foreach (ProcessingRules.ProcessingRuleRow rule

                        // The outcome for this drive is stored under its path string, which the
                        // filtering loop below looks up with Contains.
                        if (!removeMe)
                        {
                            hitTest[candidatePath.Path] = candidatePath;
                            DBG.INFO("Drive " + candidatePath.Path +
                                " is disabled in all rules. Removing from file watcher candidate " +
                                "list.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is only logged; drives marked before the failure are still removed
                // below, and the rest are kept.
                DBG.ERROR(e.ToString());
            }

            //Remove all candidate paths which are excluded by all rules.
            ArrayList paths1 = new ArrayList();
            foreach (PathSpec candidatePath in candidatePaths)
            {
                if (!hitTest.Contains(candidatePath.Path))
                {
                    paths1.Add(candidatePath);
                }
            }
            
          
            hitTest.Clear();

            //Scrub out any redundancies.  This is done after the candidate paths are
            //scrubbed for excluded drives, because unused drives' rules would effect the outcome.
            foreach (PathSpec path1 in paths1)
            {
                foreach (PathSpec path2 in paths1)
                {
                    // This is a plain, case-sensitive prefix test on the strings. PathSpec.Path
                    // ends with a backslash, so "C:\Data\" covers "C:\Data\Docs\" but not
                    // "C:\Database\". Covered paths are gathered first and removed after the loops,
                    // because paths1 cannot change while it is being enumerated.
                    if (path1 != path2 && path2.Path.StartsWith(path1.Path) && !hitTest.Contains(path2))
                    {
                        DBG.INFO("Path " + path2.Path + " is redundant. Removing " +
                            "from file watcher candidate list.");
                        hitTest[path2.Path] = path2;
                    }
                }
            }

            // ArrayList.Remove drops the first element equal to each stored spec.
            foreach (PathSpec ps in hitTest.Values)
            {
                paths1.Remove(ps);
            }

            return (PathSpec[])paths1.ToArray(typeof(PathSpec));
        }

        /// <summary>
        /// For an Include rule, adds "&lt;path&gt;\&lt;filter&gt;" entries to tree for every path
        /// row; any other action leaves tree untouched. Example: path "C:\Photos" with filters
        /// {"*.jpg","*.png"} adds "C:\Photos\*.jpg" and "C:\Photos\*.png".
        /// </summary>
        public static void PopulatePathTree(PathTree tree,
            ProcessingRules.ProcessingRuleRow rule)
        {
            // Trace.Assert only reports the failure; a null rule still fails at the Action read on
            // the next line.
            Trace.Assert(rule != null);
            if (rule.Action != "Include") return;

            // if the rule has filters, then
            string[] filters = GetFilters(rule);

            // if the rule has no filters, event it!
            if (filters == null || filters.Length == 0)
            {
                // A rule without filters watches every file, expressed as the single filter "*.*".
                filters = new string[] { "*.*" };
            }

            foreach (ProcessingRules.PathRow prow in rule.GetPathRows())
            {
                // A null subfolders value counts as non-recursive.
                bool isRecursive = (!prow.IssubfoldersNull() && prow.subfolders);

                string path = string.Empty;
                // A null path is logged and treated as empty, so Path.Combine yields only the
                // filter, e.g. "*.*".
                if (prow.IsPath_textNull())
                {
                    DBG.ERROR("Encountered a null path in rule: " + rule.ID);
                }
                else
                {
                    path = prow.Path_text;
                }

                // "*" means every fixed drive. AllPaths is set and each fixed drive root is
                // combined with each filter ("C:\" with "*.txt" gives "C:\*.txt"). The break then
                // skips the rule's remaining path rows.
                if (path == "*")
                {
                    // wild card path, get all fixed drives
                    tree.AllPaths = true;
                    IEnumerable drives = MDriveInfo.GetAllDrives();
                    foreach (MDriveInfo drive in drives)
                        if (drive.DriveType == MDriveInfo.DeviceType.FixedDrive)
                            foreach (string filter in filters)
                                tree.Add(Path.Combine(drive.Name, filter), isRecursive);

                    break;
                }
                else
                {
                    foreach (string filter in filters)
                        tree.Add(Path.Combine(path, filter), isRecursive);
                }
            } // end foreach path row
        }


        /// <summary>
        /// Overload that treats path as a folder (isFile false).
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow[] MatchRules(ProcessingRules rules, string path)
        {
            return MatchRules(rules, path, false);
        }


        /// <summary>
        /// Returns the enabled rules whose path rows match path. Include matches are collected in
        /// rule order unless the blacklist holds path. The first matching enabled Exclude rule ends
        /// the scan and is returned alone, discarding any Include matches already collected.
        /// Example: rules [Include A, Exclude B, Include C], all matching, give {B}; with B
        /// disabled they give {A, C}.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow[] MatchRules(ProcessingRules rules,
            string path, bool isFile)
        {
            ArrayList matchingRules = new ArrayList();

            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                if (rule.Enabled && RuleMatchesPath(rule, path, isFile))
                {
                    if (rule.Action == "Include")
                    {
                        // A blacklisted path drops every Include match but does not stop an
                        // Exclude match from being returned.
                        if (!Blacklist.Instance.IsBlacklisted(path))
                        {
                            matchingRules.Add(rule);
                        }
                    }
                    else
                    {
                        // exclude always rules the responsibility of
                        // QuotaCalcAssistant only
                        return new ProcessingRules.ProcessingRuleRow[] { rule };
                    }
                }
            }

            return (ProcessingRules.ProcessingRuleRow[])matchingRules.ToArray(typeof(ProcessingRules.ProcessingRuleRow));
        }

        /// <summary>
        /// Distinct provider IDs of all rules, enabled or not, in order of first appearance. They
        /// are upper-cased before the duplicate check, so IDs that differ only in case count once.
        /// </summary>
        public static ArrayList GetJobIDs(ProcessingRules rules)
        {
            ArrayList ids = new ArrayList();

            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                string providerID = rule.ProviderID.ToUpper();

                if (!ids.Contains(providerID))
                {
                    ids.Add(providerID);
                }
            }

            return ids;
        }

        /// <summary>
        /// Matches sFile against each provider's rules separately, using the cached filtered copy
        /// for each upper-cased provider ID, and concatenates the Include matches. Because
        /// MatchRules returns an Exclude match alone, a provider whose rules exclude the file adds
        /// nothing, while other providers can still add theirs. Example: P1 includes the file and
        /// P2 excludes it, so only P1's rules are returned.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow[] MatchWithAllRules(ProcessingRules rules, string sFile, bool isFile)
        {
            ArrayList matchingRules = new ArrayList();
            ArrayList jobids = ProcessingRulesHelper.GetJobIDs(rules);

            foreach (string id in jobids)
            {
                // makeCopy false hands back the shared cached instance, which is only read here.
                // If an entry for this upper-cased ID already exists, the rules argument is not
                // consulted at all.
                ProcessingRules filteredRules
                    = ProcessingRulesHelper.FilterByProviderID(rules, id, false);
                if (filteredRules != null)
                {
                    ProcessingRules.ProcessingRuleRow[] returnRules2
                        = ProcessingRulesHelper.MatchRules(filteredRules, sFile, isFile);
                    
                    if (returnRules2.Length > 0)
                    {
                        foreach (ProcessingRules.ProcessingRuleRow rowrules in returnRules2)
                        {
                            // we hit first rule to matched a path, 
                            // in case of "exclude" except don't monitor this path for this id
                            if (rowrules.Action == "Exclude")
                            {
                                DBG.VERBOSE(string.Format("RuleId: {0}\n\tExclude: File \"{1}\" on \"{2}\" rule",
                                                            rowrules.ProviderID, sFile, rowrules.Description));
                                break;
                            }

                            matchingRules.Add(rowrules);
                        }
                    } // if (returnRules2.Count > 0)
                } // if filteredRules != null
            }
            
            return (ProcessingRules.ProcessingRuleRow[])matchingRules.ToArray(typeof(ProcessingRules.ProcessingRuleRow));
        }

        /// <summary>
        /// Rewrites ProviderID in place on every rule whose ID matches, ignoring case; an empty
        /// originalProviderID reassigns every rule. Copies already held in the filtered-rule cache
        /// are separate datasets and keep the old IDs.
        /// </summary>
        public static void ReplaceProviderID(ProcessingRules rules,
           string originalProviderID, string newProviderID)
        {
            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                if (originalProviderID.Length == 0
                    || String.Compare(originalProviderID, rule.ProviderID, true) == 0)
                {
                    rule.ProviderID = newProviderID;
                }
            }
        }

        /// <summary>
        /// Replaces the virtual directories in the processing rules with resolved
        /// paths.
        /// </summary>
        /// <param name="rules">the rules to resolve</param>
        public static void ReplaceVirtualDirsWithRealOnes(ProcessingRules rules)
        {
            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                foreach (ProcessingRules.PathRow prow in rule.GetPathRows())
                {
                    // Null path rows are logged and skipped.
                    if (prow.IsPath_textNull())
                    {
                        DBG.ERROR("Encountered null path row for rule: " + rule.ID);
                        continue;
                    }
                    // Path_text is overwritten with the resolved value, so the dataset changes for
                    // good; an ArgumentException leaves the text as it was.
                    try
                    {
                        prow.Path_text = SpecialPaths.GetSpecialPath(prow.Path_text);
                    }
                    catch (ArgumentException e)
                    {
                        DBG.WARNING(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns PathSpecs for every path row of the enabled Include rules whose ProviderID
        /// equals the upper-cased GUID, the same form the AddRule methods store. Unlike
        /// GetPathsForRule, it neither expands "*" nor resolves special paths. Each spec comes from
        /// PathSpecFromPathRow and carries the rule's filters and exceptions.
        /// </summary>
        public static PathSpec[] GetPathsForInstance(ProcessingRules rules, Guid instanceID)
        {
            string id = instanceID.ToString().ToUpper();

            ArrayList pathspecs = new ArrayList();

            // A GUID string holds only hex digits and hyphens, so this quoted literal needs no
            // escaping.
            DataRow[] rowsdr = rules.ProcessingRule.Select("ProviderID = '" + id + "'");
            foreach (DataRow dr in rowsdr)
            {
                ProcessingRules.ProcessingRuleRow row = (ProcessingRules.ProcessingRuleRow)dr;

                if (row.Enabled && (row.Action == "Include"))
                {
                    foreach (ProcessingRules.PathRow prow in row.GetPathRows())
                    {
                        pathspecs.Add(PathSpecFromPathRow(prow, row));
                    }
                }
            }

            return (PathSpec[])pathspecs.ToArray(typeof(PathSpec));
        }
        
        /// <summary>
        /// Builds specs straight from the stored path text, with no drive expansion and no
        /// special-path resolution: "*" stays "*" and other paths gain a trailing backslash.
        /// </summary>
        public static PathSpec[] GetActualPathsForRule(ProcessingRules.ProcessingRuleRow row)
        {
            ArrayList pathSpecs = new ArrayList();

            ProcessingRules.PathRow[] paths = row.GetPathRows();

            foreach (ProcessingRules.PathRow path in paths)
            {
                pathSpecs.Add(PathSpecFromPathRow(path, row));
            }

            return (PathSpec[])pathSpecs.ToArray(typeof(PathSpec));
        }

        /// <summary>
        /// Expands a rule's path rows into concrete PathSpecs. "*" or "[Any]" becomes one spec per
        /// fixed drive other than A:\, with all four event flags on. Other text goes through
        /// SpecialPaths.GetSpecialPath and keeps the row's subfolders and event flags. The rule's
        /// filters and exceptions are not passed to these specs.
        /// </summary>
        public static PathSpec[] GetPathsForRule(ProcessingRules.ProcessingRuleRow row)
        {
            ArrayList pathSpecs = new ArrayList();

            ProcessingRules.PathRow[] paths = row.GetPathRows();

            foreach (ProcessingRules.PathRow path in paths)
            {
                string literalPath = path.Path_text;

                if (literalPath == "*" || literalPath == "[Any]")
                {
                    IEnumerable drives = MDriveInfo.GetAllDrives();
                    foreach (MDriveInfo drive in drives)
                    {
                        // Drive names are compared ignoring case, so "a:\" is skipped too.
                        if (String.Compare(drive.Name, @"A:\", true) != 0 && drive.DriveType == MDriveInfo.DeviceType.FixedDrive)
                        {
                            pathSpecs.Add(new PathSpec(drive.Name, path.subfolders, true, true, true, true));
                        }
                    }
                }
                else
                {
                    try
                    {
                        string sPath = SpecialPaths.GetSpecialPath(literalPath);
                        // A null resolution is dropped, and an ArgumentException is logged below,
                        // so the result can be shorter than the row count or empty.
                        if (sPath != null)
                        {
                            pathSpecs.Add(new PathSpec(sPath, path.subfolders, path.create, path.change, path.rename, path.delete));
                        }
                    }
                    catch (ArgumentException e)
                    {
                        DBG.ERROR("Special Path is null - " + e.ToString());
                    }
                }
            }

            return (PathSpec[])pathSpecs.ToArray(typeof(PathSpec));
        }

        /// <summary>
        /// Returns the raw text of the first path row; for a rule with no path rows, paths[0]
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string GetLiteralPathForRow(ProcessingRules.ProcessingRuleRow row)
        {
            ProcessingRules.PathRow[] paths = row.GetPathRows();
            return paths[0].Path_text;
        }

        // gets the default list of file extensions from an app name
        public static string[] GetDefaultFilters(string sRule)
        {
            // Finds sRule among the default rules by ID, ignoring case; only the first match is
            // used. If that rule names an application other than the empty GUID, that
            // application's file types are returned; otherwise the result is an empty array.
            string[] lastResort = new string[0];
            string appName = null;

            // read the default rules
            ProcessingRules defRules = GetDefaultRule(null);
            // The null provider name makes GetDefaultRule look for "config\.DefaultRules.xml"
            // first and fall back to "config\DefaultRules.xml" when that file is missing.
            foreach (ProcessingRules.ProcessingRuleRow defRow in defRules.ProcessingRule)
            {
                if (String.Compare(sRule, defRow.ID, true) == 0)
                {
                    appName = defRow.ApplicationID;
                    break;
                }
            }

            if (appName != null && appName != Guid.Empty.ToString())
            {
                lastResort = KnownApplicationsHelper.Instance.GetFileTypes(new Guid(appName));
            }
            return lastResort;
        }

        /// <summary>
        /// Returns whether the rule has filters or not.
        /// A rule has no filters if it has zero filters or a single filter of *.*
        /// </summary>
        /// <param name="rule">The rule in question</param>
        /// <returns>true if filters are defined, false otherwise</returns>
        public static bool HasFilters(ProcessingRules.ProcessingRuleRow rule)
        {
            bool hasFilters = false;
            // GetFilters substitutes the application's file types when ApplicationID is set, so an
            // application-bound rule counts as filtered whenever that list is non-empty and not a
            // lone wildcard.
            string[] filters = GetFilters(rule);
            if (filters.Length == 0)
            {
                hasFilters = false;
            }
            else if (filters.Length == 1)
            {
                if (filters[0] == "*.*" || filters[0] == "*")
                {
                    hasFilters = false;
                }
                else
                {
                    hasFilters = true;
                }
            }
            else
            {
                hasFilters = true;
            }

            return hasFilters;
        }

        /// <summary>
        /// Returns the rule's file-type patterns. A set ApplicationID other than the empty GUID
        /// wins, and the list then comes from KnownApplicationsHelper. Otherwise the Type rows
        /// under Filters/FileTypes are read, and a rule without any yields an empty array.
        /// </summary>
        public static string[] GetFilters(ProcessingRules.ProcessingRuleRow rule)
        {
            string[] fileTypes = new string[0];
            string appName = null;

            if (!rule.IsNull("ApplicationID"))
            {
                appName = rule.ApplicationID;
            }

            if (appName != null && appName != Guid.Empty.ToString())
            {
                return KnownApplicationsHelper.Instance.GetFileTypes(new Guid(appName));
            }

            // the reason for "FileTypes" storage and not directly in "Filters"
            // is that eventually we'll need app-like locators for specific type
            // of files
            DataRow[] rows = rule.GetChildRows("ProcessingRule_Filters");
            foreach (DataRow row1 in rows)
            {
                DataRow[] childrows = row1.GetChildRows("Filters_FileTypes");
                foreach (DataRow row in childrows)
                {
                    ProcessingRules.FileTypesRow types = (ProcessingRules.FileTypesRow)row;
                    ProcessingRules.TypeRow[] typeArray = types.GetTypeRows();
                    // fileTypes is replaced for each FileTypes row, so only the last one visited
                    // survives. Example: rows holding {"*.doc","*.txt"} then {"*.pdf"} give
                    // {"*.pdf"}.
                    fileTypes = new string[typeArray.Length];

                    int i = 0;
                    foreach (ProcessingRules.TypeRow dr in typeArray)
                    {
                        fileTypes[i++] = dr.Type_text;
                    }
                }
            }

            return fileTypes;
        }

        /// <summary>
        /// True as soon as an enabled Include rule has at least one Tag row under any Filters/Tags
        /// row; a disabled or Exclude rule always gives false.
        /// </summary>
        public static bool HasTags(ProcessingRules.ProcessingRuleRow rule)
        {
            if (rule.Enabled && (rule.Action == "Include"))
            {
                foreach (ProcessingRules.FiltersRow filterRow in rule.GetFiltersRows())
                {
                    //Tags filtering follow the same rules as extensions, only one set of
                    //tags per rule is supported for now.
                    foreach (ProcessingRules.TagsRow tags in filterRow.GetTagsRows())
                    {
                        foreach (ProcessingRules.TagRow tag in tags.GetTagRows())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every Tag_text across all Filters and Tags rows, in row order, for enabled
        /// Include rules only; any other rule gives an empty array.
        /// </summary>
        public static string[] GetTags(ProcessingRules.ProcessingRuleRow rule)
        {
            ArrayList tags = new ArrayList();

            if (rule.Enabled && (rule.Action == "Include"))
            {
                foreach (ProcessingRules.FiltersRow filterRow in rule.GetFiltersRows())
                {
                    foreach (ProcessingRules.TagsRow tagRow in filterRow.GetTagsRows())
                    {
                        foreach (ProcessingRules.TagRow row in tagRow.GetTagRows())
                        {
                            tags.Add(row.Tag_text);
                        }
                    }
                }
            }
            return (string[])tags.ToArray(typeof(string));
        }


        /// <summary>
        /// Uses the same gate as HasTags: true when any Ratings row of an enabled Include rule
        /// holds a Rating row.
        /// </summary>
        public static bool HasRating(ProcessingRules.ProcessingRuleRow rule)
        {
            if (rule.Enabled && (rule.Action == "Include"))
            {
                foreach (ProcessingRules.FiltersRow filterRow in rule.GetFiltersRows())
                {
                    foreach (ProcessingRules.RatingsRow ratingRow in filterRow.GetRatingsRows())
                    {
                        ProcessingRules.RatingRow[] ratingRows = ratingRow.GetRatingRows();
                        if (ratingRows.Length > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first Rating value of the last Ratings row that has one. It returns 0 when
        /// there is none, or when the rule is disabled or not Include. Example: Ratings rows with
        /// {3} and then {5} give 5.
        /// </summary>
        public static int GetRating(ProcessingRules.ProcessingRuleRow rule)
        {
            int rating = 0;
            if (rule.Enabled && (rule.Action == "Include"))
            {
                foreach (ProcessingRules.FiltersRow filterRow in rule.GetFiltersRows())
                {
                    foreach (ProcessingRules.RatingsRow ratingRow in filterRow.GetRatingsRows())
                    {
                        ProcessingRules.RatingRow[] ratingRows = ratingRow.GetRatingRows();
                        if (ratingRows.Length > 0)
                        {
                            rating = ratingRows[0].Rating_Value;
                        }
                    }
                }
            }

            return rating;
        }

        /// <summary>
        /// Deletes the rule's Type, FileTypes and Filters rows, children before parents. An
        /// application-bound rule (ApplicationID set and not the empty GUID) is returned untouched.
        /// Tags and Ratings rows are not deleted explicitly here.
        /// </summary>
        public static void RemoveFilters(ProcessingRules.ProcessingRuleRow rule)
        {
            string appName = null;

            if (!rule.IsNull("ApplicationID"))
            {
                appName = rule.ApplicationID;
            }

            if (appName != null && appName != Guid.Empty.ToString())
            {
                return;
            }

            DataRow[] fRows = rule.GetChildRows("ProcessingRule_Filters");
            foreach (DataRow filters in fRows)
            {
                DataRow[] ftRows = filters.GetChildRows("Filters_FileTypes");
                foreach (DataRow row in ftRows)
                {
                    ProcessingRules.FileTypesRow fileTypes = (ProcessingRules.FileTypesRow)row;
                    // The child arrays are fetched before any Delete call, so the loops never
                    // enumerate a collection that Delete is changing.
                    ProcessingRules.TypeRow[] typeArray = fileTypes.GetTypeRows();

                    foreach (ProcessingRules.TypeRow type in typeArray)
                    {
                        type.Delete();
                    }
                    fileTypes.Delete();
                }
                filters.Delete();
            }
        }

        /// <summary>
        /// Returns a copy of rules holding only the rules whose ID matches one of ruleIds, ignoring
        /// case; the input is not modified. An empty ruleIds removes every rule from the copy.
        /// </summary>
        public static ProcessingRules FilterByRuleIds(ProcessingRules rules, string[] ruleIds)
        {
            ProcessingRules filteredRules = CopyHack(rules);

            ArrayList rulesToRemove = new ArrayList();

            foreach (ProcessingRules.ProcessingRuleRow baseRule in filteredRules.ProcessingRule)
            {
                bool shouldRemove = true;
                foreach (string id in ruleIds)
                {
                    if (String.Compare(id, baseRule.ID, true) == 0)
                    {
                        shouldRemove = false;
                        break;
                    }
                }

                if (shouldRemove)
                {
                    rulesToRemove.Add(baseRule);
                }
            }

            // Rows are removed after the scan because removing them while enumerating the table
            // would break the enumeration.
            foreach (ProcessingRules.ProcessingRuleRow row in rulesToRemove)
            {
                filteredRules.ProcessingRule.RemoveProcessingRuleRow(row);
            }

            return filteredRules;
        }

        /// <summary>
        /// Returns the rules for one provider (ProviderID matched ignoring case), building the
        /// filtered copy once per providerID key and caching it. Later calls with the same key
        /// return the cached data even if a different or changed rules argument is passed. With
        /// makeCopy false, callers share one instance and see each other's edits; makeCopy true
        /// returns a fresh XML copy.
        /// </summary>
        public static ProcessingRules FilterByProviderID(ProcessingRules rules,
            string providerID, bool makeCopy)
        {
            if (!mFilteredProviderRules.Contains(providerID))
            {
                ProcessingRules filteredRules = CopyHack(rules);

                ArrayList rulesToRemove = new ArrayList();

                foreach (ProcessingRules.ProcessingRuleRow baseRule in filteredRules.ProcessingRule)
                {
                    if (String.Compare(providerID, baseRule.ProviderID, true) != 0)
                    {
                        rulesToRemove.Add(baseRule);
                    }
                }

                foreach (ProcessingRules.ProcessingRuleRow row in rulesToRemove)
                {
                    filteredRules.ProcessingRule.RemoveProcessingRuleRow(row);
                }

                mFilteredProviderRules[providerID] = filteredRules;
            }

            ProcessingRules cachedRules = (ProcessingRules)mFilteredProviderRules[providerID];

            if (makeCopy)
            {
                return CopyHack(cachedRules);
            }
            else
            {
                return cachedRules;
            }
        }

        /// <summary>
        /// Builds a Rules element carrying photoresize and videoresize attributes, with one Folder
        /// per enabled Include rule that resolves to at least one path. Rules with no resolvable
        /// path are left out, and the result is an empty string when no Folder is added.
        /// </summary>
        public static string GenerateRulesToPublish(ProcessingRules rules, string photoResize,string videoResize)
        {
            string sToPublish = string.Empty;
            string desc = string.Empty;

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Rules");
            root.SetAttribute("photoresize", photoResize);
            root.SetAttribute("videoresize", videoResize);
            
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (row.Enabled && row.Action == "Include")
                {
                    XmlElement folder = doc.CreateElement("Folder");
                    
                    // Trailing backslashes are trimmed from both the description and the path,
                    // e.g. "C:\Photos\" becomes "C:\Photos".
                    desc = row.Description.TrimEnd(new char[] { '\\' });
                    folder.SetAttribute("desc", desc);
                    folder.SetAttribute("enabled", row.Enabled.ToString());
                    folder.SetAttribute("hidden", row.Hidden.ToString());
                    folder.SetAttribute("ruletype", row.RuleType);

                    PathSpec[] paths = GetPathsForRule(row);
                    if (paths.Length > 0)
                    {
                        // Only the first resolved path is published; for a "*" rule that is the
                        // first fixed drive found.
                        string path = paths[0].Path.TrimEnd(new char[] { '\\' });
                        folder.SetAttribute("path", path);
                        folder.SetAttribute("subfolders",
                            paths[0].SubFolders.ToString());
                        folder.SetAttribute("autopublish",
                            paths[0].AutoPublish.ToString());

                        // A failure while reading filters is logged, and the Folder is still
                        // appended with the attributes set before the failure.
                        try
                        {
                            if (row.GetFiltersRows().Length > 0)
                            {
                                foreach (ProcessingRules.FiltersRow row1 in row.GetFiltersRows())
                                {
                                    if (row1.GetFileTypesRows().Length > 0)
                                    {
                                        string filterTypes = string.Empty;
                                        foreach (ProcessingRules.FileTypesRow row2 in row1.GetFileTypesRows())
                                        {
                                            foreach (ProcessingRules.TypeRow row3 in row2.GetTypeRows())
                                            {
                                                filterTypes += row3.Type_text + ",";
                                            } 
                                        }
                                        // Types from all FileTypes rows of this Filters row are
                                        // joined with commas and the trailing comma trimmed, e.g.
                                        // "*.jpg,*.png". A later Filters row overwrites the
                                        // attribute.
                                        filterTypes = filterTypes.TrimEnd(new char[] {','});
                                        if (!string.IsNullOrEmpty(filterTypes))
                                        {
                                            folder.SetAttribute("types", filterTypes);
                                        }
                                    }
                                    if (row1.GetTagsRows().Length > 0)
                                    {
                                        string filterTags = string.Empty;
                                        foreach (ProcessingRules.TagsRow row2 in row1.GetTagsRows())
                                        {
                                            ProcessingRules.TagRow[] tags = row2.GetTagRows();
                                            if (tags.Length > 0)
                                            {
                                                // Only the first tag of each Tags row is appended,
                                                // with no separator between rows.
                                                filterTags += tags[0].Tag_text;
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(filterTags))
                                        {
                                            folder.SetAttribute("tags", filterTags);
                                        }
                                    }
                                    if (row1.GetRatingsRows().Length > 0)
                                    {
                                        string filterRatings = string.Empty;
                                        foreach (ProcessingRules.RatingsRow row2 in row1.GetRatingsRows())
                                        {
                                            ProcessingRules.RatingRow[] ratings = row2.GetRatingRows();
                                            if (ratings.Length > 0)
                                            {
                                                // The last Ratings row that has a rating decides the
                                                // value.
                                                filterRatings = ratings[0].Rating_Value.ToString();
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(filterRatings))
                                        {
                                            folder.SetAttribute("ratings", filterRatings);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            DBG.ERROR(e.ToString());
                        }
                        
                        root.AppendChild(folder);
                    }
                }
            }

            if (root.HasChildNodes)
            {
                sToPublish = root.OuterXml;
            }

            return sToPublish;
        }

        /// <summary>
        /// Drops every cached provider copy, so the next FilterByProviderID call rebuilds its entry
        /// from the rules it is given.
        /// </summary>
        public static void ClearFilteredRuleCache()
        {
            mFilteredProviderRules.Clear();
        }

        /// <summary>
        /// Returns a new dataset holding rules1's rows plus rules2's rows read back from
        /// schema-less XML; neither input is changed. Constraints stay enforced on the result while
        /// rules2 is read.
        /// </summary>
        public static ProcessingRules MergeRules(ProcessingRules rules1, ProcessingRules rules2)
        {
            ProcessingRules rules = CopyHack(rules1);

            using (MemoryStream stream = new MemoryStream())
            {
                rules2.WriteXml(stream, XmlWriteMode.IgnoreSchema);
                stream.Seek(0, SeekOrigin.Begin);
                rules.ReadXml(stream);
                stream.Close();
            }

            return rules;
        }

        /// <summary>
        /// Appends newRules' rows into baseRules in place through an XML round trip.
        /// EnforceConstraints is switched off before reading and is still false when the method
        /// returns, so later edits to baseRules go unchecked until a caller turns it back on.
        /// </summary>
        public static void AddRules(ProcessingRules baseRules, ProcessingRules newRules)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                newRules.WriteXml(stream, XmlWriteMode.IgnoreSchema);
                stream.Seek(0, SeekOrigin.Begin);
                baseRules.EnforceConstraints = false;
                baseRules.ReadXml(stream);
                stream.Close();
            }
        }

        // note: this assumes the primary node follows the schema appropriately
        public static ProcessingRules CopyHack(ProcessingRules rules)
        {
            // Deep copy: the rows are written as XML without schema and read into a new
            // ProcessingRules, which supplies the schema itself. The copy shares no row objects
            // with the source.
            ProcessingRules newRules = new ProcessingRules();

            using (MemoryStream stream = new MemoryStream())
            {
                rules.WriteXml(stream, XmlWriteMode.IgnoreSchema);
                stream.Seek(0, SeekOrigin.Begin);
                newRules.ReadXml(stream);
                stream.Close();
            }

            return newRules;
        }

        /// <summary>
        /// Adds the default config's Exclude rules, one copy per distinct ProviderID, but only when
        /// rules contains no Exclude rule yet. Returns true when that branch runs, even if the
        /// default file has no Exclude rules. Returns false when Exclude rules already exist or
        /// anything throws, and the error is logged.
        /// </summary>
        public static bool UpgradeRules(ProcessingRules rules, string pathToDefaultConfig)
        {
            try
            {
                // XmlDataDocument stays synchronized with the dataset, so elements appended to it
                // below become rows in rules.
                XmlDataDocument baseRulesXml = new XmlDataDocument(rules);
                XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(
                    baseRulesXml.NameTable);
                xmlnsManager.AddNamespace("p",
                    "http://tempuri.org/ProcessingRules.xsd");
                XmlNodeList excludes = baseRulesXml.DocumentElement.SelectNodes(
                "descendant::p:ProcessingRule[p:Action='Exclude']", xmlnsManager);

                XmlDocument doc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities referenced by
                // the default file.
                doc.XmlResolver = null;

                if (excludes.Count == 0)
                {
                    doc.Load(pathToDefaultConfig);

                    XmlNodeList ruleBlobs = doc.DocumentElement.SelectNodes(
                        "descendant::p:ProcessingRule[p:Action='Exclude']", xmlnsManager);

                    // Keyed by ProviderID text, so each provider gets one copy of each default
                    // Exclude rule however many rules it owns.
                    Hashtable providers = new Hashtable();

                    XmlNodeList providerRules = baseRulesXml.DocumentElement.GetElementsByTagName("ProcessingRule");
                    foreach (XmlElement elem in providerRules)
                    {
                        providers[elem["ProviderID"].InnerText] = elem;
                    }

                    try
                    {
                        // Constraints are off while the clones are appended and turned back on in
                        // finally. Re-enabling throws if the new rows break a constraint, and that
                        // exception reaches the outer handler.
                        rules.EnforceConstraints = false;
                        foreach (XmlElement ruleBlob in ruleBlobs)
                        {
                            XmlElement newRuleBlob = (XmlElement)baseRulesXml.ImportNode(ruleBlob, true);
                            foreach (string provider in providers.Keys)
                            {
                                // Each provider gets its own deep clone of the imported rule, with
                                // ProviderID overwritten.
                                XmlElement clonedBlob = (XmlElement)newRuleBlob.CloneNode(true);
                                clonedBlob["ProviderID"].InnerText = provider;
                                baseRulesXml.DocumentElement.AppendChild(clonedBlob);
                            }
                        }
                    }
                    finally
                    {
                        rules.EnforceConstraints = true;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("Failed to upgrade rules: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates a path spec from a PathRow.
        /// </summary>
        /// <param name="prow">the path row</param>
        /// <returns>a PathSpec relative to prow</returns>
        private static PathSpec PathSpecFromPathRow(ProcessingRules.PathRow prow,
            ProcessingRules.ProcessingRuleRow rule)
        {
            // A null path yields an empty, non-recursive spec, so callers always receive an
            // object.
            if (prow.IsPath_textNull())
            {
                DBG.ERROR("Encountered null path in rule: " + rule.ID);
                return new PathSpec(string.Empty, false, true, true, true, true, string.Empty);
            }

            ArrayList exceptions = new ArrayList();
            // Exception rows belong to the rule, so every path row of the rule gets the same
            // exception list.
            foreach (ProcessingRules.ExceptionRow exceptionRow in rule.GetExceptionRows())
            {
                exceptions.Add(exceptionRow.Exception_Column);
            }

            string path;
            // Paths get a trailing backslash so that prefix tests do not confuse siblings:
            // "C:\Data" becomes "C:\Data\", and "*" is kept as it is.
            if (prow.Path_text == "*")
                path = "*";
            else if (prow.Path_text.EndsWith("\\"))
                path = prow.Path_text;
            else
                path = prow.Path_text + "\\";
            // Event flags are always on here; the filters come from GetFilters, so an
            // application's file types are included.
            return new PathSpec(path, prow.subfolders, true, true, true, true, string.Empty,
                GetFilters(rule), (string[])exceptions.ToArray(typeof(string)));
        }

        /// <summary>
        /// Folder overload with isFile false.
        /// </summary>
        private static bool RuleMatchesPath(ProcessingRules.ProcessingRuleRow rule, string path)
        {
            return RuleMatchesPath(rule, path, false);
        }

        /// <summary>
        /// True when PathSpec.MatchesPath accepts path for any of the rule's normalized path rows;
        /// a rule without path rows never matches.
        /// </summary>
        private static bool RuleMatchesPath(ProcessingRules.ProcessingRuleRow rule,
            string path, bool isFile)
        {
            foreach (ProcessingRules.PathRow prow in rule.GetPathRows())
            {
                PathSpec spec = PathSpecFromPathRow(prow, rule);
                if (spec.MatchesPath(path))
                {
                    return true;
                }
            }

            return false; // No matches
        }

        /// <summary>
        /// Compares path exactly and case-sensitively with every path row of enabled Include rules;
        /// only the stored text may carry one extra trailing backslash. Example: stored "C:\Docs\"
        /// matches "C:\Docs" and "C:\Docs\", stored "C:\Docs" does not match "C:\Docs\", and
        /// "c:\docs" matches neither.
        /// </summary>
        public static bool PathInRule(ProcessingRules rules, string path)
        {
            foreach (ProcessingRules.PathRow prow in rules.Path)
            {
                if (prow.ProcessingRuleRow.Enabled && prow.ProcessingRuleRow.Action == "Include")
                {
                    if (path.Equals(prow.Path_text) || prow.Path_text.Equals(path + "\\"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same test limited to one rule's path rows; that rule's Enabled flag and Action still
        /// gate the result.
        /// </summary>
        public static bool PathInRule(ProcessingRules.ProcessingRuleRow row, string path)
        {
            ProcessingRules.PathRow[] paths = row.GetPathRows();

            foreach (ProcessingRules.PathRow prow in paths)
            {
                if (prow.ProcessingRuleRow.Enabled && prow.ProcessingRuleRow.Action == "Include")
                {
                    if (path.Equals(prow.Path_text) || prow.Path_text.Equals(path + "\\"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like PathInRule, but skips rules that have tags or effective filters, so only plain
        /// whole-folder Include rules count.
        /// </summary>
        public static bool PathInRuleIgnoreTagExt(ProcessingRules rules, string path)
        {
            bool IsPathInRule = false;
            foreach (ProcessingRules.PathRow prow in rules.Path)
            {
                if (prow.ProcessingRuleRow.Enabled && prow.ProcessingRuleRow.Action == "Include" && !ProcessingRulesHelper.HasTags(prow.ProcessingRuleRow) && !ProcessingRulesHelper.HasFilters(prow.ProcessingRuleRow))
                {
                    if (path.Equals(prow.Path_text) || prow.Path_text.Equals(path + "\\"))
                    {
                        IsPathInRule = true; 
                        break;
                    }
                }
            }

            return IsPathInRule;
        }

        /// <summary>
        /// Like PathInRule, but skips rules that have tags or a rating; file-type filters do not
        /// disqualify a rule here.
        /// </summary>
        public static bool PathInRuleIgnoreTagRating(ProcessingRules rules, string path)
        {
            bool IsPathInRule = false;
            foreach (ProcessingRules.PathRow prow in rules.Path)
            {
                if (prow.ProcessingRuleRow.Enabled && prow.ProcessingRuleRow.Action == "Include" && !ProcessingRulesHelper.HasTags(prow.ProcessingRuleRow) && !ProcessingRulesHelper.HasRating(prow.ProcessingRuleRow))
                {
                    if (path.Equals(prow.Path_text) || prow.Path_text.Equals(path + "\\"))
                    {
                        IsPathInRule = true;
                        break;
                    }
                }
            }

            return IsPathInRule;
        }


        /// <summary>
        /// Same test as RuleMatchesPath: true when any of the rule's path rows, normalized through
        /// PathSpecFromPathRow, matches folderPath.
        /// </summary>
        private static bool PathMatchesRulePaths(ProcessingRules.ProcessingRuleRow rule,
            string folderPath)
        {
            foreach (ProcessingRules.PathRow prow in rule.GetPathRows())
            {
                PathSpec cmp = PathSpecFromPathRow(prow, rule);
                if (cmp.MatchesPath(folderPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a wildcard expression into an anchored, case-insensitive regex and tests file;
        /// a null or empty file gives false. Dots are escaped first, then "*" becomes ".*" and "?"
        /// becomes ".?", so "?" matches zero or one character. Example: "*.txt" becomes "^.*\.txt$"
        /// and matches "Notes.TXT".
        /// </summary>
        private static bool FileMatchesExpression(string file, string expression)
        {
            if (file == null || file.Length == 0) return false;

            string regexp = string.Format("^{0}$", expression.Replace(".", "\\."));
            regexp = regexp.Replace("*", ".*");
            regexp = regexp.Replace("?", ".?");

            Regex regex = new Regex(regexp, RegexOptions.IgnoreCase);

            return regex.IsMatch(file);
        }
        
        /// <summary>
        /// Compares the lower-cased segments from FileUtilities.SplitPath one by one. An empty
        /// outer segment ends the walk with true, an inner path with fewer segments gives false,
        /// and any differing segment gives false. Example: outer ["c:","data"] contains inner
        /// ["c:","data","x"] but not inner ["c:"].
        /// </summary>
        public static bool PathContainsPath(string outerPath, string innerPath)
        {
            string[] opath = FileUtilities.SplitPath(outerPath.ToLower());
            string[] ipath = FileUtilities.SplitPath(innerPath.ToLower());

            for (int i = 0; i < opath.Length; i++)
            {
                if (opath[i] == "") return true;
                if (i >= ipath.Length) return false;
                if (String.Compare(opath[i], ipath[i], true) != 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Adds one Exclude rule per fixed drive to providerRules, each disabled, not hidden and
        /// recursive, tied to the empty provider GUID. Each rule's name is the FilesInDrive.Text
        /// resource formatted with the drive letter.
        /// </summary>
        public static void AddDrivesToRule(ProcessingRules providerRules, string providerID, bool bInclude, string ruleType)
        {
            ResourceManager rm =
                new ResourceManager("DrariFen.EvriMex.FormStrings",
                    System.Reflection.Assembly.GetExecutingAssembly());

            // add default rules for drives
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationManager.AppSettings["CurrentUICulture"]);

            // The UI culture set just above changes the calling thread for every later resource
            // lookup, not only this method. It sits outside the try, so a missing or unknown
            // CurrentUICulture setting propagates to the caller.
            try
            {
                string ruleName;

                // The resolved value is discarded; only an ArgumentException from this call
                // matters, and it jumps to the catch before any drive is added.
                DrariFen.Utility.SpecialPaths.GetSpecialPath("[SystemDrive]");
                foreach (DrariFen.Utility.MDriveInfo drive in DrariFen.Utility.MDriveInfo.GetAllDrives())
                {
                    if (drive.DriveType == DrariFen.Utility.MDriveInfo.DeviceType.FixedDrive)
                    {
                        // Drive names look like "C:\", so the first two characters give "C:".
                        string driveLetter = drive.Name.Substring(0, 2);
                        bool hideRule = false;
                        ruleName = String.Format(rm.GetString("FilesInDrive.Text"), driveLetter);
                        AddRuleWithFilters(providerRules, Guid.NewGuid(), hideRule, false, ruleType, ruleName, "Exclude", Guid.Empty, new PathSpec(drive.Name, true, true, true, true, true));
                    }
                }
            }
            catch (ArgumentException e)
            {
                DBG.ERROR("ProcessingRulesHelper::AddDrivesToRule: Special Path is null - " + e.ToString());
            }
        }

        /// <summary>
        /// Single-path overload of the array version below.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow AddRuleWithFilters(
            ProcessingRules rules, Guid ruleId,
            bool isEnabled, bool isHidden, string ruleType,
            string description, string action, Guid providerId,
            PathSpec path)
        {
            PathSpec[] pathSpecs = new PathSpec[] { path };
            return AddRuleWithFilters(rules, ruleId, isEnabled,
                isHidden, ruleType, description, action, providerId, pathSpecs);
        }

        /// <summary>
        /// Adds one rule row with its path, filter, tag, rating and exception rows, and returns it.
        /// IDs are stored upper-cased and ApplicationID is null, so the rule is filtered by
        /// explicit Type rows. Every path row gets all four event flags on, whatever the PathSpec
        /// says. Filters, tags and rating come from paths[0] only, while exceptions come from every
        /// path; an empty array fails at paths[0] after the rule row is already added.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow AddRuleWithFilters(
            ProcessingRules rules, Guid ruleId,
            bool isEnabled, bool isHidden, string ruleType,
            string description, string action, Guid providerId,
            PathSpec[] paths)
        {
            foreach (PathSpec path in paths)
            {
                // Debug.Assert checks only in debug builds; in a release build, specs with no
                // filters are accepted and add no Type rows.
                Debug.Assert(path.Filters.Length != 0);
            }

            ProcessingRules.ProcessingRuleRow rule
                = rules.ProcessingRule.AddProcessingRuleRow(
                    ruleId.ToString().ToUpper(),
                    isEnabled, isHidden, ruleType, description, action,
                    providerId.ToString().ToUpper(), null);

            foreach (PathSpec path in paths)
            {
                rules.Path.AddPathRow(path.SubFolders, path.Path,
                    true, true, true, true, rule);
            }

            ProcessingRules.FiltersRow filters
                = rules.Filters.AddFiltersRow(rule);

            ProcessingRules.FileTypesRow fileTypes
                = rules.FileTypes.AddFileTypesRow(filters);

            foreach (string filter in paths[0].Filters)
            {
                rules.Type.AddTypeRow(true, false, filter, fileTypes);
            }
            if (paths[0].Tags.Length > 0)
            {
                ProcessingRules.TagsRow tags = rules.Tags.AddTagsRow(filters);
                foreach (string tag in paths[0].Tags)
                {
                    rules.Tag.AddTagRow(tags, tag);
                }
            }

            // A rating of 0 means none, so no Ratings row is created.
            if (paths[0].Rating != 0)
            {
                ProcessingRules.RatingsRow ratings = rules.Ratings.AddRatingsRow(filters);
                rules.Rating.AddRatingRow(ratings, paths[0].Rating);
            }

            foreach (PathSpec path in paths)
            {
                foreach (string exctuiion in path.Exceptions)
                {
                    rules.Exception.AddExceptionRow(exctuiion, rule);
                }
            }

            return rule;
        }

        /// <summary>
        /// Single-path overload of the array version below.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow AddRuleWithApplicationID(
            ProcessingRules rules, Guid ruleId,
            bool isEnabled, bool isHidden, string ruleType,
            string description, string action, Guid providerId,
            PathSpec path, Guid applicationId)
        {
            PathSpec[] pathSpecs = new PathSpec[] { path };
            return AddRuleWithApplicationID(rules, ruleId, isEnabled,
                isHidden, ruleType, description, action, providerId, pathSpecs, applicationId);
        }

        /// <summary>
        /// Adds a rule whose file types come from applicationId instead of Type rows, so no Filters
        /// rows are created and specs are expected to carry no filters. IDs are upper-cased, and
        /// each path's exceptions are attached to the rule.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow AddRuleWithApplicationID(
            ProcessingRules rules, Guid ruleId,
            bool isEnabled, bool isHidden, string ruleType,
            string description, string action, Guid providerId,
            PathSpec[] paths, Guid applicationId)
        {
            foreach (PathSpec path in paths)
            {
                Debug.Assert(path.Filters.Length == 0);
            }

            ProcessingRules.ProcessingRuleRow rule
                = rules.ProcessingRule.AddProcessingRuleRow(
                    ruleId.ToString().ToUpper(),
                    isEnabled, isHidden, ruleType, description, action,
                    providerId.ToString().ToUpper(),
                    applicationId.ToString().ToUpper());

            foreach (PathSpec path in paths)
            {
                rules.Path.AddPathRow(path.SubFolders, path.Path,
                    true, true, true, true, rule);
                foreach (string exctuiion in path.Exceptions)
                {
                    rules.Exception.AddExceptionRow(exctuiion, rule);
                }
            }
            return rule;
        }

        /// <summary>
        /// Case-insensitive search by rule ID across all rules, enabled or not.
        /// </summary>
        public static bool IsRuleItemExist(ProcessingRules Rules, string ProcessingRuleID)
        {
            bool bIsExist = false;
            foreach (ProcessingRules.ProcessingRuleRow ruleRow in Rules.ProcessingRule)
            {
                if (string.Compare(ruleRow.ID, ProcessingRuleID, true) == 0)
                {
                    bIsExist = true;
                    break;
                }
            }
            return bIsExist;
        }

        /// <summary>
        /// Both the rule ID and the provider ID must match, each ignoring case, so the upper-case
        /// IDs written by the AddRule methods still match a lower-case string form.
        /// </summary>
        public static ProcessingRules.ProcessingRuleRow GetRuleByRuleId(ProcessingRules Rules, RuleMatch match)
        {
            foreach (ProcessingRules.ProcessingRuleRow ruleRow in Rules.ProcessingRule)
            {
                if (string.Compare(ruleRow.ID, match.RuleId.ToString(), true) == 0)
                {
                    if (string.Compare(ruleRow.ProviderID, match.JobId.ToString(), true) == 0)
                    {
                        return ruleRow;
                    }
                }
            }
            return null;
        }

        // gets the default rule from the pre-packaged xml
        public static ProcessingRules GetDefaultRule(string providerName)
        {
            // Reads "config\<providerName>.DefaultRules.xml" through ConfigManager, falling back
            // to "config\DefaultRules.xml" when that file does not exist. A missing or malformed
            // fallback file makes ReadXml throw to the caller.
            ProcessingRules rules = new ProcessingRules();
            StringBuilder ruleName = new StringBuilder();

            ruleName.AppendFormat("config\\{0}.DefaultRules.xml", providerName);
            string pathToConfig = DrariFen.Utility.ConfigManager.Instance.PathToConfig(ruleName.ToString());

            // if file does not exist then use the dafault ruleset
            if (!File.Exists(pathToConfig))
            {
                pathToConfig = DrariFen.Utility.ConfigManager.Instance.PathToConfig("config\\DefaultRules.xml");
            }
            rules.ReadXml(pathToConfig);
            return rules;
        }

        /// <summary>
        /// Updates the paths for a processing rule.
        /// </summary>
        /// <param name="rules">the host set of all rules</param>
        /// <param name="rule">the rule to update</param>
        /// <param name="paths">the list of paths to update the rule with</param>
        public static void UpdateRulePaths(ProcessingRules rules,
            ProcessingRules.ProcessingRuleRow rule, PathSpec[] paths)
        {
            // Replaces all path rows of rule with paths, each new row with all four event flags
            // on. The old rows stay in the table as Deleted until AcceptChanges.
            ProcessingRules.PathRow[] pathRows = rule.GetPathRows();
            foreach (ProcessingRules.PathRow pathRow in pathRows)
            {
                pathRow.Delete();
            }

            foreach (PathSpec path in paths)
            {
                rules.Path.AddPathRow(path.SubFolders, path.Path,
                    true, true, true, true, rule);
            }
        }

        /// <summary>
        /// True when path is an existing file or directory with Hidden, System or Temporary set; a
        /// path that does not exist gives false.
        /// </summary>
        private static bool PathIsSysHiddenTemp(string path)
        {
            FileInfo fNfo = new FileInfo(path);
            if (fNfo.Exists)
            {
                if ((fNfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
                {
                    return true;
                }
            }
            else
            {
                DirectoryInfo dNfo = new DirectoryInfo(path);
                if (dNfo.Exists)
                {
                    // A drive root is never reported, whatever attributes the volume root carries.
                    if (String.Compare(dNfo.FullName, dNfo.Root.FullName, true) == 0)
                    {
                        return false;
                    }

                    if ((dNfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks from path up toward basePath and returns true as soon as an existing file or
        /// directory on the way has Hidden, System or Temporary set. The walk stops with false at
        /// basePath (compared ignoring case and trailing backslashes), at a drive root, or when no
        /// parent remains. Example: path "C:\Data\.cache\x.txt" with base "C:\Data" checks the
        /// file, then "C:\Data\.cache"; if that folder is hidden, the result is true.
        /// </summary>
        public static bool AnyPartOfPathIsSysHiddenTemp(string path, string basePath)
        {
            // when the path matches the basepath, there will be nothing system-hidden-temp
            // about this path so return false
            try
            {
                string normpath = path.TrimEnd(new char[] { '\\' });
                string normbasePath = basePath;
                // A base of "*" means the whole drive, so the root of path, e.g. "C:\", becomes
                // the stopping point.
                if (basePath == "*")
                {
                    normbasePath = Path.GetPathRoot(path);
                }
                normbasePath = normbasePath.TrimEnd(new char[] { '\\' });

                if (String.Compare(normpath, normbasePath, true) == 0)
                {
                    return false;
                }

                FileInfo fNfo = new FileInfo(path);
                if (fNfo.Exists)
                {
                    if ((fNfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
                    {
                        return true;
                    }

                    // if the directory of the file is system-hidden-temp (e.g.
                    // having the files in a hidden folder) then all files are not being
                    // watched even though the rule is active. fix by checking also the directory
                    // of the file for system-hidden-temp attrib
                    return AnyPartOfPathIsSysHiddenTemp(fNfo.Directory.FullName, normbasePath);
                }
                else
                {
                    DirectoryInfo dNfo = new DirectoryInfo(path);
                    if (dNfo.Exists)
                    {
                        // allow for the use of a pointer directory for the path being checked
                        // don't exclude the path's directory if it is a pointer rule for files
                        // e.g. c:\myfiles\system\somedata, the path in the rule is c:\myfiles\system
                        // the rule for this path is an "include", from these conditions, other paths
                        // won't be added to the filewatch list because "system" is a system, hidden folder
                        if (String.Compare(dNfo.FullName, dNfo.Root.FullName, true) == 0)
                        {
                            return false;
                        }

                        if ((dNfo.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) != 0)
                        {
                            return true;
                        }

                        // can't tell if this is a directory or a file, use normpath's last char to
                        // split the path
                        DirectoryInfo parent = dNfo.Parent;
                        if (parent == null)
                        {
                            return false;
                        }

                        return AnyPartOfPathIsSysHiddenTemp(parent.FullName, normbasePath);
                    }
                    else
                    {
                        // use string manipulation to remove parts of the path from the first "\"
                        // occurrence before passing on to the same func again
                        int idx = path.LastIndexOf("\\");
                        // For a path that does not exist, the last segment is cut off as text
                        // ("C:\Gone\a.txt" becomes "C:\Gone"), and the walk goes on until an
                        // existing ancestor or basePath is reached; a path with no backslash gives
                        // false.
                        if (idx != -1)
                        {
                             return AnyPartOfPathIsSysHiddenTemp(path.Substring(0, idx), normbasePath);
                        }
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the walk as not hidden and is logged only at info level.
                DBG.INFO(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Adds a Filters row, one FileTypes row and one Type row per extension to row; null or
        /// empty extensions become the single wildcard "*.*". Existing filter rows are not removed,
        /// so calling it twice leaves two Filters rows.
        /// </summary>
        public static void AddFiltersToRule(ProcessingRules rules,
            ProcessingRules.ProcessingRuleRow row, string[] extensions)
        {
            ProcessingRules.FiltersRow filters = rules.Filters.AddFiltersRow(row);
            ProcessingRules.FileTypesRow fileTypes = rules.FileTypes.AddFileTypesRow(filters);
            if (extensions == null || extensions.Length == 0)
            {
                rules.Type.AddTypeRow(true, false, "*.*", fileTypes);
            }
            else
            {
                foreach (string filter in extensions)
                {
                    rules.Type.AddTypeRow(true, false, filter, fileTypes);
                }
            }
        }

        // static functions
        public static void DeleteRules(Hashtable ruleConfig)
        {
            // Reads the "rules" entry and the optional "provider_instance_id" entry. Without rules
            // it logs and returns; without an instance ID it uses Guid.Empty's string form.
            ProcessingRules rules = ruleConfig.ContainsKey("rules") ?
                (ProcessingRules)ruleConfig["rules"] : null;

            if (rules == null)
            {
                DBG.INFO("No processing rules in hashtable");
                return;
            }

            string instanceID = ruleConfig.ContainsKey("provider_instance_id")
                ? (string)ruleConfig["provider_instance_id"] : Guid.Empty.ToString();

            DeleteRules(rules, instanceID);
            return;
        }

        /// <summary>
        /// Deletes every rule whose ProviderID equals instanceID, using DataTable.Select with a
        /// quote-escaped value. It then calls AcceptChanges on the whole dataset, which commits
        /// these deletions and every other pending change in all tables.
        /// </summary>
        public static void DeleteRules(ProcessingRules rules, string instanceID)
        {
            // delete all rules using this instance ID
            DataRow[] rows = rules.ProcessingRule.Select(
                            "ProviderID = '" + EscapeFilterValue(instanceID) + "'");

            foreach (DataRow row in rows)
            {
                ProcessingRules.ProcessingRuleRow prow = (ProcessingRules.ProcessingRuleRow)row;
                prow.Delete();
            }

            rules.AcceptChanges();
        }

        // escapes a value for use inside a quoted filter expression literal
        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so the value stays one literal inside '...': "a'b" becomes
            // "a''b"; null passes through.
            return value == null ? null : value.Replace("'", "''");
        }


        // Update provider's filter file types to exclude
        // Since eventually we'll need app-like locators for specific types
        public static bool UpdateFilterToProviderRule(ProcessingRules rules, bool bDefaultRule)
        {
            // Converts rules that carry an ApplicationID into explicit Type rows and clears
            // ApplicationID. Default rules keep the types GetFilters returns; user rules prefer
            // UserRuleDefine's stored extensions and fall back to GetFilters when it has none. The
            // result reflects only the last rule that had an ApplicationID: true if it converted,
            // false if it threw, and false when no rule had one.
            bool bUpgraded = false;
            foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
            {
                if (!rule.IsApplicationIDNull())
                {
                    try
                    {
                        string[] extensions = new string[0];

                        // default pre-installed rules
                        if (bDefaultRule)
                        {
                            // read one extensions only
                            extensions = GetFilters(rule);
                        }
                        else
                        {
                            // read the extensions from user rules
                            extensions = UserRuleDefine.Instance.GetFileTypeExtensions(rule.ID, true);
                            if (extensions.Length == 0)
                            {
                                extensions = GetFilters(rule);
                            }
                        }
                        // The extensions are read before ApplicationID is cleared, because
                        // GetFilters returns the application's types only while that ID is set.
                        RemoveFilters(rule);
                        AddFiltersToRule(rules, rule, extensions);

                        rule.ApplicationID = null;
                        bUpgraded = true;
                    }
                    catch (Exception)
                    {
                        bUpgraded = false;
                    }
                }
            }

            return bUpgraded;
        }

        // get selected document types count
        public static int GetSelectedDocTypeCount(ProcessingRules rules, string instanceID)
        {
            // Counts enabled Include rules of the given provider; rules are counted, not file
            // types, so a rule with five types adds one.
            int iTypeCount = 0;
            // C# doc: strings are case-insensitive by default
            DataRow[] rows = rules.ProcessingRule.Select(
                                        String.Format("ProviderID = '{0}' AND Action = 'Include'", EscapeFilterValue(instanceID)));

            foreach (DataRow row in rows)
            {
                ProcessingRules.ProcessingRuleRow prow = (ProcessingRules.ProcessingRuleRow)row;
                if (prow.Enabled)
                {
                    iTypeCount++;
                }
            }

            return iTypeCount;
        }

        // get Outlook rule state
        public static bool IsOutlookEnabled(ProcessingRules rules, string instanceID)
        {
            // True only when the rule with the fixed ID below belongs to instanceID, is an Include
            // rule and is enabled. The ID comparison is case-sensitive, unlike the Select filter.
            bool bEnabled = false;
            // C# doc: strings are case-insensitive by default
            DataRow[] rows = rules.ProcessingRule.Select(
                String.Format("ProviderID = '{0}' AND Action = 'Include'", EscapeFilterValue(instanceID)));

            foreach (DataRow row in rows)
            {
                ProcessingRules.ProcessingRuleRow prow = (ProcessingRules.ProcessingRuleRow)row;
                if (String.Compare(prow.ID, "53626F3D-382A-4fbf-9B4E-D5161555E963") == 0 && prow.Enabled)
                {
                    bEnabled = prow.Enabled;
                    break;
                }
            }

            return bEnabled;
        }

        // get Outlook rule state
        public static bool IsOutlookEnabled(ProcessingRules rules)
        {
            // The same fixed-ID check over all rules, whatever their provider or action; true only
            // if that rule is enabled.
            bool bEnabled = false;
            foreach (ProcessingRules.ProcessingRuleRow prow in rules.ProcessingRule)
            {
                if (String.Compare(prow.ID, "53626F3D-382A-4fbf-9B4E-D5161555E963") == 0 && prow.Enabled)
                {
                    bEnabled = prow.Enabled;
                    break;
                }
            }

            return bEnabled;
        }
    } //class
}
