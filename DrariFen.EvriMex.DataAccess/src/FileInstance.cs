/*
 * Describes one stored file: its name, type, checksum, attributes, times, plain and compressed
 * lengths, instance id and deleted flag. Objects are built either from explicit values or from an
 * XML stream. ToXml writes the same child elements that HandleXmlNode reads back, so the two must
 * be changed together. The stream constructor drives the reading loop and hands each node to the
 * virtual HandleXmlNode, which subclasses can override to pick up extra elements.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.Permissions;

namespace DrariFen.EvriMex.DataAccess {
	[Serializable]
	[PermissionSetAttribute(SecurityAction.InheritanceDemand, Name = "FullTrust"),
	PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
	public class FileInstance : ICloneable {

		#region Member Variables
		/// <summary>
		/// file attributes associated instance file
		/// </summary>
		protected FileAttributes mAttributes;

		/// <summary>
		/// Time instance file was created in UTC time
		/// </summary>
		protected DateTime mCreationTimeUtc;
		

		/// <summary>
		/// Time instance file was last modified in UTC time
		/// </summary>
		protected DateTime mLastWriteTimeUtc;

		/// <summary>
		/// Length of the instance file
		/// </summary>
		protected long mLength;

		/// <summary>
		/// Length of compressed instance file
		/// </summary>
		protected long mCompressedLength;

		/// <summary>
		/// check sum of all instance data (including modified header)
		/// </summary>
		protected string mChecksum;

		/// <summary>
		/// File name, path part of the file name
		/// </summary>
		protected string mName;

		/// <summary>
		/// File type 
		/// </summary>
		protected string mType = Uri.UriSchemeFile;

		/// <summary>
		/// Set only by the constructors; ToXml does not write it and HandleXmlNode does not read
		/// it, so an object built from XML keeps 0.
		/// </summary>
		protected long mInstanceID;

		/// <summary>
		/// Written and read as the 'deleted' element; the constructors without a deleted argument
		/// set it to false.
		/// </summary>
		protected bool mDeleted;



		#endregion Member Variables

		#region Properties
		public FileAttributes Attributes { get { return mAttributes; } set { mAttributes = value; } }
		public DateTime CreationTimeUtc { get { return mCreationTimeUtc; } set { mCreationTimeUtc = value; } }
		public DateTime LastWriteTimeUtc { get { return mLastWriteTimeUtc; } set { mLastWriteTimeUtc = value; } }
		public long Length { get { return mLength; } set { mLength = value; } }
		public long CompressedLength { get { return mCompressedLength; } set { mCompressedLength = value; } }
		public string Checksum { get { return mChecksum; } set { mChecksum = value; } }
		public string Name { get { return mName; } set { mName = value; } }
		public string Type { get { return mType; } set { mType = value; } }
		public long InstanceID { get { return mInstanceID; } set { mInstanceID = value; } }
		public bool Deleted { get { return mDeleted; } set { mDeleted = value; } }

		#endregion Properties

		#region Construction
		public FileInstance() { }

		/// <summary>
		/// This overload, like the other one without a type argument, leaves Type at its default of
		/// the file URI scheme ('file').
		/// </summary>
		public FileInstance(string name, string checksum, FileAttributes attributes, 
							DateTime creationTimeUtc, DateTime lastWriteTimeUtc, long length, long instanceID) {
			mName = name;
			mChecksum = checksum;
			mAttributes = attributes;
			mCreationTimeUtc = creationTimeUtc;
			mLastWriteTimeUtc = lastWriteTimeUtc;
			mLength = length;
			mCompressedLength = mLength; //for old database where compressed length is not defined;
			mInstanceID = instanceID;
			mDeleted = false;
		}

		public FileInstance(string name, string type, string checksum, FileAttributes attributes,
							DateTime creationTimeUtc, DateTime lastWriteTimeUtc, long length, long instanceID) {
			mName = name;
			mType = type;
			mChecksum = checksum;
			mAttributes = attributes;
			mCreationTimeUtc = creationTimeUtc;
			mLastWriteTimeUtc = lastWriteTimeUtc;
			mLength = length;
			mCompressedLength = mLength; //for old database where compressed length is not defined;
			mInstanceID = instanceID;
			mDeleted = false;
		}


		public FileInstance(string name, string checksum, FileAttributes attributes,
							DateTime creationTimeUtc, DateTime lastWriteTimeUtc, long length, long instanceID, bool deleted) {
			mName = name;
			mChecksum = checksum;
			mAttributes = attributes;
			mCreationTimeUtc = creationTimeUtc;
			mLastWriteTimeUtc = lastWriteTimeUtc;
			mLength = length;
			mCompressedLength = mLength; //for old database where compressed length is not defined;
			mInstanceID = instanceID;
			
			mDeleted = deleted;
		}

		public FileInstance(string name, string type, string checksum, FileAttributes attributes,
							DateTime creationTimeUtc, DateTime lastWriteTimeUtc, long length, long instanceID, bool deleted) {
			mName = name;
			mType = type;
			mChecksum = checksum;
			mAttributes = attributes;
			mCreationTimeUtc = creationTimeUtc;
			mLastWriteTimeUtc = lastWriteTimeUtc;
			mLength = length;
			mCompressedLength = mLength; //for old database where compressed length is not defined;
			mInstanceID = instanceID;

			mDeleted = deleted;
		}

		public FileInstance(Stream xmlStream) {
			XmlTextReader r = new XmlTextReader(xmlStream);
			// With no resolver, external entities and DTDs referenced by the document are not
			// fetched.
			r.XmlResolver = null;

			// MoveToContent skips the declaration, comments and whitespace to land on the root
			// element, and the following Read steps into its first child, so the root itself never
			// reaches HandleXmlNode.
			r.MoveToContent();

			r.Read();
			while (!r.EOF) {
				// The position is saved to tell whether the handler consumed anything.
				// ReadElementString already moves past the element it reads, so an extra Read
				// would skip the next sibling, while an ignored node must be stepped over here or
				// the loop would never end.
				int line = r.LineNumber;
				int pos = r.LinePosition;
				HandleXmlNode(r);
				if (r.LineNumber == line && r.LinePosition == pos) {
					r.Read();
				}
			}
		}

		#endregion Construction;

		/// <summary>
		/// Gets file directory path of the instance (does NOT include filename)
		/// </summary>
		/// <returns>file's directory path</returns>
		public string GetDirectoryPath() {
			// Takes the directory part of Name: 'docs\a.txt' gives 'docs', and a bare 'a.txt'
			// gives an empty string.
			return Path.GetDirectoryName(mName);
		}

		/// <summary>
		/// String that summarizes the object
		/// </summary>
		/// <returns>string that summarizes the object</returns>
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			// Placeholder {8} is the type, so the arguments follow field order rather than the
			// order in the text.
			sb.AppendFormat("File: {0}, type = '{8}', checksum = '{1}', attributes = {2}, create time = {3}, last write time = {4}, length = {5}, compressed length = {6}, instance id = {7}", mName, mChecksum, mAttributes, mCreationTimeUtc, mLastWriteTimeUtc, mLength, mCompressedLength, mInstanceID, mType);
			return sb.ToString();
		}

		/// <summary>
		/// Writes only child elements, so the caller must open and close the enclosing element
		/// around them.
		/// </summary>
		public virtual void ToXml(XmlWriter w) {
			w.WriteElementString("name", mName);
			w.WriteElementString("type", mType);
			w.WriteElementString("checksum", mChecksum);
			w.WriteElementString("attributes", ((int)mAttributes).ToString());
			w.WriteElementString("length", mLength.ToString());
			w.WriteElementString("complen", mCompressedLength.ToString());
			// The 'u' format adds a Z but does not convert, so the fields are expected to hold UTC
			// already; a value of noon UTC is written ending in '12:00:00Z'.
			w.WriteElementString("created", mCreationTimeUtc.ToString("u"));
			w.WriteElementString("modified", mLastWriteTimeUtc.ToString("u"));
			w.WriteElementString("deleted", mDeleted.ToString());
		}

		/// <summary>
		/// Acts only on element nodes with a known name, and anything else is left for the caller's
		/// loop to step past. Each case reads the element's text and parses it into the matching
		/// field.
		/// </summary>
		protected virtual void HandleXmlNode(XmlReader r) {
			if (r.NodeType == XmlNodeType.Element) {
				switch (r.Name) {
					case "name":
						mName = r.ReadElementString("name");
						break;
					case "type":
						mType = r.ReadElementString("type");
						break;
					case "checksum":
						mChecksum = r.ReadElementString("checksum");
						break;
					case "attributes":
						string attrStr = r.ReadElementString("attributes");
						mAttributes = (FileAttributes)Convert.ToInt64(attrStr);
						break;
					case "length":
						string lenStr = r.ReadElementString("length");
						mLength = Convert.ToInt64(lenStr);
						break;
					case "complen":
						string complenStr = r.ReadElementString("complen");
						mCompressedLength = Convert.ToInt64(complenStr);
						break;
					case "created":
						string createStr = r.ReadElementString("created");
						// Parse turns the trailing Z into local time, and ToUniversalTime turns it
						// back, so a value written ending in '12:00:00Z' reads back as noon UTC.
						mCreationTimeUtc = DateTime.Parse(createStr).ToUniversalTime();
						break;
					case "modified":
						string modtimeStr = r.ReadElementString("modified");
						mLastWriteTimeUtc = DateTime.Parse(modtimeStr).ToUniversalTime();
						break;
					case "deleted":
						// Matches the 'True' or 'False' text that ToXml writes with bool.ToString.
						mDeleted = Convert.ToBoolean(r.ReadElementString("deleted"));
						break;
				}
			}
		}

		public object Clone() {
			// Every field is a value type or a string, so the shallow copy can be changed without
			// touching the original.
			return MemberwiseClone();
		}
	}
}
