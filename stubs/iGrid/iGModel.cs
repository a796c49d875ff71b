// Stand-in for part of 10Tec iGrid.NET (TenTec.Windows.iGridLib), a commercial WinForms grid that
// no package registry serves. Only the members the program calls, written from its callers; the
// grid itself (iGrid.cs) is built on DataGridView. This file: columns, rows, cells and the
// grid's settings objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
	/// <summary>A grid column.</summary>
	public class iGCol
	{
		private readonly iGrid _grid;
		private iGCellStyle _cellStyle;
		private iGColHdrStyle _colHdrStyle;
		private int _width = 100;
		private int _minWidth = 5;
		private bool _allowSizing = true;

		internal iGCol(iGrid grid, string key, string text)
		{
			_grid = grid;
			Key = key;
			Text = text;
			_cellStyle = grid.DefaultCol.CellStyle;
			_colHdrStyle = grid.DefaultCol.ColHdrStyle ?? new iGColHdrStyle();
		}

		/// <summary>The column's key.</summary>
		public string Key { get; }
		/// <summary>The header text.</summary>
		public string Text { get; }
		/// <summary>Position of the column.</summary>
		public int Index => _grid.Cols.IndexOf(this);

		/// <summary>The style of the column's cells (a cell's own style overrides it).</summary>
		public iGCellStyle CellStyle
		{
			get => _cellStyle;
			set { _cellStyle = value; _grid.OnColumnChanged(this); }
		}

		/// <summary>The style of the column header.</summary>
		public iGColHdrStyle ColHdrStyle
		{
			get => _colHdrStyle;
			set { _colHdrStyle = value ?? new iGColHdrStyle(); _grid.OnColumnChanged(this); }
		}

		/// <summary>Width in pixels.</summary>
		public int Width
		{
			get => _grid.GetViewColumnWidth(this, _width);
			set { _width = System.Math.Max(value, _minWidth); _grid.OnColumnChanged(this); }
		}

		/// <summary>Smallest width the user can give the column.</summary>
		public int MinWidth
		{
			get => _minWidth;
			set { _minWidth = System.Math.Max(2, value); if (_width < _minWidth) _width = _minWidth; _grid.OnColumnChanged(this); }
		}

		/// <summary>Whether the user may resize the column.</summary>
		public bool AllowSizing
		{
			get => _allowSizing;
			set { _allowSizing = value; _grid.OnColumnChanged(this); }
		}

		/// <summary>Whether the user may drag the column elsewhere.</summary>
		public bool AllowMoving { get; set; }
		/// <summary>Whether the user may group rows by the column.</summary>
		public bool AllowGrouping { get; set; }
		/// <summary>How the column sorts.</summary>
		public iGSortType SortType { get; set; }

		internal int StoredWidth => _width;
	}

	/// <summary>The grid's columns.</summary>
	public class iGColCollection : IEnumerable<iGCol>
	{
		private readonly iGrid _grid;
		private readonly List<iGCol> _cols = new List<iGCol>();

		internal iGColCollection(iGrid grid)
		{
			_grid = grid;
		}

		/// <summary>Number of columns.</summary>
		public int Count => _cols.Count;

		/// <summary>The column at index.</summary>
		public iGCol this[int index] => _cols[index];

		/// <summary>The column with the given key (null if none).</summary>
		public iGCol this[string key] => _cols.Find(c => c.Key == key);

		/// <summary>Adds a column with the default column style.</summary>
		public iGCol Add(string key, string text)
		{
			var col = new iGCol(_grid, key, text);
			_cols.Add(col);
			_grid.OnColumnChanged(col);
			return col;
		}

		/// <summary>Sizes the columns to their contents.</summary>
		public void AutoWidth()
		{
			_grid.AutoWidthColumns();
		}

		internal int IndexOf(iGCol col) => _cols.IndexOf(col);

		/// <inheritdoc />
		public IEnumerator<iGCol> GetEnumerator() => _cols.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A grid cell: a value, an auxiliary object, an image and an optional own style.</summary>
	public class iGCell
	{
		private object _value;
		private int _imageIndex = -1;
		private iGCellStyle _style;

		internal iGCell(iGRow row, int colIndex)
		{
			Row = row;
			ColIndex = colIndex;
		}

		/// <summary>The row the cell is in.</summary>
		public iGRow Row { get; }
		/// <summary>Index of the cell's row.</summary>
		public int RowIndex => Row.Index;
		/// <summary>Index of the cell's column.</summary>
		public int ColIndex { get; }

		/// <summary>The cell value (a bool in check box cells).</summary>
		public object Value
		{
			get => _value;
			set { _value = value; Row.Grid?.InvalidateCell(this); }
		}

		/// <summary>Any object the program keeps with the cell; it is not shown.</summary>
		public object AuxValue { get; set; }

		/// <summary>Index of the image (in the grid's ImageList) drawn before the text; -1 for none.</summary>
		public int ImageIndex
		{
			get => _imageIndex;
			set { _imageIndex = value; Row.Grid?.InvalidateCell(this); }
		}

		/// <summary>The cell's own style (null: the column's).</summary>
		public iGCellStyle Style
		{
			get => _style;
			set { _style = value; Row.Grid?.InvalidateCell(this); }
		}
	}

	/// <summary>The cells of one row, by column index.</summary>
	public class iGRowCellCollection
	{
		private readonly iGRow _row;

		internal iGRowCellCollection(iGRow row)
		{
			_row = row;
		}

		/// <summary>Number of cells (one per column).</summary>
		public int Count => _row.Grid == null ? 0 : _row.Grid.Cols.Count;

		/// <summary>The cell in the column at colIndex.</summary>
		public iGCell this[int colIndex] => _row.GetCell(colIndex);
	}

	/// <summary>A grid row: a data row or a group row.</summary>
	public class iGRow
	{
		private readonly List<iGCell> _cells = new List<iGCell>();
		private iGRowType _type = iGRowType.Data;

		internal iGRow(iGrid grid, int index)
		{
			Grid = grid;
			Index = index;
			Cells = new iGRowCellCollection(this);
		}

		internal iGrid Grid { get; set; }

		/// <summary>Position of the row.</summary>
		public int Index { get; internal set; }

		/// <summary>The row's cells.</summary>
		public iGRowCellCollection Cells { get; }

		/// <summary>Data row or group row. A group row shows its first cell across the whole row and cannot be edited.</summary>
		public iGRowType Type
		{
			get => _type;
			set { _type = value; Grid?.OnRowTypeChanged(this); }
		}

		/// <summary>Whether the row is selected.</summary>
		public bool Selected
		{
			get => Grid != null && Grid.IsRowSelected(this);
			set => Grid?.SetRowSelected(this, value);
		}

		/// <summary>Scrolls the grid so that the row is visible.</summary>
		public void EnsureVisible()
		{
			Grid?.EnsureRowVisible(this);
		}

		internal iGCell GetCell(int colIndex)
		{
			if (Grid == null || colIndex < 0 || colIndex >= Grid.Cols.Count)
				throw new ArgumentOutOfRangeException(nameof(colIndex));
			while (_cells.Count <= colIndex)
				_cells.Add(new iGCell(this, _cells.Count));
			return _cells[colIndex];
		}

		internal iGCell PeekCell(int colIndex) => colIndex < _cells.Count ? _cells[colIndex] : null;
	}

	/// <summary>The grid's rows.</summary>
	public class iGRowCollection : IEnumerable<iGRow>
	{
		private readonly iGrid _grid;
		private readonly List<iGRow> _rows = new List<iGRow>();

		internal iGRowCollection(iGrid grid)
		{
			_grid = grid;
		}

		/// <summary>Number of rows; setting it adds empty rows at the end or removes rows from the end.</summary>
		public int Count
		{
			get => _rows.Count;
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value));
				if (value < _rows.Count)
				{
					for (int i = value; i < _rows.Count; i++)
						_rows[i].Grid = null;
					_rows.RemoveRange(value, _rows.Count - value);
				}
				while (_rows.Count < value)
					_rows.Add(new iGRow(_grid, _rows.Count));
				_grid.OnRowCountChanged();
			}
		}

		/// <summary>The row at index.</summary>
		public iGRow this[int index] => _rows[index];

		/// <summary>Adds an empty data row at the end.</summary>
		public iGRow Add()
		{
			Count = _rows.Count + 1;
			return _rows[_rows.Count - 1];
		}

		/// <summary>Removes the row at index.</summary>
		public void RemoveAt(int index)
		{
			_rows[index].Grid = null;
			_rows.RemoveAt(index);
			for (int i = index; i < _rows.Count; i++)
				_rows[i].Index = i;
			_grid.OnRowRemoved(index);
		}

		/// <summary>Removes all rows.</summary>
		public void Clear()
		{
			Count = 0;
		}

		/// <inheritdoc />
		public IEnumerator<iGRow> GetEnumerator() => _rows.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>Access to cells by row and column index.</summary>
	public class iGCellCollection
	{
		private readonly iGrid _grid;

		internal iGCellCollection(iGrid grid)
		{
			_grid = grid;
		}

		/// <summary>The cell at rowIndex, colIndex.</summary>
		public iGCell this[int rowIndex, int colIndex] => _grid.Rows[rowIndex].Cells[colIndex];
	}

	/// <summary>The selected rows, in row order.</summary>
	public class iGSelectedRowsCollection : IEnumerable<iGRow>
	{
		private readonly List<iGRow> _rows;

		internal iGSelectedRowsCollection(List<iGRow> rows)
		{
			_rows = rows;
		}

		/// <summary>Number of selected rows.</summary>
		public int Count => _rows.Count;

		/// <summary>The selected row at index.</summary>
		public iGRow this[int index] => _rows[index];

		/// <inheritdoc />
		public IEnumerator<iGRow> GetEnumerator() => _rows.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>The selected cells, in row then column order.</summary>
	public class iGSelectedCellsCollection : IEnumerable<iGCell>
	{
		private readonly List<iGCell> _cells;

		internal iGSelectedCellsCollection(List<iGCell> cells)
		{
			_cells = cells;
		}

		/// <summary>Number of selected cells.</summary>
		public int Count => _cells.Count;

		/// <summary>The selected cell at index.</summary>
		public iGCell this[int index] => _cells[index];

		/// <inheritdoc />
		public IEnumerator<iGCell> GetEnumerator() => _cells.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>Defaults for new columns.</summary>
	public class iGDefaultCol
	{
		/// <summary>Cell style given to new columns.</summary>
		public iGCellStyle CellStyle { get; set; } = new iGCellStyle();
		/// <summary>Header style given to new columns.</summary>
		public iGColHdrStyle ColHdrStyle { get; set; } = new iGColHdrStyle();
	}

	/// <summary>Row height settings of data rows.</summary>
	public class iGDefaultRow
	{
		private readonly iGrid _grid;
		private int _height = 19;

		internal iGDefaultRow(iGrid grid)
		{
			_grid = grid;
		}

		/// <summary>Height of new data rows.</summary>
		public int Height
		{
			get => _height;
			set { _height = System.Math.Max(2, value); _grid.OnRowHeightsChanged(); }
		}

		/// <summary>Height of the cell part of a row.</summary>
		public int NormalCellHeight { get; set; } = 19;
	}

	/// <summary>Row height settings of group rows.</summary>
	public class iGDefaultAutoGroupRow
	{
		private readonly iGrid _grid;
		private int _height = 19;

		internal iGDefaultAutoGroupRow(iGrid grid)
		{
			_grid = grid;
		}

		/// <summary>Height of group rows.</summary>
		public int Height
		{
			get => _height;
			set { _height = System.Math.Max(2, value); _grid.OnRowHeightsChanged(); }
		}
	}

	/// <summary>The column header area.</summary>
	public class iGHeader
	{
		private readonly DataGridView _view;

		internal iGHeader(DataGridView view)
		{
			_view = view;
		}

		/// <summary>Whether column headers are shown.</summary>
		public bool Visible
		{
			get => _view.ColumnHeadersVisible;
			set => _view.ColumnHeadersVisible = value;
		}

		/// <summary>Header height in pixels.</summary>
		public int Height
		{
			get => _view.ColumnHeadersHeight;
			set => _view.ColumnHeadersHeight = System.Math.Max(4, value);
		}
	}

	/// <summary>The row header area at the left.</summary>
	public class iGRowHeader
	{
		private readonly DataGridView _view;

		internal iGRowHeader(DataGridView view)
		{
			_view = view;
		}

		/// <summary>Whether row headers are shown.</summary>
		public bool Visible
		{
			get => _view.RowHeadersVisible;
			set => _view.RowHeadersVisible = value;
		}

		/// <summary>Row header width (0 while hidden).</summary>
		public int Width
		{
			get => _view.RowHeadersVisible ? _view.RowHeadersWidth : 0;
			set => _view.RowHeadersWidth = System.Math.Max(4, value);
		}

		/// <summary>How the row header is drawn.</summary>
		public iGControlPaintAppearance Appearance { get; set; }
	}

	/// <summary>The vertical scroll bar.</summary>
	public class iGScrollBar
	{
		/// <summary>Width of the scroll bar in pixels.</summary>
		public int Width => SystemInformation.VerticalScrollBarWidth;
	}
}
