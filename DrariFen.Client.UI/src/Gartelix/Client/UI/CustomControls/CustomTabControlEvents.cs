using System;
using System.Collections.Generic;

namespace Gartelix.Client.UI.CustomControls
{
	/// <summary>
	/// Carries the tab that was selected before the change, so handlers can still reach the
	/// outgoing key and control after the new selection is made.
	/// </summary>
	public class SelectedItemChangedEventArgs : EventArgs
	{
		private KeyValuePair<IExtendedPanelKey, ICustomUserControl> previousSelectedItem;
		
		public KeyValuePair<IExtendedPanelKey, ICustomUserControl> PreviousSelectedItem
		{
			get { return previousSelectedItem; }
		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="key">HTML Key of previous selected item</param>
		/// <param name="value">Custom User Control of Previous selected item</param>
		public SelectedItemChangedEventArgs(IExtendedPanelKey key, ICustomUserControl value)
		{
			// The pair is built once here and only exposed through a getter, so handlers cannot
			// replace it.
			this.previousSelectedItem = new KeyValuePair<IExtendedPanelKey, ICustomUserControl>(key, value);
		}
	}

	/// <summary>
	/// Reports a tab by its position only; the index is stored as given, with no range check.
	/// </summary>
	public class ItemStateChangedEventArgs : EventArgs
	{
		private int position;

		public int Position
		{
			get { return position; }
		}

		/// <summary>
		/// CTOR
		/// </summary>
		public ItemStateChangedEventArgs(int pos)
		{
			this.position = pos;
		}
	}
}
