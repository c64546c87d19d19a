/*
 * Pairs a numeric folder id with two names, FolderName and GivenName, which are stored
 * independently. The parameterless constructor leaves the id at zero and both names null, to be
 * filled through the properties. The three-argument constructor assigns everything at once, in the
 * order id, folder name, given name.
 */
namespace DrariFen.Client.UI.Classes
{
    public class GDocsFolderMap
    {
        private long _gDocFolderId;

        private string _folderName;

        private string _givenName;

        public long GDocFolderId
        {
            get { return _gDocFolderId; }
            set { _gDocFolderId = value; }
        }
               
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }    

              
        public string GivenName
        {
            get { return _givenName; }
            set { _givenName = value; }
        }

        public GDocsFolderMap()
        {
        }

        public GDocsFolderMap(long gfid, string folderName, string givenName)
        {
            _gDocFolderId = gfid;
            _folderName = folderName;
            _givenName = givenName;
        }

    }
}
