/*
 * Keeps an in-memory map from Google Docs IDs to items that pair a DocumentEntry with a local
 * path. The static Instance gives one shared map, though the public constructor also allows
 * separate ones.
 */
using System.Collections.Generic;
using Google.GData.Documents;

namespace DrariFen.EvriMex.GoogleDocs
{
    public class GDriveItem
    {
        public string GDocID = string.Empty;
        public DocumentEntry DocEntry;
        public string LocalPath = string.Empty;

        public GDriveItem(string gDocID, DocumentEntry docEntry, string localPath)
        {
            GDocID = gDocID;
            DocEntry = docEntry;
            LocalPath = localPath;
        }
    }

    /// <summary>
    /// This class is a common place to all GDrive Local and Remote Operation Interface.
    /// </summary>
    public class GoogleDocsGDriveManager
    {
        public static readonly GoogleDocsGDriveManager Instance = new GoogleDocsGDriveManager();

        public GoogleDocsGDriveManager()
        {
        }

        /// <summary>
        /// Keyed by the gDocID argument, which the methods never compare with item.GDocID.
        /// </summary>
        private Dictionary<string/* GDoc ID */, GDriveItem> mGDriveItems = new Dictionary<string, GDriveItem>();

        /// <summary>
        /// Never overwrites: a second item for an existing ID is silently dropped, and replacing
        /// one needs UpdateItem.
        /// </summary>
        public void AddItem( string gDocID, GDriveItem item )
        {
            if( !mGDriveItems.ContainsKey( gDocID ) )
            {
                mGDriveItems[ gDocID ] = item;
            }
        }

        /// <summary>
        /// Removing an absent ID does nothing.
        /// </summary>
        public void RemoveItem( string gDocID )
        {
            if( mGDriveItems.ContainsKey( gDocID ) )
            {
                mGDriveItems.Remove( gDocID );
            }
        }

        /// <summary>
        /// Replaces only existing entries; an unknown ID is ignored rather than added.
        /// </summary>
        public void UpdateItem( string gDocID, GDriveItem item )
        {
            if( mGDriveItems.ContainsKey( gDocID ) )
            {
                mGDriveItems[ gDocID ] = item;
            }
        }

        public GDriveItem GetItem( string gDocID )
        {
            // Indexes directly, so an unknown ID throws KeyNotFoundException instead of returning
            // null.
            return mGDriveItems[ gDocID ];
        }
    }
}
