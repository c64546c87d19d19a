using System;
using System.Data;
using System.IO;
using DrariFen.Utility;

namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// Writes a data set to its XML file without ever leaving a half-written file behind: the data
	/// goes to a temporary file first, the old file is kept as "&lt;path&gt;.bkp", then the new one is
	/// moved into place.
	/// </summary>
	public static class SafeSave {

		public static void Save(DataSet data, string path) {
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) {
				Directory.CreateDirectory(folder);
			}

			data.AcceptChanges();
			string tempPath = path + ".tmp";
			data.WriteXml(tempPath, XmlWriteMode.IgnoreSchema);

			if (File.Exists(path)) {
				if (File.Exists(path + ".bkp")) {
					File.Delete(path + ".bkp");
				}
				File.Move(path, path + ".bkp");
			}
			File.Move(tempPath, path);
			DBG.VERBOSE("SafeSave::Save() - saved " + path);
		}
	}
}
