namespace DrariFen.EvriMex.DataAccess {
	/// <summary>
	/// One file row of the manifest as IManifest.GetAllFiles lists it for a reconcile pass: its
	/// id, the id of its directory and its full local path.
	/// </summary>
	public class ReconcileFile {

		public long Id;
		public long DirId;
		public string FilePath;
		public bool Deleted;

		public ReconcileFile() {
			FilePath = string.Empty;
		}

	}

}
