/*
 * Plain record of ids, name, deleted flag and type; Name starts empty and ItemType starts as None.
 */
namespace DrariFen.EvriMex.DataAccess {
	public class FSItem {

		public long Id;
		public long ParentId;
		public string Name;
		public bool Deleted;
		public ItemTypes ItemType;

		public FSItem() {
			Name = string.Empty;
			ItemType = ItemTypes.None;
		}

	}

}
