namespace DrariFen.EvriMex
{
	using System;
	using System.Data;
	using System.Security.Permissions;
	using System.Xml;
	using System.IO;
	using System.Threading;
	using Microsoft.Win32;
	using System.Configuration;

	using DrariFen.Utility;
	using DrariFen.EvriMex.DataAccess;

	/// <summary>
	/// ProcessingRulesManager manages the ProcessingRules instance, emits
	/// FileWatcher events, and saves the rule set to disk.
	/// </summary>
	[PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name="FullTrust"), 
	PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name="FullTrust")]
	public class ProcessingRulesManager
	{
		private ProcessingRules mRules = new ProcessingRules();
		private static string sPathToRules = "";
		private object mSyncRoot = new object();
		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static readonly ProcessingRulesManager Instance = new ProcessingRulesManager();

		/// <summary>
		/// Access current instance of rules.
		/// </summary>
		public ProcessingRules Rules
		{
			get { return mRules; }
		}

		/// <summary>
		/// Set new list of rules, instead of current one. Attention - this function is used during
		/// processing rules load by file.
		/// </summary>
		/// <param name="newRules"></param>
		public void SetNewRules(ProcessingRules newRules)
		{
			// The old set is cleared before being replaced, so anything still holding the old
			// ProcessingRules reference now sees it empty.
			mRules.Clear();//remove the current ones so they don't hang around
			mRules = newRules;
			// Like LoadRules, this sets mDirty, so RulesForPath recompiles the tree.
			mRules.AcceptChanges();
			mDirty = true;	// cause the compiled rules to be recompiled
		}

		/// <summary>
		/// Full path of the rules file.
		/// </summary>
		public static string PathToRules
		{
			get { return sPathToRules; }
			set { sPathToRules = value; }
		}

		/// <summary>
		/// Delete all rules of the given instance and save the rule set.
		/// </summary>
		/// <param name="instanceId">Instance (provider) ID.</param>
		public void DeleteRulesByInstanceId(string instanceId)
		{
			// Single quotes are doubled so the id stays a literal in the DataTable filter
			// expression, for example O'Neil becomes O''Neil. A null id matches an empty
			// ProviderID.
			string escapedId = (instanceId ?? string.Empty).Replace("'", "''");
			DataRow[] rows = Rules.ProcessingRule.Select("ProviderID = '" + escapedId + "'");
			ProcessingRules.ProcessingRuleRow rule;
			foreach (DataRow row in rows)
			{
				rule = (ProcessingRules.ProcessingRuleRow)row;
				rule.Delete();
			}
			// Deleted rows are only removed for good by AcceptChanges, which must run before
			// saving.
			Rules.AcceptChanges();
			mDirty = true;	// cause the compiled rules to be recompiled
			SafeSave();
		}

		private ProcessingRulesManager()
		{
			
		}

		private XmlDocument mCompiledRules;

		private bool mDirty = true;

		/// <summary>
		/// Safely save the source xml file.
		/// </summary>
		public void SafeSave()
		{
			DBG.ASSERT_ERROR(PathToRules != null, "sPathToRules is null");
			SafeSave(PathToRules);
		}

		/// <summary>
		/// Safely save this rule set in a file.
		/// </summary>
		/// <param name="path">Fill path of where to save.</param>
		public void SafeSave(string path)
		{
			ProcessingRules rules = Rules;
			
			if ( rules == null )
			{
				DBG.ERROR("ProcessingRulesManager::SafeSave() - No rules to save" );
				return ;
			}

			FileInfo fi = new FileInfo(path);
			if (!Directory.Exists(fi.DirectoryName))
			{
				Directory.CreateDirectory(fi.DirectoryName);
			}

			try
			{
				rules.AcceptChanges();

				bool grabbed = false;
				// A named mutex serialises writers of the same file across processes. A backslash
				// is not allowed in a mutex name, so each one becomes '+'.
				string mutexName = path.Replace('\\', '+');
				using (Mutex m = new Mutex(true, "ProcessingRulesManager:" + mutexName, out grabbed))
				{
					// If another holder owns the mutex, wait for it. If it was created here, it is
					// already owned.
					if (!grabbed) m.WaitOne();
					try
					{
					//write the data to a temp file
					string tempPath = Path.GetTempFileName();
					Stream outStream = File.OpenWrite(tempPath);
					rules.WriteXml(outStream, XmlWriteMode.IgnoreSchema);
					outStream.Close();

					//backup the old file cause were going to delete it
					if (File.Exists(path))
					{
						// File.Move fails when the target exists, so the old backup has to be
						// deleted before the current file is rotated to .bkp.
						if (File.Exists(path + ".bkp"))
						{
							File.Delete(path + ".bkp");
						}
						File.Move(path, path + ".bkp");
					}
					// now move the file
					File.Move(tempPath, path);
					}
					finally
					{
						// The mutex is released whether or not the write and move succeed.
						m.ReleaseMutex();
					}
				}
			} 
			catch ( Exception e ) { DBG.ERROR(e.ToString()); }
		}

		/// <summary>
		/// Load rules from the specified place.
		/// </summary>
		public void LoadRules()
		{
			DBG.INFO("ProcessingRulesManager::LoadRules() called");

			System.Diagnostics.Trace.Assert(PathToRules != null);

			try 
			{
				if (!File.Exists(PathToRules)) 
				{ 
					DBG.WARNING("ProcessingRulesManager::LoadRules() - No processing rules found at: " + PathToRules );
					return ; 
				}
			
				lock( mSyncRoot )
				{
					// The rules are cleared before reading, so a failed read leaves the set empty
					// rather than half merged.
					mRules.Clear();

					const int tryTimes = 5;
					bool loaded = false;

					// An IOException (for example, the file is locked by a writer) is retried up
					// to 5 times, one second apart. Any other error aborts the load. If all 5
					// attempts fail, the loop exits with the set still empty.
					for (int i=0; i<tryTimes; i++)
					{
						try
						{
							mRules.ReadXml(PathToRules);
							loaded = true;
							break;
						}
						catch (IOException)
						{
							DBG.WARNING("ProcessingRulesManager::LoadRules() - Trying to load new rules (attempt " + i + ")");
							Thread.Sleep(1000);
						}
						catch(Exception ex)
						{
							DBG.ERROR("ProcessingRulesManager::LoadRules() - Failed to load new rules: " + ex.ToString());
							throw;
						}
					}

					if (!loaded)
					{
						mDirty = true;
						throw new IOException("Failed to load rules after " + tryTimes + " attempts: " + PathToRules);
					}

					// Fixup rules, eliminate defect configurations.
					// 1) Duplicate rules
					// 2) Path == NULL & ParentPath == NULL
					DBG.VERBOSE("ProcessingRulesManager::LoadRules() - Fixing rules");
					// FixupRules returns true for null paths as well as for duplicates, so either
					// one rewrites the file on disk.
					bool wasDuplicateRule = FixupRules(mRules);
					mRules.AcceptChanges();

					// Does backup rules needs update.
					if ( wasDuplicateRule )
					{
						DBG.INFO("ProcessingRulesManager::LoadRules() - Duplicate rules detected. Updating BackupRules.xml");
						SafeSave(PathToRules);
					}

					DBG.INFO("ProcessingRulesManager::LoadRules() - Loaded new rules");

					// Pre-filtered rules should be cleared.
					DBG.VERBOSE("ProcessingRulesManager::LoadRules() - Clearing pre-filtered rule cache...");
					// Filtered subsets were built from the old rows, so they have to be dropped
					// after a reload.
					ProcessingRulesHelper.ClearFilteredRuleCache();
					DBG.INFO("ProcessingRulesManager::LoadRules() - Pre-filtered rule cache cleared...");

					mDirty = true;	// cause the compiled rules to be recompiled

				}
			} 
			catch ( Exception e ) { DBG.ERROR("ProcessingRulesManager::LoadRules() - " + e.ToString() ); }
		}

		/// <summary>
		/// Removes every rule that has a path row with null text, and every rule whose
		/// ProviderID_ID key repeats one seen earlier (the first one is kept). Returns true if any
		/// rule was removed.
		/// </summary>
		public bool FixupRules(ProcessingRules rules)
		{
			bool wasDuplicate = false;
			System.Collections.ArrayList rulesToRemove = new System.Collections.ArrayList();

			// Eliminate rules with non-exist Paths
			foreach ( ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule )
			{
				foreach ( ProcessingRules.PathRow path in rule.GetPathRows() )
				{
					if ( path.IsPath_textNull() )
					{
						DBG.ERROR("ProcessingRulesManager::FixupRules() - Found invalid path in rule " + rule.ID + ".  Removing rule.");
						if ( !rulesToRemove.Contains(rule) ) rulesToRemove.Add(rule);
						wasDuplicate = true;
					}
				}
			}

			// Eliminate duplicate rules.
			System.Collections.Hashtable seenRules = new System.Collections.Hashtable();
			// Hashtable.Add throws ArgumentException on a key it already holds; that is how
			// duplicates are found here.
			foreach ( ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule )
			{
				try 
				{
					seenRules.Add(rule.ProviderID + "_" + rule.ID, rule);				
				} 
				catch (ArgumentException)
				{
					DBG.VERBOSE("ProcessingRulesManager::FixupRules() - Duplicate rule ID " + rule.ID + " found for provider ID " + rule.ProviderID);
					if ( !rulesToRemove.Contains(rule) ) rulesToRemove.Add(rule);
					wasDuplicate = true;
				}
				catch (Exception e) 
				{
					DBG.ERROR("ProcessingRulesManager::FixupRules() - Error filtering duplicate rules: " + e.ToString());
				}
			}

			// Rows are removed only after both loops, because removing them while enumerating
			// ProcessingRule would break the enumeration.
			foreach ( ProcessingRules.ProcessingRuleRow rule in rulesToRemove )
			{
				rules.ProcessingRule.RemoveProcessingRuleRow(rule);
			}

			return wasDuplicate;
		}

		/// <summary>
		/// Reads the registry entry for whether the backup rules have been updated.
		/// </summary>
		/// <returns></returns>
		public bool IsBackupRulesUpdated()
		{
			int result = 0;
			try
			{
				// The key is read under HKCU at the path "<RegistryBase>\<PrimaryEmail>". A
				// missing key or value counts as not updated.
				using ( RegistryKey keyBase = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}",
																	ConfigurationManager.AppSettings["Gartelix.RegistryBase"],
																	ConfigManager.Instance.PrimaryEmail)) )
				{
					if ( keyBase != null )
					{
                        result = (int)keyBase.GetValue("BackupRuleUpdated", 0);
						keyBase.Close();
					}
				}
			}
			catch ( Exception ex )
			{
				DBG.ERROR(ex.ToString());
			}

			return result == 1;
		}

		/// <summary>
		/// Sets the registry entry for whether the backup rules have been updated.
		/// </summary>
		public void SetBackupRulesUpdated()
		{
			try
			{
				// The key is opened writable but not created. If it does not exist, the flag is
				// silently left unset, so the update runs again next time.
				using ( RegistryKey keyBase = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}",
																	ConfigurationManager.AppSettings["Gartelix.RegistryBase"],
																	ConfigManager.Instance.PrimaryEmail), true) )
				{
					if ( keyBase != null )
					{
						keyBase.SetValue("BackupRuleUpdated", 1);
						keyBase.Close();
					}
				}
			}
			catch ( Exception ex )
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Loads all the provider instances and updates their backup rules.
		/// </summary>
		public void UpdateFilterToAllProviderRules()
		{
			// This is a one-time migration, guarded by the registry flag.
			if ( IsBackupRulesUpdated() ) return;

			bool bCompletedSuccessfully = false;
			try
			{
				//Get all the provider files
				string[] instanceFiles = Directory.GetFiles(ConfigManager.Instance.InstanceDir, "*.xml", SearchOption.AllDirectories);
				if ( instanceFiles.Length > 0 )
				{
					foreach ( string file in instanceFiles )
					{
						string instanceID = Path.GetFileNameWithoutExtension(file);
						string instanceName = InstanceManager.Instance.GetSettingStr(instanceID, "Instance",
																					"Name", string.Empty);
						string providerID = InstanceManager.Instance.GetSettingStr(instanceID, "Instance",
																					"ID", string.Empty);
						string userLogin = InstanceManager.Instance.GetSettingStr(instanceID, "Instance",
																					"User Name", string.Empty);
						string providerType = InstanceManager.Instance.GetSettingStr(instanceID, "Instance",
																					"ProviderTypeID", string.Empty);
						// GetSettingStr is given string.Empty as the default, so these checks
						// rarely exclude anything.
						if ( instanceName != null && providerID != null && providerType != null )
						{
							//look for rules matching the instance and provider type guids
							ProcessingRules filteredRules = ProcessingRulesHelper.FilterByProviderID(Instance.Rules, providerID, true);
							if ( ProcessingRulesHelper.UpdateFilterToProviderRule(filteredRules, false) )
							{
								// Rules could not be changed directly (in Instance.Rules) as code supports concurrently update from external
								// 'Rules' instance (we could get 'DataRow has been already deleted' error).
								ProcessingRulesHelper.DeleteRules(Instance.Rules, providerID);
								ProcessingRulesHelper.AddRules(Instance.Rules, filteredRules);

								Instance.SafeSave(ConfigManager.Instance.AppDataPath("Data\\BackupRules.xml"));
							}
						}
					}
					// The flag is only set when instances existed and the loop finished. With no
					// instances, the migration is attempted on every call.
					bCompletedSuccessfully = true;
				}
				else
				{
					DBG.INFO("ProcessingRulesManager::UpdateFilterToAllProviderRules() - No provider instances found");
				}
			}
			catch ( Exception ex )
			{
				DBG.ERROR("ProcessingRulesManager::UpdateFileTypesToAllRules() - " + ex.ToString());
			}
			finally
			{
				if ( bCompletedSuccessfully )
				{
					SetBackupRulesUpdated();
				}
			}
		}

		public ProcessingRules.ProcessingRuleRow GetRule( RuleMatch match )
		{
			lock( mSyncRoot )
			{
				// Throws instead of returning null when no rule matches.
				ProcessingRules.ProcessingRuleRow rule = ProcessingRulesHelper.GetRuleByRuleId(mRules, match);

				if ( rule == null )
					throw new ApplicationException( string.Format("Rule not found. {0}", match.RuleId ) );
				
				return rule;
			}
		}			
		/// <summary>
		/// Get the rules for a specified path.
		/// </summary>
		/// <param name="path">the path for which to search.</param>
		/// <returns>Array of RuleMatch objects, which are empty if not matches are not found.</returns>
		public RuleMatch[] RulesForPath( string path )
		{
			Guid key = Guid.Empty;
			return RulesForPath( path, key );
		}

		/// <summary>
		/// Get the rules for a specified path
		/// </summary>
		/// <param name="path">the path for which to search.</param>
		/// <param name="jobId">only matches rule associated with Guid.</param>
		/// <returns>Array of RuleMatch objects, which are empty if not matches are not found.</returns>
		public RuleMatch[] RulesForPath( string path, Guid jobId )
		{
			System.Collections.ArrayList ruleDescs = new System.Collections.ArrayList();

			// Rebuilds the directory tree only when the rules changed since the last compile.
			Compile();

			XmlElement rootElement = (XmlElement)mCompiledRules.FirstChild;
			path = path.Replace('\\', Path.DirectorySeparatorChar);
			string dirPath = Path.GetDirectoryName(path);
			string fileName = Path.GetFileName(path);
			// GetDirectoryName returns null for a root such as "C:\", so the whole path is then
			// treated as the directory.
			if ( dirPath == null ) { dirPath = path; fileName = string.Empty; }
			if ( !dirPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ) dirPath = dirPath + Path.DirectorySeparatorChar;

			// Rules on the root element (paths of "*" or empty) apply to every path.
			RuleMatch[] matches = GetRulesForNode(rootElement, jobId);
			ruleDescs.AddRange(matches);

			XmlElement dirNode = rootElement;

			// Leading backslashes are trimmed so that a UNC path such as \\srv\share\a splits into
			// srv, share, a, which matches how AddDirectory nests machine names.
			// A Unix path's leading '/' goes too: AddDirectory files the Unix root as the root element.
			dirPath = dirPath.TrimStart(new char[]{'\\', '/'});
			string[] pathBits = DrariFen.Utility.FileUtilities.SplitPath(dirPath);

			foreach ( string pathBit in pathBits )
			{
				// Matching stops at the first empty segment or the first missing node, so only
				// ancestors that exist contribute rules, ordered from the root down.
				if ( pathBit.Length == 0  )
				{
					break;
				}

				string dirName = pathBit.TrimEnd(new char[]{System.IO.Path.DirectorySeparatorChar}).ToLower();

				XmlElement thisNode = GetChildDirNode(dirNode, dirName);
				if ( thisNode == null ) break;
				
				matches = GetRulesForNode(thisNode, jobId);
				ruleDescs.AddRange(matches);
				dirNode = thisNode;
				
			}
			return (RuleMatch[])ruleDescs.ToArray( typeof( RuleMatch ) );

		}

		private RuleMatch[] GetRulesForNode(XmlNode node, Guid jobId)
		{
				System.Collections.ArrayList ruleDescs = new System.Collections.ArrayList();

				string xpath = "JobRule";
				if ( jobId != Guid.Empty )
				{
					// The job id is upper-cased, and the match is exact, so it only works if
					// ProviderID was stored upper-case.
					xpath = string.Format("JobRule[@jobId='{0}']", jobId.ToString().ToUpper() );
				}

				XmlNodeList ruleElements = node.SelectNodes(xpath);
				RuleMatch rd;
				foreach(XmlElement ruleEl in ruleElements)
				{
					rd = new RuleMatch( new Guid( ruleEl.GetAttribute("jobId") ), new Guid( ruleEl.GetAttribute("ruleId") ) );
					ruleDescs.Add(rd);
				}

				return (RuleMatch[])ruleDescs.ToArray( typeof( RuleMatch ) );

		}

		private XmlElement GetChildDirNode(XmlNode parentNode, string dirName)
		{
			// The name goes into the XPath unescaped, so a directory name containing a double
			// quote makes the expression invalid.
			XmlElement dirNode = (XmlElement)parentNode.SelectSingleNode(string.Format("Dir[@name=\"{0}\"]", dirName));
			return dirNode;
		}

		#region COMPILE
		private void Compile()
		{
			lock ( mSyncRoot )
			{
				if ( mDirty == false ) { return ; }
                
				if ( mCompiledRules != null ) 
				{
					mCompiledRules = null;
				}
				
				XmlDocument doc = new XmlDocument();
				XmlElement root;
				root = doc.CreateElement("MyComputer");

				doc.AppendChild(root);

				ProcessingRules rules = mRules;

				foreach(ProcessingRules.ProcessingRuleRow ruleRow in rules.ProcessingRule)
				{
					// Disabled rules are left out of the tree altogether.
					if ( ruleRow.Enabled == false ) continue;

					string jobId = ruleRow.ProviderID;
					
					foreach(ProcessingRules.PathRow pathRow in ruleRow.GetPathRows())
					{

						// A null Path_text would throw here instead of being skipped; FixupRules
						// removes such rows during load.
						if ( pathRow.Path_text.Length == 0 )
						{
							DBG.ERROR( string.Format( "Found null entry in path row, job {0}", pathRow.ProcessingRuleRow.ID ) );
							Console.WriteLine("Null entry in path row");
							continue;
						}

						DBG.VERBOSE( string.Format( "\tRule: {0} Path: {1}", pathRow.ProcessingRuleRow.ID, pathRow.Path_text ) );

						XmlNode node;
						// Paths are lower-cased, so lookups are case-insensitive. Each rule
						// becomes a JobRule child of its deepest Dir node.
						// Stored paths use '\\'; the tree is built with the host's separator.
						node = AddDirectory(doc, pathRow.Path_text.Replace('\\', Path.DirectorySeparatorChar).ToLower());
						XmlElement rule = doc.CreateElement("JobRule");
						rule.SetAttribute("jobId", jobId);
						rule.SetAttribute("ruleId", ruleRow.ID.ToString());

						node.AppendChild(rule);
					}

				}

				mCompiledRules = doc;
				mDirty = false;
			}
		}

		/// <summary>
		/// Drops the last segment: "\\srv\share" gives "\\srv", while "\\srv" (index 1) gives
		/// empty, which maps to the root.
		/// </summary>
		private string GetMachineName( string path )
		{
			path = path.TrimEnd( new char[]{ System.IO.Path.DirectorySeparatorChar } );
			int lastDirIndex = path.LastIndexOf(@"\");
			if ( lastDirIndex > 1 )
				return path.Substring(0, lastDirIndex );
			else
				return string.Empty;

		}

		/// <summary>
		/// Builds the chain of Dir nodes recursively, parent first, and reuses nodes that already
		/// exist. For example, c:\a\b gives MyComputer/Dir[c:\]/Dir[a]/Dir[b].
		/// </summary>
		private XmlNode AddDirectory(XmlDocument doc, string dirPath)
		{
			// The Unix root "/" is the root element, as a Windows path's parent above its drive is.
			if ( dirPath == null || dirPath.Length == 0 || dirPath == "*" || dirPath == "/" )
			{
				return doc.FirstChild;
			}

			string strippedPath = dirPath.TrimEnd(new char[]{System.IO.Path.DirectorySeparatorChar});
			string dirName = Path.GetFileName(strippedPath);

			// For a drive root such as "c:\", GetFileName is empty, so the whole root string is
			// used as the node name.
			if ( dirName.Length == 0 ) 
			{
				dirName = dirPath;
			}

			string parentPath = Path.GetDirectoryName(strippedPath);

			// If dir path is of form \\machine\folder then GetDirectoryName returns
			// a null value.  This checks the name and then manually grabs the machine name
			// so the code doesn't explode.
			if ( parentPath == null || parentPath == string.Empty )
			{
				if ( strippedPath.StartsWith(@"\\") )
					parentPath = GetMachineName(strippedPath);
			}

			XmlNode parentNode = AddDirectory(doc, parentPath);

			string normalizedName = dirName.TrimEnd(new char[] { System.IO.Path.DirectorySeparatorChar }).ToLower();
			XmlNode node = parentNode.SelectSingleNode(string.Format("Dir[@name=\"{0}\"]", normalizedName));

			if ( node == null )
			{
				node = doc.CreateElement("Dir");
				((XmlElement)(node)).SetAttribute("name", normalizedName);
				parentNode.AppendChild(node);
			}

			return node;
		}
		#endregion

	}

}
