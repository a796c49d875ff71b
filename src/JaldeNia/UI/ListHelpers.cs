using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// Helpers for combo boxes that hold <see cref="ListItem"/> objects.
	/// </summary>
	public static class ListHelpers
	{
		/// <summary>
		/// Returns the ItemData of the selected ListItem, or defaultValue when nothing is selected
		/// or the selected item is not a ListItem.
		/// </summary>
		public static int GetSelectedItemData(ComboBox list, int defaultValue = 0)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));

			var item = list.SelectedItem as ListItem;
			return item == null ? defaultValue : item.ItemData;
		}

		/// <summary>
		/// Selects the first ListItem whose ItemData equals itemData (SelectedIndexChanged fires
		/// as usual). When no item matches and selectFirstIfNotFound is true, the first item is
		/// selected instead.
		/// </summary>
		/// <returns>True if an item with that ItemData was found and selected.</returns>
		public static bool SelectItemByItemData(ComboBox list, int itemData, bool selectFirstIfNotFound = false)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));

			for (int i = 0; i < list.Items.Count; i++)
			{
				var item = list.Items[i] as ListItem;
				if (item != null && item.ItemData == itemData)
				{
					list.SelectedIndex = i;
					return true;
				}
			}

			if (selectFirstIfNotFound && list.Items.Count > 0)
				list.SelectedIndex = 0;

			return false;
		}

		/// <summary>
		/// Widens the drop-down part of the list so that the widest item text fits; it is never
		/// narrower than the combo box itself.
		/// </summary>
		public static void CorrectDropDownWidth(ComboBox list)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));

			int width = list.Width;
			int scrollBarWidth = list.Items.Count > list.MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
			foreach (object item in list.Items)
			{
				string text = list.GetItemText(item);
				int itemWidth = TextRenderer.MeasureText(text, list.Font).Width + scrollBarWidth + 4;
				if (itemWidth > width)
					width = itemWidth;
			}
			list.DropDownWidth = width;
		}
	}
}
