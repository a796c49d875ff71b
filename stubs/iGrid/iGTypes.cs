// Stand-in for part of 10Tec iGrid.NET (TenTec.Windows.iGridLib), a commercial WinForms grid that
// no package registry serves. Only the members the program calls, written from its callers; the
// grid itself (iGrid.cs) is built on DataGridView. This file: enums, styles, event arguments,
// the drop-down list and the rich-text manager type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TenTec.Windows.iGridLib
{
	/// <summary>How many rows or cells can be selected.</summary>
	public enum iGSelectionMode { None, One, MultiSimple, MultiExtended }

	/// <summary>Alignment of text or an image in a cell or header.</summary>
	public enum iGContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

	/// <summary>A boolean style property that may be left unset (then the column's style decides).</summary>
	public enum iGBool { NotSet, True, False }

	/// <summary>Which parts of a cell the program draws itself.</summary>
	[Flags]
	public enum iGCustomDrawFlags { None = 0 }

	/// <summary>Text drawing options of a cell.</summary>
	[Flags]
	public enum iGStringFormatFlags { None = 0, NoPrefix = 1, NoWrap = 2 }

	/// <summary>Options of a cell type.</summary>
	[Flags]
	public enum iGCellTypeFlags { None = 0, ComboPreferValue = 1 }

	/// <summary>The kind of editor a cell has.</summary>
	public enum iGCellType { Text, Check }

	/// <summary>How a column sorts.</summary>
	public enum iGSortType { None }

	/// <summary>Data rows and group rows.</summary>
	public enum iGRowType { Data, AutoGroupRow, ManualGroupRow }

	/// <summary>Keyboard actions that move the current cell.</summary>
	public enum iGActions { FocusCellLeft, FocusCellRight, FocusCellUp, FocusCellDown }

	/// <summary>Which rows the user may resize.</summary>
	public enum iGRowResizeMode { None, AllRows }

	/// <summary>How the row header is drawn.</summary>
	public enum iGControlPaintAppearance { Flat3D }

	/// <summary>The outcome of a BeforeCommitEdit handler.</summary>
	public enum iGEditResult { Proceed, Cancel }

	/// <summary>
	/// Cell appearance and behaviour. A cell without its own style uses its column's style; a
	/// property left unset (Color.Empty, iGBool.NotSet) in a cell style falls back to the column's.
	/// </summary>
	public class iGCellStyle
	{
		/// <summary>Creates an empty style.</summary>
		public iGCellStyle()
		{
		}

		/// <summary>Creates an empty style (the flag is accepted for compatibility).</summary>
		public iGCellStyle(bool singleInstance) : this()
		{
		}

		/// <summary>Text alignment (null: the column's, else middle left).</summary>
		public iGContentAlignment? TextAlign { get; set; }
		/// <summary>Image alignment.</summary>
		public iGContentAlignment? ImageAlign { get; set; }
		/// <summary>Whether the cell can be edited.</summary>
		public iGBool ReadOnly { get; set; }
		/// <summary>Custom drawing flags.</summary>
		public iGCustomDrawFlags CustomDrawFlags { get; set; }
		/// <summary>Text drawing flags.</summary>
		public iGStringFormatFlags TextFormatFlags { get; set; }
		/// <summary>The list a drop-down cell offers.</summary>
		public iGDropDownList DropDownControl { get; set; }
		/// <summary>Cell type options.</summary>
		public iGCellTypeFlags TypeFlags { get; set; }
		/// <summary>The cell's editor type.</summary>
		public iGCellType? Type { get; set; }
		/// <summary>Text colour (Color.Empty: not set).</summary>
		public Color ForeColor { get; set; }
		/// <summary>Background colour (Color.Empty: not set).</summary>
		public Color BackColor { get; set; }
		/// <summary>Font (null: the grid's).</summary>
		public Font Font { get; set; }

		/// <summary>Returns a copy of this style.</summary>
		public iGCellStyle Clone()
		{
			return (iGCellStyle)this.MemberwiseClone();
		}
	}

	/// <summary>Appearance of a column header.</summary>
	public class iGColHdrStyle
	{
		/// <summary>Creates an empty header style.</summary>
		public iGColHdrStyle()
		{
		}

		/// <summary>Creates an empty header style (the flag is accepted for compatibility).</summary>
		public iGColHdrStyle(bool singleInstance) : this()
		{
		}

		/// <summary>Header text alignment (null: middle left).</summary>
		public iGContentAlignment? TextAlign { get; set; }
	}

	/// <summary>One entry of an <see cref="iGDropDownList"/>: a stored value and its shown text.</summary>
	public class iGDropDownListItem
	{
		internal iGDropDownListItem(object value, string text)
		{
			Value = value;
			Text = text;
		}

		/// <summary>The value stored in the cell.</summary>
		public object Value { get; }
		/// <summary>The text shown.</summary>
		public string Text { get; }

		/// <inheritdoc />
		public override string ToString() => Text;
	}

	/// <summary>The entries of a drop-down list.</summary>
	public class iGDropDownListItemCollection : IEnumerable<iGDropDownListItem>
	{
		private readonly List<iGDropDownListItem> _items = new List<iGDropDownListItem>();
		private readonly iGDropDownList _owner;

		internal iGDropDownListItemCollection(iGDropDownList owner)
		{
			_owner = owner;
		}

		/// <summary>Number of entries.</summary>
		public int Count => _items.Count;

		/// <summary>The entry at index.</summary>
		public iGDropDownListItem this[int index] => _items[index];

		/// <summary>Adds an entry with a value and the text shown for it.</summary>
		public iGDropDownListItem Add(object value, string text)
		{
			var item = new iGDropDownListItem(value, text);
			_items.Add(item);
			_owner.OnItemsChanged();
			return item;
		}

		/// <summary>Removes all entries.</summary>
		public void Clear()
		{
			_items.Clear();
			_owner.OnItemsChanged();
		}

		/// <inheritdoc />
		public IEnumerator<iGDropDownListItem> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A list of values offered by drop-down cells (see iGCellStyle.DropDownControl).</summary>
	public class iGDropDownList
	{
		/// <summary>Creates an empty list.</summary>
		public iGDropDownList()
		{
			Items = new iGDropDownListItemCollection(this);
		}

		/// <summary>The entries.</summary>
		public iGDropDownListItemCollection Items { get; }

		internal event EventHandler ItemsChanged;

		internal void OnItemsChanged() => ItemsChanged?.Invoke(this, EventArgs.Empty);

		internal iGDropDownListItem FindByValue(object value)
		{
			foreach (var item in Items)
			{
				if (Equals(item.Value, value))
					return item;
			}
			return null;
		}

		internal iGDropDownListItem FindByText(string text)
		{
			foreach (var item in Items)
			{
				if (item.Text == text)
					return item;
			}
			return null;
		}
	}

	/// <summary>Renders rich text (RTF) in grid cells. Only the type is used so far.</summary>
	public class iGRichTextManager
	{
	}

	/// <summary>Arguments of <see cref="iGrid.CellDynamicContents"/>: the handler sets the text shown.</summary>
	public class iGCellDynamicContentsEventArgs : EventArgs
	{
		internal iGCellDynamicContentsEventArgs(int rowIndex, int colIndex, string text)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			Text = text;
		}

		/// <summary>Row of the cell.</summary>
		public int RowIndex { get; }
		/// <summary>Column of the cell.</summary>
		public int ColIndex { get; }
		/// <summary>The text shown in the cell.</summary>
		public string Text { get; set; }
	}

	/// <summary>Arguments of <see cref="iGrid.CellDynamicFormatting"/>: the handler sets the colours.</summary>
	public class iGCellDynamicFormattingEventArgs : EventArgs
	{
		internal iGCellDynamicFormattingEventArgs(int rowIndex, int colIndex, Color foreColor, Color backColor)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			ForeColor = foreColor;
			BackColor = backColor;
		}

		/// <summary>Row of the cell.</summary>
		public int RowIndex { get; }
		/// <summary>Column of the cell.</summary>
		public int ColIndex { get; }
		/// <summary>Text colour.</summary>
		public Color ForeColor { get; set; }
		/// <summary>Background colour.</summary>
		public Color BackColor { get; set; }
	}

	/// <summary>Arguments of <see cref="iGrid.RequestCellToolTipText"/>: the handler sets the tooltip.</summary>
	public class iGRequestCellToolTipTextEventArgs : EventArgs
	{
		internal iGRequestCellToolTipTextEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			Text = string.Empty;
		}

		/// <summary>Row of the cell.</summary>
		public int RowIndex { get; }
		/// <summary>Column of the cell.</summary>
		public int ColIndex { get; }
		/// <summary>The tooltip text (empty: none).</summary>
		public string Text { get; set; }
	}

	/// <summary>Arguments of <see cref="iGrid.BeforeCommitEdit"/>: Result = Cancel keeps the old value.</summary>
	public class iGBeforeCommitEditEventArgs : EventArgs
	{
		internal iGBeforeCommitEditEventArgs(int rowIndex, int colIndex, object newValue)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			NewValue = newValue;
			Result = iGEditResult.Proceed;
		}

		/// <summary>Row of the edited cell.</summary>
		public int RowIndex { get; }
		/// <summary>Column of the edited cell.</summary>
		public int ColIndex { get; }
		/// <summary>The value about to be stored.</summary>
		public object NewValue { get; set; }
		/// <summary>Set to Cancel to refuse the new value.</summary>
		public iGEditResult Result { get; set; }
	}

	/// <summary>Arguments of <see cref="iGrid.AfterCommitEdit"/>.</summary>
	public class iGAfterCommitEditEventArgs : EventArgs
	{
		internal iGAfterCommitEditEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
		}

		/// <summary>Row of the edited cell.</summary>
		public int RowIndex { get; }
		/// <summary>Column of the edited cell.</summary>
		public int ColIndex { get; }
	}

	/// <summary>Handler of <see cref="iGrid.CellDynamicContents"/>.</summary>
	public delegate void iGCellDynamicContentsEventHandler(object sender, iGCellDynamicContentsEventArgs e);
	/// <summary>Handler of <see cref="iGrid.CellDynamicFormatting"/>.</summary>
	public delegate void iGCellDynamicFormattingEventHandler(object sender, iGCellDynamicFormattingEventArgs e);
	/// <summary>Handler of <see cref="iGrid.RequestCellToolTipText"/>.</summary>
	public delegate void iGRequestCellToolTipTextEventHandler(object sender, iGRequestCellToolTipTextEventArgs e);
	/// <summary>Handler of <see cref="iGrid.BeforeCommitEdit"/>.</summary>
	public delegate void iGBeforeCommitEditEventHandler(object sender, iGBeforeCommitEditEventArgs e);
	/// <summary>Handler of <see cref="iGrid.AfterCommitEdit"/>.</summary>
	public delegate void iGAfterCommitEditEventHandler(object sender, iGAfterCommitEditEventArgs e);
}
