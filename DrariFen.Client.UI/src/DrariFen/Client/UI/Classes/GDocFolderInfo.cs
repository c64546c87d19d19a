using Google.GData.Client;
using Google.Documents;
using System.Xml.Serialization;

namespace DrariFen.Client.UI.Classes
{
	/// <summary>
	/// <para>[Google Docs]</para>
	/// <para>Contains the Folder Id, Folder Title</para>
	/// </summary>
	/// <remarks>
	/// public uri string, title string would be used to invoke a $GET on the particular folder API
	/// </remarks>
	public class GDocFolderInfo
	{
		/// <summary>
		/// Public fields with a parameterless constructor, so XmlSerializer can write and read the
		/// class. Both values default to empty strings, never null.
		/// </summary>
		public string FolderID = string.Empty;
		public string FolderName = string.Empty;

		public GDocFolderInfo()
		{ }

		public GDocFolderInfo(string folderId, string folderName)
		{
			FolderID = folderId;
			FolderName = folderName;
		}
	}

}
