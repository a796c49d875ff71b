// Stand-in for 10Tec iGrid.NET (TenTec.Windows.iGridLib.iGrid), a commercial WinForms grid that
// no package registry serves. A small working grid with only the members the program calls,
// written from its callers and built on DataGridView in virtual mode: the grid keeps its own
// rows, columns and cells; the inner DataGridView only shows and edits them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
	/// <summary>
	/// A grid of rows and columns whose cells hold a value, an auxiliary object, an image index
	/// and a style; with text, check box and drop-down cells, group rows, row or cell selection
	/// and dynamic contents, formatting and tooltips supplied by events.
	/// </summary>
	public class iGrid : Control, ISupportInitialize
	{
		private readonly GridView _view;
		private int _updateCount;
		private bool _rowMode;
		private iGSelectionMode _selectionMode = iGSelectionMode.One;
		private bool _autoResizeCols;
		private Color _selCellsBackColor = Color.Empty;
		private Color _selCellsForeColor = Color.Empty;
		private iGRowResizeMode _rowResizeMode = iGRowResizeMode.None;
		private readonly HashSet<iGDropDownList> _watchedLists = new HashSet<iGDropDownList>();
		private readonly ToolTip _toolTip = new ToolTip();

		/// <summary>Creates an empty grid.</summary>
		public iGrid()
		{
			_view = new GridView(this) { Dock = DockStyle.Fill };
			Rows = new iGRowCollection(this);
			Cols = new iGColCollection(this);
			Cells = new iGCellCollection(this);
			DefaultCol = new iGDefaultCol();
			DefaultRow = new iGDefaultRow(this);
			DefaultAutoGroupRow = new iGDefaultAutoGroupRow(this);
			Header = new iGHeader(_view);
			RowHeader = new iGRowHeader(_view);
			VScrollBar = new iGScrollBar();

			base.BackColor = SystemColors.Window;
			this.Controls.Add(_view);
			ApplySelectionSettings();
			OnBackColorChanged(EventArgs.Empty);
		}

		#region Events

		/// <summary>Asks for the text shown in a cell (raised for every cell drawn).</summary>
		public event iGCellDynamicContentsEventHandler CellDynamicContents;
		/// <summary>Asks for the colours of a cell (raised for every cell drawn).</summary>
		public event iGCellDynamicFormattingEventHandler CellDynamicFormatting;
		/// <summary>Asks for the tooltip of a cell.</summary>
		public event iGRequestCellToolTipTextEventHandler RequestCellToolTipText;
		/// <summary>Raised before an edited value is stored; the handler may refuse it.</summary>
		public event iGBeforeCommitEditEventHandler BeforeCommitEdit;
		/// <summary>Raised after an edited value has been stored.</summary>
		public event iGAfterCommitEditEventHandler AfterCommitEdit;
		/// <summary>Raised when the selected rows or cells change.</summary>
		public event EventHandler SelectionChanged;

		#endregion

		#region Properties

		/// <summary>The rows.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public iGRowCollection Rows { get; }

		/// <summary>The columns.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public iGColCollection Cols { get; }

		/// <summary>The cells, by row and column index.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public iGCellCollection Cells { get; }

		/// <summary>Styles given to new columns.</summary>
		public iGDefaultCol DefaultCol { get; }
		/// <summary>Data row height settings.</summary>
		public iGDefaultRow DefaultRow { get; }
		/// <summary>Group row height settings.</summary>
		public iGDefaultAutoGroupRow DefaultAutoGroupRow { get; }
		/// <summary>The column header.</summary>
		public iGHeader Header { get; }
		/// <summary>The row header.</summary>
		public iGRowHeader RowHeader { get; }
		/// <summary>The vertical scroll bar.</summary>
		public iGScrollBar VScrollBar { get; }

		/// <summary>The images that cells show by ImageIndex.</summary>
		public ImageList ImageList { get; set; }

		/// <summary>Whether whole rows, rather than single cells, are selected and current.</summary>
		public bool RowMode
		{
			get => _rowMode;
			set { _rowMode = value; ApplySelectionSettings(); }
		}

		/// <summary>How many rows or cells can be selected.</summary>
		public iGSelectionMode SelectionMode
		{
			get => _selectionMode;
			set { _selectionMode = value; ApplySelectionSettings(); }
		}

		/// <summary>Whether Tab moves between cells (otherwise it leaves the grid).</summary>
		public bool ProcessTab
		{
			get => !_view.StandardTab;
			set => _view.StandardTab = !value;
		}

		/// <summary>Whether the columns are stretched to fill the grid's width.</summary>
		public bool AutoResizeCols
		{
			get => _autoResizeCols;
			set { _autoResizeCols = value; SyncColumns(); }
		}

		/// <summary>Which rows the user may resize.</summary>
		public iGRowResizeMode RowResizeMode
		{
			get => _rowResizeMode;
			set { _rowResizeMode = value; _view.AllowUserToResizeRows = value != iGRowResizeMode.None; }
		}

		/// <summary>Background of selected cells (Color.Empty: the system highlight).</summary>
		public Color SelCellsBackColor
		{
			get => _selCellsBackColor;
			set { _selCellsBackColor = value; ApplySelectionSettings(); }
		}

		/// <summary>Text colour of selected cells (Color.Empty: the system highlight text).</summary>
		public Color SelCellsForeColor
		{
			get => _selCellsForeColor;
			set { _selCellsForeColor = value; ApplySelectionSettings(); }
		}

		/// <summary>The selected rows, in row order. In cell mode, the rows of the selected cells.</summary>
		[Browsable(false)]
		public iGSelectedRowsCollection SelectedRows
		{
			get
			{
				var indices = new SortedSet<int>();
				foreach (DataGridViewRow row in _view.SelectedRows)
					indices.Add(row.Index);
				if (!_rowMode)
				{
					foreach (DataGridViewCell cell in _view.SelectedCells)
						indices.Add(cell.RowIndex);
				}
				return new iGSelectedRowsCollection(indices.Where(i => i >= 0 && i < Rows.Count).Select(i => Rows[i]).ToList());
			}
		}

		/// <summary>The selected cells, in row then column order.</summary>
		[Browsable(false)]
		public iGSelectedCellsCollection SelectedCells
		{
			get
			{
				var cells = _view.SelectedCells.Cast<DataGridViewCell>()
					.Where(c => c.RowIndex >= 0 && c.RowIndex < Rows.Count && c.ColumnIndex >= 0 && c.ColumnIndex < Cols.Count)
					.OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex)
					.Select(c => Cells[c.RowIndex, c.ColumnIndex]).ToList();
				return new iGSelectedCellsCollection(cells);
			}
		}

		/// <summary>The current row (null if none).</summary>
		[Browsable(false)]
		public iGRow CurRow
		{
			get
			{
				var cur = _view.CurrentCell;
				return cur == null || cur.RowIndex < 0 || cur.RowIndex >= Rows.Count ? null : Rows[cur.RowIndex];
			}
		}

		/// <summary>The current cell (null if none); setting it moves the focus there.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public iGCell CurCell
		{
			get
			{
				var cur = _view.CurrentCell;
				if (cur == null || cur.RowIndex < 0 || cur.RowIndex >= Rows.Count || cur.ColumnIndex < 0 || cur.ColumnIndex >= Cols.Count)
					return null;
				return Cells[cur.RowIndex, cur.ColumnIndex];
			}
			set
			{
				if (value == null)
					_view.CurrentCell = null;
				else
					_view.CurrentCell = _view.Rows[value.RowIndex].Cells[value.ColIndex];
			}
		}

		/// <inheritdoc />
		public override ContextMenuStrip ContextMenuStrip
		{
			get => base.ContextMenuStrip;
			set { base.ContextMenuStrip = value; _view.ContextMenuStrip = value; }
		}

		#endregion

		#region Methods

		/// <summary>Defers column changes and repainting until EndUpdate.</summary>
		public void BeginUpdate()
		{
			_updateCount++;
		}

		/// <summary>Applies the changes made since BeginUpdate.</summary>
		public void EndUpdate()
		{
			if (_updateCount > 0)
				_updateCount--;
			if (_updateCount == 0)
			{
				SyncColumns();
				_view.Invalidate();
			}
		}

		/// <summary>The row height that fits one line of text in the grid's font.</summary>
		public int GetPreferredRowHeight(bool includeSpanCells, bool addBottomGridline)
		{
			return this.Font.Height + 6 + (addBottomGridline ? 1 : 0);
		}

		/// <summary>Moves the current cell. In row mode, left and right move to the previous and next row.</summary>
		public void PerformAction(iGActions action)
		{
			if (Rows.Count == 0 || Cols.Count == 0)
				return;

			var cur = _view.CurrentCell;
			int row = cur == null ? -1 : cur.RowIndex;
			int col = cur == null ? 0 : cur.ColumnIndex;
			if (row < 0)
			{
				_view.CurrentCell = _view.Rows[0].Cells[0];
				return;
			}

			switch (action)
			{
				case iGActions.FocusCellUp:
					row--;
					break;
				case iGActions.FocusCellDown:
					row++;
					break;
				case iGActions.FocusCellLeft:
					if (_rowMode) row--; else col--;
					break;
				case iGActions.FocusCellRight:
					if (_rowMode) row++; else col++;
					break;
			}

			if (row >= 0 && row < Rows.Count && col >= 0 && col < Cols.Count)
				_view.CurrentCell = _view.Rows[row].Cells[col];
		}

		/// <summary>Starts editing the current cell.</summary>
		public void RequestEditCurCell()
		{
			if (_view.CurrentCell != null)
				_view.BeginEdit(true);
		}

		void ISupportInitialize.BeginInit()
		{
			BeginUpdate();
		}

		void ISupportInitialize.EndInit()
		{
			EndUpdate();
		}

		#endregion

		#region Overrides

		/// <inheritdoc />
		protected override void OnBackColorChanged(EventArgs e)
		{
			_view.BackgroundColor = this.BackColor;
			_view.DefaultCellStyle.BackColor = this.BackColor;
			base.OnBackColorChanged(e);
		}

		/// <inheritdoc />
		protected override void OnForeColorChanged(EventArgs e)
		{
			_view.DefaultCellStyle.ForeColor = this.ForeColor;
			base.OnForeColorChanged(e);
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_toolTip.Dispose();
			base.Dispose(disposing);
		}

		/// <inheritdoc />
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_view.Focus();
		}

		#endregion

		#region Model to view

		internal void OnColumnChanged(iGCol col)
		{
			SyncColumns();
		}

		internal void OnRowCountChanged()
		{
			SyncColumns();
			if (_view.Columns.Count == 0)
				return;
			if (Rows.Count == 0)
				_view.Rows.Clear();
			else
				_view.RowCount = Rows.Count;
			_view.Invalidate();
		}

		internal void OnRowRemoved(int index)
		{
			if (_view.Columns.Count > 0 && index < _view.Rows.Count)
				_view.Rows.RemoveAt(index);
			_view.Invalidate();
		}

		internal void OnRowTypeChanged(iGRow row)
		{
			if (row.Index < _view.Rows.Count)
			{
				_view.Rows[row.Index].Height = RowHeight(row);
				_view.InvalidateRow(row.Index);
			}
		}

		internal void OnRowHeightsChanged()
		{
			_view.RowTemplate.Height = DefaultRow.Height;
			foreach (iGRow row in Rows)
			{
				if (row.Type != iGRowType.Data && row.Index < _view.Rows.Count)
					_view.Rows[row.Index].Height = RowHeight(row);
			}
		}

		internal void InvalidateCell(iGCell cell)
		{
			if (cell.Row.Index < _view.RowCount && cell.ColIndex < _view.Columns.Count)
				_view.InvalidateCell(cell.ColIndex, cell.Row.Index);
		}

		internal int GetViewColumnWidth(iGCol col, int storedWidth)
		{
			int index = col.Index;
			return index >= 0 && index < _view.Columns.Count ? _view.Columns[index].Width : storedWidth;
		}

		internal bool IsRowSelected(iGRow row)
		{
			if (row.Index >= _view.Rows.Count)
				return false;
			var viewRow = _view.Rows[row.Index];
			return viewRow.Selected || (!_rowMode && viewRow.Cells.Cast<DataGridViewCell>().Any(c => c.Selected));
		}

		internal void SetRowSelected(iGRow row, bool selected)
		{
			SyncColumns();
			if (row.Index >= _view.Rows.Count)
				return;
			if (selected && !_view.MultiSelect)
				_view.ClearSelection();
			_view.Rows[row.Index].Selected = selected;
		}

		internal void EnsureRowVisible(iGRow row)
		{
			if (!_view.IsHandleCreated || row.Index >= _view.Rows.Count)
				return;
			int shown = System.Math.Max(1, _view.DisplayedRowCount(false));
			int first = _view.FirstDisplayedScrollingRowIndex;
			if (first >= 0 && row.Index >= first && row.Index < first + shown)
				return;
			_view.FirstDisplayedScrollingRowIndex = row.Index < first ? row.Index : System.Math.Max(0, row.Index - shown + 1);
		}

		internal void AutoWidthColumns()
		{
			SyncColumns();
			if (!_autoResizeCols && _view.Columns.Count > 0)
				_view.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}

		private int RowHeight(iGRow row)
		{
			return row.Type == iGRowType.Data ? DefaultRow.Height : DefaultAutoGroupRow.Height;
		}

		private void ApplySelectionSettings()
		{
			_view.SelectionMode = _rowMode ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
			_view.MultiSelect = _selectionMode == iGSelectionMode.MultiSimple || _selectionMode == iGSelectionMode.MultiExtended;
			bool noSelection = _selectionMode == iGSelectionMode.None;
			_view.DefaultCellStyle.SelectionBackColor = noSelection ? this.BackColor
				: _selCellsBackColor.IsEmpty ? SystemColors.Highlight : _selCellsBackColor;
			_view.DefaultCellStyle.SelectionForeColor = noSelection ? this.ForeColor
				: _selCellsForeColor.IsEmpty ? SystemColors.HighlightText : _selCellsForeColor;
		}

		/// <summary>
		/// Makes the view's columns match the grid's: the column type follows the column style
		/// (check box, drop-down list or text).
		/// </summary>
		private void SyncColumns()
		{
			if (_updateCount > 0)
				return;

			bool rowsMissing = _view.Columns.Count == 0 && Cols.Count > 0;
			for (int i = 0; i < Cols.Count; i++)
			{
				iGCol col = Cols[i];
				iGCellStyle style = col.CellStyle ?? DefaultCol.CellStyle;
				Type wanted = style?.Type == iGCellType.Check ? typeof(DataGridViewCheckBoxColumn)
					: style?.DropDownControl != null ? typeof(DataGridViewComboBoxColumn)
					: typeof(DataGridViewTextBoxColumn);

				DataGridViewColumn viewCol = i < _view.Columns.Count ? _view.Columns[i] : null;
				if (viewCol == null || viewCol.GetType() != wanted)
				{
					var newCol = (DataGridViewColumn)Activator.CreateInstance(wanted);
					if (viewCol == null)
					{
						_view.Columns.Add(newCol);
					}
					else
					{
						_view.Columns.Insert(i, newCol);
						_view.Columns.RemoveAt(i + 1);
					}
					viewCol = newCol;
				}

				viewCol.Name = col.Key;
				viewCol.HeaderText = col.Text;
				// A header click never sorts a column in this stub, and iGCol.SortType is stored
				// but never read; in iGrid.NET a header click sorts the column unless its SortType
				// is None.
				viewCol.SortMode = DataGridViewColumnSortMode.NotSortable;
				viewCol.MinimumWidth = col.MinWidth;
				viewCol.Width = col.StoredWidth;
				viewCol.FillWeight = System.Math.Max(1, col.StoredWidth);
				viewCol.AutoSizeMode = _autoResizeCols ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
				viewCol.Resizable = col.AllowSizing ? DataGridViewTriState.True : DataGridViewTriState.False;
				viewCol.HeaderCell.Style.Alignment = ToViewAlignment(col.ColHdrStyle?.TextAlign ?? iGContentAlignment.MiddleLeft);

				var combo = viewCol as DataGridViewComboBoxColumn;
				if (combo != null)
				{
					combo.DisplayStyleForCurrentCellOnly = true;
					FillComboItems(combo, style.DropDownControl);
					if (_watchedLists.Add(style.DropDownControl))
						style.DropDownControl.ItemsChanged += OnDropDownListChanged;
				}
			}
			while (_view.Columns.Count > Cols.Count)
				_view.Columns.RemoveAt(_view.Columns.Count - 1);

			if (rowsMissing && Rows.Count > 0)
				_view.RowCount = Rows.Count;
		}

		private static void FillComboItems(DataGridViewComboBoxColumn combo, iGDropDownList list)
		{
			combo.Items.Clear();
			foreach (var item in list.Items)
				combo.Items.Add(item.Text ?? string.Empty);
		}

		private void OnDropDownListChanged(object sender, EventArgs e)
		{
			if (_updateCount > 0)
				return;
			for (int i = 0; i < Cols.Count && i < _view.Columns.Count; i++)
			{
				var combo = _view.Columns[i] as DataGridViewComboBoxColumn;
				iGCellStyle style = Cols[i].CellStyle ?? DefaultCol.CellStyle;
				if (combo != null && style.DropDownControl == sender)
					FillComboItems(combo, style.DropDownControl);
			}
		}

		#endregion

		#region Style resolution

		private iGCellStyle ColStyle(int colIndex) => Cols[colIndex].CellStyle ?? DefaultCol.CellStyle;

		private T Resolve<T>(iGCell cell, int colIndex, Func<iGCellStyle, T> get, Func<T, bool> isSet, T fallback)
		{
			if (cell?.Style != null && isSet(get(cell.Style)))
				return get(cell.Style);
			iGCellStyle colStyle = ColStyle(colIndex);
			if (colStyle != null && isSet(get(colStyle)))
				return get(colStyle);
			return fallback;
		}

		private bool IsReadOnly(iGCell cell, int colIndex)
		{
			return Resolve(cell, colIndex, s => s.ReadOnly, v => v != iGBool.NotSet, iGBool.False) == iGBool.True;
		}

		private iGDropDownList DropDownList(iGCell cell, int colIndex)
		{
			return Resolve(cell, colIndex, s => s.DropDownControl, v => v != null, null);
		}

		private static DataGridViewContentAlignment ToViewAlignment(iGContentAlignment alignment)
		{
			return (DataGridViewContentAlignment)Enum.Parse(typeof(DataGridViewContentAlignment), alignment.ToString());
		}

		#endregion

		#region View events

		private void OnViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
				return;

			iGRow row = Rows[e.RowIndex];
			iGCell cell = row.PeekCell(e.ColumnIndex);
			object value = cell?.Value;

			if (row.Type != iGRowType.Data)
			{
				e.Value = e.ColumnIndex == 0 ? Convert.ToString(value) : null;
				return;
			}

			DataGridViewColumn viewCol = _view.Columns[e.ColumnIndex];
			if (viewCol is DataGridViewCheckBoxColumn)
			{
				e.Value = value is bool ? value : false;
				return;
			}
			if (viewCol is DataGridViewComboBoxColumn)
			{
				iGDropDownList list = DropDownList(cell, e.ColumnIndex);
				e.Value = list?.FindByValue(value)?.Text ?? list?.FindByText(Convert.ToString(value))?.Text;
				return;
			}

			string text = Convert.ToString(value);
			if (CellDynamicContents != null)
			{
				var args = new iGCellDynamicContentsEventArgs(e.RowIndex, e.ColumnIndex, text);
				CellDynamicContents(this, args);
				text = args.Text;
			}
			e.Value = text;
		}

		private void OnViewCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex >= Cols.Count)
				return;

			object newValue = e.Value;
			if (_view.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
			{
				iGCell current = Rows[e.RowIndex].PeekCell(e.ColumnIndex);
				iGCellStyle style = current?.Style?.DropDownControl != null ? current.Style : ColStyle(e.ColumnIndex);
				iGDropDownListItem item = style?.DropDownControl?.FindByText(Convert.ToString(e.Value));
				if (item != null && (style.TypeFlags & iGCellTypeFlags.ComboPreferValue) != 0)
					newValue = item.Value;
			}
			CommitEdit(e.RowIndex, e.ColumnIndex, newValue);
		}

		/// <summary>Stores an edited value unless a BeforeCommitEdit handler refuses it.</summary>
		private void CommitEdit(int rowIndex, int colIndex, object newValue)
		{
			var before = new iGBeforeCommitEditEventArgs(rowIndex, colIndex, newValue);
			BeforeCommitEdit?.Invoke(this, before);
			if (before.Result == iGEditResult.Cancel)
			{
				_view.InvalidateCell(colIndex, rowIndex);
				return;
			}

			Cells[rowIndex, colIndex].Value = before.NewValue;

			if (AfterCommitEdit != null)
			{
				// Handlers may remove rows, which the view refuses while it is still committing.
				var after = new iGAfterCommitEditEventArgs(rowIndex, colIndex);
				if (_view.IsHandleCreated)
					BeginInvoke((Action)(() => AfterCommitEdit?.Invoke(this, after)));
				else
					AfterCommitEdit(this, after);
			}
		}

		private void OnViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex < 0 || e.ColumnIndex >= Cols.Count)
				return;

			iGCell cell = Rows[e.RowIndex].PeekCell(e.ColumnIndex);
			Color foreColor = Resolve(cell, e.ColumnIndex, s => s.ForeColor, c => !c.IsEmpty, this.ForeColor);
			Color backColor = Resolve(cell, e.ColumnIndex, s => s.BackColor, c => !c.IsEmpty, this.BackColor);

			if (CellDynamicFormatting != null)
			{
				var args = new iGCellDynamicFormattingEventArgs(e.RowIndex, e.ColumnIndex, foreColor, backColor);
				CellDynamicFormatting(this, args);
				foreColor = args.ForeColor;
				backColor = args.BackColor;
			}

			e.CellStyle.ForeColor = foreColor;
			e.CellStyle.BackColor = backColor;
			e.CellStyle.Alignment = ToViewAlignment(Resolve(cell, e.ColumnIndex, s => s.TextAlign, a => a.HasValue, iGContentAlignment.MiddleLeft).Value);
			iGStringFormatFlags flags = Resolve(cell, e.ColumnIndex, s => s.TextFormatFlags, f => f != iGStringFormatFlags.None, iGStringFormatFlags.None);
			e.CellStyle.WrapMode = (flags & iGStringFormatFlags.NoWrap) != 0 ? DataGridViewTriState.False : DataGridViewTriState.NotSet;
			Font font = Resolve(cell, e.ColumnIndex, s => s.Font, f => f != null, null);
			if (font != null)
				e.CellStyle.Font = font;
		}

		private void OnViewCellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			// The tooltip of the cell under the mouse comes from RequestCellToolTipText.
			string text = string.Empty;
			if (RequestCellToolTipText != null && e.RowIndex >= 0 && e.RowIndex < Rows.Count && e.ColumnIndex >= 0 && e.ColumnIndex < Cols.Count)
			{
				var args = new iGRequestCellToolTipTextEventArgs(e.RowIndex, e.ColumnIndex);
				RequestCellToolTipText(this, args);
				text = args.Text ?? string.Empty;
			}
			_toolTip.SetToolTip(_view, text);
			if (text.Length > 0)
				_toolTip.Show(text, _view);
		}

		private void OnViewCellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			_toolTip.SetToolTip(_view, string.Empty);
			_toolTip.Hide(_view);
		}

		private void OnViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex < 0 || e.ColumnIndex >= Cols.Count)
				return;
			iGRow row = Rows[e.RowIndex];
			if (row.Type != iGRowType.Data || IsReadOnly(row.PeekCell(e.ColumnIndex), e.ColumnIndex))
				e.Cancel = true;
		}

		private void OnViewCurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Check box and list choices are stored at once, not when the cell is left.
			var cur = _view.CurrentCell;
			if (_view.IsCurrentCellDirty && (cur is DataGridViewCheckBoxCell || cur is DataGridViewComboBoxCell))
				_view.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void OnViewRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || Cols.Count == 0)
				return;
			iGRow row = Rows[e.RowIndex];
			if (row.Type == iGRowType.Data)
				return;

			// A group row shows its first cell's text and image across the whole row.
			iGCell cell = row.PeekCell(0);
			bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
			Color back = selected ? _view.DefaultCellStyle.SelectionBackColor
				: Resolve(cell, 0, s => s.BackColor, c => !c.IsEmpty, SystemColors.Control);
			Color fore = selected ? _view.DefaultCellStyle.SelectionForeColor
				: Resolve(cell, 0, s => s.ForeColor, c => !c.IsEmpty, this.ForeColor);

			var bounds = new Rectangle(e.RowBounds.Left + (_view.RowHeadersVisible ? _view.RowHeadersWidth : 0), e.RowBounds.Top,
				_view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Sum(c => c.Width) - _view.HorizontalScrollingOffset, e.RowBounds.Height);
			using (var brush = new SolidBrush(back))
				e.Graphics.FillRectangle(brush, bounds);
			int x = bounds.Left + 4;
			ImageList images = Resolve(cell, 0, s => s.ImageList, l => l != null, ImageList);
			if (cell != null && cell.ImageIndex >= 0 && images != null && cell.ImageIndex < images.Images.Count)
			{
				Image image = images.Images[cell.ImageIndex];
				e.Graphics.DrawImage(image, x, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
				x += image.Width + 4;
			}
			Font font = Resolve(cell, 0, s => s.Font, f => f != null, this.Font);
			TextRenderer.DrawText(e.Graphics, Convert.ToString(cell?.Value), font,
				new Rectangle(x, bounds.Top, System.Math.Max(0, bounds.Right - x), bounds.Height), fore,
				TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			e.Handled = true;
		}

		private void OnViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= Rows.Count || e.ColumnIndex < 0 || e.ColumnIndex >= Cols.Count)
				return;
			iGCell cell = Rows[e.RowIndex].PeekCell(e.ColumnIndex);
			ImageList images = Resolve(cell, e.ColumnIndex, s => s.ImageList, l => l != null, ImageList);
			if (cell == null || images == null || cell.ImageIndex < 0 || cell.ImageIndex >= images.Images.Count)
				return;

			// Image cells: the image at the left, the text after it.
			bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
			e.PaintBackground(e.CellBounds, selected);
			Image image = images.Images[cell.ImageIndex];
			e.Graphics.DrawImage(image, e.CellBounds.Left + 2, e.CellBounds.Top + (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height);
			var textBounds = new Rectangle(e.CellBounds.Left + image.Width + 6, e.CellBounds.Top,
				System.Math.Max(0, e.CellBounds.Width - image.Width - 8), e.CellBounds.Height);
			TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, textBounds,
				selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			e.Handled = true;
		}

		#endregion

		/// <summary>
		/// The DataGridView that shows the grid: virtual mode, no user-added rows, key and
		/// selection events handed on to the iGrid.
		/// </summary>
		private sealed class GridView : DataGridView
		{
			public GridView(iGrid owner)
			{
				this.DoubleBuffered = true;
				this.VirtualMode = true;
				this.AllowUserToAddRows = false;
				this.AllowUserToDeleteRows = false;
				this.AllowUserToResizeRows = false;
				// The user can never drag a column to a new place in this stub, whatever
				// iGCol.AllowMoving holds; iGrid.NET lets the user drag a column whose AllowMoving
				// is true.
				this.AllowUserToOrderColumns = false;
				this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
				this.RowHeadersVisible = false;
				this.BorderStyle = BorderStyle.None;
				this.ShowCellToolTips = false;
				this.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;

				this.CellValueNeeded += owner.OnViewCellValueNeeded;
				this.CellValuePushed += owner.OnViewCellValuePushed;
				this.CellFormatting += owner.OnViewCellFormatting;
				this.CellMouseEnter += owner.OnViewCellMouseEnter;
				this.CellMouseLeave += owner.OnViewCellMouseLeave;
				this.CellBeginEdit += owner.OnViewCellBeginEdit;
				this.CurrentCellDirtyStateChanged += owner.OnViewCurrentCellDirtyStateChanged;
				this.RowPrePaint += owner.OnViewRowPrePaint;
				this.CellPainting += owner.OnViewCellPainting;
				this.SelectionChanged += (s, e) => owner.SelectionChanged?.Invoke(owner, EventArgs.Empty);
				this.KeyDown += (s, e) => owner.OnKeyDown(e);
				this.KeyUp += (s, e) => owner.OnKeyUp(e);
				this.KeyPress += (s, e) => owner.OnKeyPress(e);
				this.DataError += (s, e) => e.ThrowException = false;
			}
		}
	}
}
