using System;
using System.Text;
using Microsoft.Win32;
using System.Data;
using System.IO;
using DrariFen.Utility;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public sealed class KnownApplicationsHelper {
		private KnownApplications mKnownApplications;

		public KnownApplications KnownApplications { get { return mKnownApplications; } }


		public static readonly KnownApplicationsHelper Instance = new KnownApplicationsHelper();

		/// <summary>
		/// Initializes a new instance of the <see cref="KnownApplicationsHelper"/> class.
		/// </summary>
		private KnownApplicationsHelper() {
			mKnownApplications = new KnownApplications();

			// A user copy in the app data folder wins over the shipped config copy.
			// AddUserApplication writes to the app data copy, so once an application is added the
			// shipped file is no longer read.
			if (File.Exists(ConfigManager.Instance.AppDataPath("Applications.xml"))) {
				mKnownApplications.ReadXml(ConfigManager.Instance.AppDataPath("Applications.xml"));
			}
			else {
				mKnownApplications.ReadXml(ConfigManager.Instance.PathToConfig("config\\Applications.xml"));
			}
		}

		/// <summary>
		/// Gets the application ID for file type.
		/// </summary>
		/// <param name="fileType">Type of the file.</param>
		public string GetApplicationIdForFileType(string fileType) {
			try {
				// The file type is pasted into a DataTable filter behind a leading '*'. For
				// example "doc" matches rows whose Type_text is "*doc". A quote in fileType breaks
				// the expression, and the catch below then returns null.
				KnownApplications.TypeRow[] typeRows = (KnownApplications.TypeRow[])KnownApplications.Type.Select("Type_text = '*" + fileType + "'");
				foreach (KnownApplications.TypeRow type in typeRows) {
					// Group applications are skipped, and a null IsGroup counts as not a group.
					// The first non-group match wins, so row order decides between several
					// applications for one type.
					if (type.FileTypesRow.ApplicationRow.IsIsGroupNull() || (type.FileTypesRow.ApplicationRow.IsGroup == false)) {
						return type.FileTypesRow.ApplicationRow.ID;
					}
				}
				// Null means no non-group application is listed for this type. Callers must handle
				// it the same as an unknown type.
				return null;
			}
			catch (Exception e) {
				/// type not known
				DBG.ERROR(e.ToString());
				return null;
			}
		}

		/// <summary>
		/// Adds the user application.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="fileTypes">The file types.</param>
		public string AddUserApplication(String description, string[] fileTypes) {
			// The ID is upper-cased so that it matches the upper-cased Guid strings that
			// GetFileTypes and IsInstalled filter on.
			string id = Guid.NewGuid().ToString().ToUpper();

			KnownApplications.ApplicationRow application = mKnownApplications.Application.AddApplicationRow(id, false, description, "", "", null, "");
			KnownApplications.FileTypesRow filesTypes = KnownApplications.FileTypes.AddFileTypesRow(application);

			// add the file types to the application
			foreach (string type in fileTypes) {
				// Each type is stored exactly as given, with no '*' prefix added.
				// GetApplicationIdForFileType only matches entries of the form "*ext", so callers
				// must pass types in that form.
				KnownApplications.Type.AddTypeRow(true, false, type, filesTypes);
			}
			// The whole set, shipped entries included, is written to the app data path. From then
			// on that file is the one the constructor loads.
			SafeSave.Save(mKnownApplications, ConfigManager.Instance.AppDataPath("Applications.xml"));
			return id;
		}

		/// <summary>
		/// Gets the file types.
		/// </summary>
		/// <param name="applicationID">The applicationID.</param>
		public string[] GetFileTypes(Guid applicationID) {
			// Starts as an empty array, not null, so callers always get an array back.
			string[] fileTypes = new string[0];
			string id = applicationID.ToString().ToUpper();

			KnownApplications.ApplicationRow[] applicationRows = (KnownApplications.ApplicationRow[])mKnownApplications.Application.Select("ID = '" + id + "'");
			foreach (KnownApplications.ApplicationRow applicationRow in applicationRows) {
				KnownApplications.FileTypesRow[] fileTyeRows = applicationRow.GetFileTypesRows();
			
				foreach (KnownApplications.FileTypesRow fileTypeRow in fileTyeRows) {

					KnownApplications.TypeRow[] typeRows = fileTypeRow.GetTypeRows();
					if (typeRows.Length > 0) {
						// Each FileTypes row replaces the array instead of adding to it. If an
						// application has several FileTypes rows, only the last non-empty one is
						// returned.
						fileTypes = new string[typeRows.Length];

						for (int i = 0; i < typeRows.Length; ++i) {
							fileTypes[i] = typeRows[i].Type_text;

						}
					}
					else {
						DBG.ERROR("Found no file types for Application ID: " + id);
					}
				}
			}
			if (fileTypes.GetLength(0) == 0) {
				DBG.WARNING("Didn't find any file types for app: " + id);
			}
			return fileTypes;
		}

		/// <summary>
		/// Determines whether the specified application ID is installed.
		/// </summary>
		/// <param name="applicationID">The application ID.</param>
		/// <returns>
		/// 	<c>true</c> if the specified application ID is installed; otherwise, <c>false</c>.
		/// </returns>
		public bool IsInstalled(Guid applicationID) {

			bool found = false;
			StringBuilder regkey = new StringBuilder();


			try {
				/// Get the row from the KnownApplication set
				string id = applicationID.ToString().ToUpper();
				// An unknown ID leaves the array empty. Indexing [0] then throws, and the catch
				// returns false, so an unlisted application reports as not installed.
				KnownApplications.ApplicationRow[] applicationRows = (KnownApplications.ApplicationRow[])mKnownApplications.Application.Select("ID = '" + id + "'");

				// get the id. we should only ever have one
				regkey.AppendFormat("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\{0}", applicationRows[0].Executable);

				/// open the key	
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(regkey.ToString());

				/// if the result is null, we didn't fine the result and this app is not installed

				if (rk != null) {
					// The key is only opened to test that it exists. It is closed at once, and no
					// values are read.
					found = true;
					rk.Close();
				}


			}
			catch {
				// Any failure, whether a lookup, registry access or permission error, is reported
				// as not installed rather than thrown.
				return false;
			}
			return found;

		}

	}
}
