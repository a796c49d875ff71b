/*
 * Binds worksheet columns to language codes. LoadExcelFile clears the control, reads up to
 * LoadedRowCount rows on a task that the caller blocks on, then finds the first row with any text,
 * fills the grid with one row per non-empty column and tries to detect language codes in that
 * first row. Grid column 0 shows the column name and keeps the ExcelColumn in AuxValue; column 1
 * holds a code chosen from a shared drop-down, where "" means unassigned. _previewData,
 * _previewDataInit and _firstNonEmptyRowIndex are the state every step reads. Selecting a grid row
 * fills the sample list, and the header checkbox renames columns and shifts the samples.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.Languages;
using JaldeNia.Office.Excel;
using JaldeNia.UI;

namespace TME
{
    // this control is used for binding excel worksheet columns to known languages

    public partial class XlColumnSelector : UserControl
    {

        /// <summary>
        /// Shared by both column-1 cell styles. Each item's value is a language code and its text
        /// is a localized name. FillSupportedLanguages rebuilds the items, starting with a "" entry
        /// for "not selected".
        /// </summary>
        private iGDropDownList _languageSelector = new iGDropDownList();
        /// <summary>
        /// Replaced by a fresh instance on every Clear and every load, so callers holding the old
        /// LoadedData reference keep the old object.
        /// </summary>
        private ExcelData _previewData = new ExcelData();
        /// <summary>
        /// True only when the last CreateFromFile call returned true; most members return early or
        /// throw while it is false.
        /// </summary>
        private bool _previewDataInit = false;
        /// <summary>
        /// -1 means no data has been scanned yet or every loaded cell is empty.
        /// </summary>
        private int _firstNonEmptyRowIndex = -1;
        /// <summary>
        /// -1 loads every row; any positive value caps the rows read.
        /// </summary>
        private int _loadedRowCount = 50;
        /// <summary>
        /// Base style that the four column styles are cloned from in InitializeUi.
        /// </summary>
        private iGCellStyle _defaultCellStyle = new iGCellStyle(true);
        /// <summary>
        /// The language styles mark rows that have a code, and the default styles mark unassigned
        /// rows; SetRowColor switches between the two pairs.
        /// </summary>
        private iGCellStyle _languageColumnStyleCol1;
        private iGCellStyle _languageColumnStyleCol2;
        private iGCellStyle _defaultColumnStyleCol1;
        private iGCellStyle _defaultColumnStyleCol2;
        private IBasicLanguageInfoProvider _languageInfoProvider;
        /// <summary>
        /// Kept in fields because LoadDataAsync takes no arguments and reads them on the task.
        /// </summary>
        private string _workBookPath;
        private string _workSheetName;
        /// <summary>
        /// Set while LoadData unchecks the header box, so OnCheckboxCheckedChanged does nothing
        /// during that reset.
        /// </summary>
        private bool _suppressEvents;

        public XlColumnSelector()
        {
            // UI event handlers must be set AFTER calls to InitializeUi and LocalizeUi
            InitializeComponent();
            LocalizeUi();
            InitializeUi();
            // Handlers are attached after InitializeUi, so its Checked = false does not run
            // OnCheckboxCheckedChanged before any data exists.
            ctlColumnGrid.KeyDown += this.ctlColumnGrid_KeyDown;
            chkFirstRowIsHeader.CheckedChanged += OnCheckboxCheckedChanged;
            // Stays hidden until LoadData shows it for the duration of a load.
            pnlProgress.Visible = false;
        }

        // event indicates that data were requested and finished loading synchronously
        public event System.EventHandler<EventArgs> DataLoaded;

        // set this property after the file was selected so this can handle languages
        public IBasicLanguageInfoProvider LanguageInfoProvider
        {
            get
            {
                return _languageInfoProvider;
            }
            set
            {
                _languageInfoProvider = value;
                // Refills the drop-down before detection so that the detected codes have matching
                // items.
                FillSupportedLanguages();
                // Detection returns early when nothing is loaded, so the provider can be set
                // before or after loading.
                AnalyzeFirstRow();
            }
        }

        // get the worksheet name that was used for reading the data
        public string LoadedWorksheetName
        {
            get
            {
                // Empty string whenever the last load failed or nothing was loaded.
                if (this._previewDataInit && this._previewData != null)
                {
                    return this._previewData.LoadedWorksheetName;
                }

                return string.Empty;
            }
        }

        // get the loaded excel data
        public ExcelData LoadedData
        {
            get
            {
                return this._previewData;
            }
        }

        // get the index of the not empty row
        // return value corresponds to the row header
        public int FirstNonemptyRowIndex
        {
            get
            {
                // Valid only after a successful load.
                if (!this._previewDataInit || this._previewData == null)
                {
                    throw new InvalidOperationException("Data was not loaded.");
                }

                // Clamps the position. -1 becomes row 0, and a value past the end becomes the last
                // row.
                int index = this._firstNonEmptyRowIndex;
                if (index == -1)
                    index = 0;
                else if (index >= this._previewData.Rows.Count)
                    index = this._previewData.Rows.Count - 1;

                // Returns that row object's own Index value rather than its position in Rows.
                return this._previewData.Rows[index].Index;
            }

        }

        // get language to excel column mappings
        public List<ColumnLanguageMapping> GetLanguageMappings()
        {
            List<ColumnLanguageMapping> output = new List<ColumnLanguageMapping>();
            // Returns an empty list until a load succeeds.
            if (this._previewDataInit && _previewData != null)
            {
                foreach (iGRow row in this.ctlColumnGrid.Rows)
                {
                    ExcelColumn excelColumn = row.Cells[0].AuxValue as ExcelColumn;
                    if (excelColumn != null)
                    {
                        // Cell 1 always holds a string, because FillUi sets "" and the drop-down
                        // values are codes or "". Rows left at "" produce no mapping.
                        string LangCode = row.Cells[1].Value.ToString();
                        if (!string.IsNullOrEmpty(LangCode))
                        {
                            output.Add(new ColumnLanguageMapping
                            {
                                ColumnIndex = excelColumn.Index,
                                LanguageCode = LangCode
                            });
                        }
                    }
                }
            }

            return output;
        }

        // get true, if the user checked the header checkbox
        public bool FirstRowHasColumnNames
        {
            get
            {
                // May be true without a click, because AnalyzeFirstRow checks the box when it
                // detects a language.
                return this.chkFirstRowIsHeader.Checked;
            }
        }

        // set/get maximum number of rows to load for preview
        // setting the a higher value will slow the loading process noticeably !!!!
        public int LoadedRowCount
        {
            get
            {
                return this._loadedRowCount;
            }
            
            set
            {
                // Accepts -1 or any positive number; 0 and values below -1 throw. The new value
                // applies from the next load.
                if (value == 0 || value < -1)
                    throw new ArgumentNullException("value");
                this._loadedRowCount = value;
            }
        }


        // events

        protected virtual void OnDataLoaded(EventArgs e)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // handler list.
            EventHandler<EventArgs> handler = this.DataLoaded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        // get the rectangle with the buttom bounds of the listbox together with the rest of the controls
        private Rectangle GetControlsBoundingRectangle()
        {
            // The rectangle runs from the checkbox's top-left corner to the grid's bottom edge.
            int top = chkFirstRowIsHeader.Top;
            int left = chkFirstRowIsHeader.Left;
            // The right edge extends to the sample list only while that list is visible, so the
            // progress box is centred over what is shown.
            int right = lstDataPreview.Visible ? this.lstDataPreview.Right : this.ctlColumnGrid.Right;
            int bottom = ctlColumnGrid.Bottom;
            // The width is measured from the grid's left edge; OnLayout places both the grid and
            // the checkbox at x = 4.
            return new Rectangle(left, top, right - ctlColumnGrid.Left, bottom - top);
        }

        /// <summary>
        /// Centres the first Label inside the panel, then centres the panel in the rectangle.
        /// Example: rectangle left 4, right 604, panel width 200 gives X = 4 + (600 - 200) / 2 =
        /// 204.
        /// </summary>
        private void ResizeProgressBox(Panel panel, Rectangle boundingRectange)
        {
            if (panel == null)
            {
                throw new ArgumentNullException("panel");
            }

            // set label dimensions and move to the center
            foreach (Control control in panel.Controls)
            {
                Label lblWait = control as Label;
                if (lblWait != null)
                {
                    // AutoSize is applied first so that Width and Height match the text before
                    // they are used for centring.
                    lblWait.AutoSize = true;
                    lblWait.Left = (panel.ClientSize.Width - lblWait.Width) / 2;
                    lblWait.Top = (panel.ClientSize.Height - lblWait.Height) / 2;
                    // Only the first label found is centred.
                    break;
                }
            }

            // move to the center of the bounding cell            
            Point pnlPos = panel.Location;
            pnlPos.X = boundingRectange.Left + (boundingRectange.Right - boundingRectange.Left - panel.Width) / 2;
            pnlPos.Y = boundingRectange.Top + (boundingRectange.Bottom - boundingRectange.Top - panel.Height) / 2; ;
            panel.Location = pnlPos;
        }

        /// <summary>
        /// Recentres the panel only when showing it. Both showing and hiding set the four input
        /// controls' Enabled to the opposite of show.
        /// </summary>
        private void ShowHideProgressBox(Panel panel, Rectangle boundingRectange, bool show)
        {
            if (show == true)
            {
                // center the progress panel above the controls
                Point pnlPos = panel.Location;
                pnlPos.X = boundingRectange.Left + (boundingRectange.Right - boundingRectange.Left - panel.Width) / 2;
                pnlPos.Y = boundingRectange.Top + (boundingRectange.Bottom - boundingRectange.Top - panel.Height) / 2;
                panel.Location = pnlPos;
            }
            // block input
            this.chkFirstRowIsHeader.Enabled = !show;
            this.ctlColumnGrid.Enabled = !show;
            this.lblDataPreview.Enabled = !show;
            this.lstDataPreview.Enabled = !show;
            panel.Visible = show;
        }

        // read data and analyze
        public bool LoadExcelFile(string filePath, string sheetName)
        {
            // Returns whether the preview data were read successfully.
            return this.LoadData(filePath, sheetName);
        }

        // a proxy for the wide method for backward compatibility
        public bool LoadExcelFile(string filePath)
        {
            // The empty sheet name is passed on to the load as the sheet to read.
            return this.LoadExcelFile(filePath, string.Empty);
        }

        public void Clear()
        {
            // Resets the data and the flag first, so every later step sees an unloaded state.
            // _firstNonEmptyRowIndex is left as it is until FindFirstNonEmptyRow resets it.
            this._previewData = new ExcelData();
            this._previewDataInit = false;
            if (lstDataPreview.Items.Count > 0)
            {
                lstDataPreview.Items.Clear();
            }
            if (ctlColumnGrid.Rows.Count > 0)
            {
                ctlColumnGrid.Rows.Clear();
            }
            this.lblDataPreview.Visible = false;
            this.lstDataPreview.Visible = false;
            // Unchecking the box here raises OnCheckboxCheckedChanged; UpdateColumnNames returns
            // at once because the flag is already false.
            chkFirstRowIsHeader.Checked = false;
            if (this.pnlProgress.Visible == true)
            {
                ShowHideProgressBox(this.pnlProgress, GetControlsBoundingRectangle(), false);
            }
        }

        private bool LoadData(string filePath, string sheetName)
        {
            // Clear runs before the argument checks, so a call that throws still leaves the
            // control emptied.
            this.Clear();
            // A null or empty path throws; a null sheet name throws, but an empty sheet name is
            // allowed.
            if (filePath == null) throw new ArgumentNullException("filePath");
            if (filePath == string.Empty) throw new ArgumentNullException("filePath");
            if (sheetName == null) throw new ArgumentNullException("sheetName");
            if (chkFirstRowIsHeader.Checked == true)
            {
                this._suppressEvents = true;
                chkFirstRowIsHeader.Checked = false;
                this._suppressEvents = false;
            }

            // Written before the task starts, because LoadDataAsync reads these fields.
            this._workBookPath = filePath;
            this._workSheetName = sheetName;

            // show the loading screen and block input
            ShowHideProgressBox(this.pnlProgress, GetControlsBoundingRectangle(), true);

            // wait until the background loading is finished
            Task t = new Task(LoadDataAsync);
            try
            {
                // Wait blocks the calling thread until GetPreviewData finishes. Any exception from
                // the task reaches this point wrapped in an AggregateException.
                t.Start();
                t.Wait();
            }
            catch (AggregateException ae)
            {
                // A COMException is thrown again and leaves LoadData at once, so DataLoaded is not
                // raised. Other exceptions are swallowed; the flag then stays false and the method
                // returns false.
                foreach (var ex in ae.InnerExceptions)
                {
                    // handle COMExceptions - dialogs are shown in XlFileSelector
                    if (ex is System.Runtime.InteropServices.COMException) throw ex;
                    // other exceptions are ignored
                }
            }
            finally
            {
                // Runs even when a COMException propagates, so input is always re-enabled and the
                // panel hidden.
                ShowHideProgressBox(this.pnlProgress, GetControlsBoundingRectangle(), false);
            }

            // Order matters. FillUi creates the grid rows that AnalyzeFirstRow writes codes into,
            // and AnalyzeFirstRow needs the index found here. After a failed load, each step
            // returns early or hides the preview.
            this.FindFirstNonEmptyRow();
            this.FillUi();
            this.AnalyzeFirstRow();

            // notify subscribers
            OnDataLoaded(new EventArgs());
            // DataLoaded has already fired by this point, whether or not the read succeeded, so
            // subscribers should check this result or LoadedData.
            return this._previewDataInit;
        }

        private void LoadDataAsync()
        {
            // Runs on a thread-pool thread and replaces _previewData and _previewDataInit there.
            // LoadData reads them only after Wait returns.
            GetPreviewData(this._workBookPath, this._workSheetName, this._loadedRowCount);
        }

        private void LocalizeUi()
        {
            // Resource strings replace the designer texts.
            lblProgress.Text = Properties.Resources.XlColumnSelector_WaitText;
            lblDataPreview.Text = Properties.Resources.XlColumnSelector_ColumnTextPreview;
            chkFirstRowIsHeader.Text = Properties.Resources.XlColumnSelector_FirstRowIsHeader;
        }

        // fill the supported languages
        // a language from this list can be applied to the excel columns
        private void FillSupportedLanguages()
        {
            // The "" value is the "not selected" entry that GetLanguageMappings and SetRowColor
            // treat as unassigned.
            _languageSelector.Items.Clear();
            _languageSelector.Items.Add("", Properties.Resources.XlColumnSelector_LanguageNotSelectedValue);
            if (_languageInfoProvider != null)
            {
                IEnumerable<IBasicLanguageInfo> supportedLanguages = _languageInfoProvider.GetAll();
                if (supportedLanguages != null)
                {
                    // a lot of hassle just to get the languages sorted (by localized name)
                    SortedDictionary<string, Tuple<string, string>> languageDict = new SortedDictionary<string, Tuple<string, string>>(StringComparer.CurrentCultureIgnoreCase);
                    foreach (IBasicLanguageInfo language in supportedLanguages)
                    {
                        string localName = TermAppResourceHelpers.GetLocalizedLanguageName(language.Code, true, TermAppCatTool.None, language.Name);
                        languageDict.Add(localName, new Tuple<string, string>(language.Code, localName));
                    }

                    foreach (KeyValuePair<string, Tuple<string, string>> pair in languageDict)
                    {
                        // The item's value is the code and its display text is the localized name.
                        _languageSelector.Items.Add(pair.Value.Item1, pair.Value.Item2);
                    }
                }
            }
        }

        // prepare ui once, called in constructor
        private void InitializeUi()
        {
            // don't allow to select rows
            ctlColumnGrid.RowMode = true;
            // These grid handlers are attached here, before the constructor adds its own.
            ctlColumnGrid.SelectionChanged += this.OnColumnGridSelectionChanged;
            ctlColumnGrid.AfterCommitEdit += this.OnColumnGridAfterCommitEdit;

            // Every style cloned below inherits this top-left alignment.
            this._defaultCellStyle.TextAlign = iGContentAlignment.TopLeft;

            // Column 0 styles are read-only; column 1 styles open the shared drop-down, with
            // ComboPreferValue set. The language pair differs only by blue text on the Info
            // background.
            this._defaultColumnStyleCol1 = _defaultCellStyle.Clone();
            this._defaultColumnStyleCol1.ReadOnly = iGBool.True;
            this._defaultColumnStyleCol2 = _defaultCellStyle.Clone();
            this._defaultColumnStyleCol2.DropDownControl = _languageSelector;
            this._defaultColumnStyleCol2.TypeFlags = iGCellTypeFlags.ComboPreferValue;
            
            this._languageColumnStyleCol1 = _defaultCellStyle.Clone();
            this._languageColumnStyleCol1.ForeColor = Color.Blue;
            this._languageColumnStyleCol1.BackColor = SystemColors.Info;
            this._languageColumnStyleCol1.ReadOnly = iGBool.True;
            this._languageColumnStyleCol2 = _defaultCellStyle.Clone();
            this._languageColumnStyleCol2.ForeColor = Color.Blue;
            this._languageColumnStyleCol2.BackColor = SystemColors.Info;
            this._languageColumnStyleCol2.DropDownControl = _languageSelector;
            this._languageColumnStyleCol2.TypeFlags = iGCellTypeFlags.ComboPreferValue;            

            // Placeholder "not selected" item so the drop-down is usable before a provider is set;
            // FillSupportedLanguages clears it and adds it again.
            _languageSelector.Items.Add("", Properties.Resources.XlColumnSelector_LanguageNotSelectedValue);
            
            // setup columns

            try
            {
                // BeginUpdate and EndUpdate sit in try/finally, so the grid resumes drawing even
                // if column setup throws.
                this.ctlColumnGrid.BeginUpdate();

                // Example: a client width of 304 and a 17-pixel scroll bar give 283, so the
                // columns get 113 (283 × 0.4 = 113.2) and 170 (169.8).
                int totalWidth = this.ctlColumnGrid.ClientRectangle.Width - this.ctlColumnGrid.VScrollBar.Width - 4;

                iGCol col = this.ctlColumnGrid.Cols.Add("name", Properties.Resources.XlColumnSelector_ColumnNameCol);
                col.CellStyle = this._defaultColumnStyleCol1;
                col.SortType = iGSortType.None;
                col.AllowMoving = false;
                col.AllowGrouping = false;
                col.MinWidth = 60;
                col.Width = Convert.ToInt32(totalWidth * 0.4);

                iGCol langCol = this.ctlColumnGrid.Cols.Add("lang", Properties.Resources.XlColumnSelector_TermLanguageCol);
                langCol.CellStyle = this._defaultColumnStyleCol2;
                langCol.SortType = iGSortType.None;
                langCol.AllowMoving = false;
                langCol.AllowGrouping = false;
                langCol.MinWidth = 120;
                langCol.Width = Convert.ToInt32(totalWidth * 0.6);
            }
            finally
            {
                this.ctlColumnGrid.EndUpdate();
            }

            // set some other reasonably looking settings
            ctlColumnGrid.DefaultRow.Height = ctlColumnGrid.GetPreferredRowHeight(true, true);
            // automatically switches off when user updates cell sizes the first time
            ctlColumnGrid.AutoResizeCols = true;

            // clear the content of the label and the listbox
            chkFirstRowIsHeader.Checked = false;
            // The sample label and list stay hidden until FillUi has data to show.
            lstDataPreview.Items.Clear();
            lstDataPreview.Visible = false;
            lblDataPreview.Visible = false;
        }

        /// <summary>
        /// Cell 1 must hold a non-null value, because its ToString decides which style pair
        /// applies. A null row is ignored.
        /// </summary>
        private void SetRowColor(iGRow row)
        {
            if (row == null)
                return;
            if (string.IsNullOrEmpty(row.Cells[1].Value.ToString()))
            {
                row.Cells[0].Style = this._defaultColumnStyleCol1;
                row.Cells[1].Style = this._defaultColumnStyleCol2;
            }
            else
            {
                row.Cells[0].Style = this._languageColumnStyleCol1;
                row.Cells[1].Style = this._languageColumnStyleCol2;
            }
        }

        // previewRows : number of rows to load, -1 loads all rows
        private bool GetPreviewData(string filePath, string workSheetName = "", int previewRows = 50)
        {
            // Resetting before the read means a failure leaves an empty object and a false flag.
            this._previewData = new ExcelData();
            this._previewDataInit = false;

            // sanity check, 1 is strongly suggested
            if (previewRows < 1 && previewRows != -1) throw new ArgumentNullException("previewRows");

            // If CreateFromFile throws, result stays false and so does the flag. If
            // CheckEmptyColumns throws after a successful read, the flag is already set to true by
            // the finally block.
            bool result = false;
            try
            {
                result = this._previewData.CreateFromFile(filePath, workSheetName, previewRows);
                if (result == true)
                {
                    // FillUi then filters columns with HasValues and GetNonEmptyColumnCount.
                    this._previewData.CheckEmptyColumns();
                }
            }
            finally
            {
                this._previewDataInit = result;
            }
            return result;
        }

        // fill the content of the UI, _previewDataInit == true
        private void FillUi()
        {
            // clear previous loaded content
            if (lstDataPreview.Items.Count > 0)
            {
                lstDataPreview.Items.Clear();
            }
            if (ctlColumnGrid.Rows.Count > 0)
            {
                ctlColumnGrid.Rows.Clear();
            }

            // With no usable columns, the grid stays empty and the sample area stays hidden.
            if (_previewDataInit == false || _previewData.Columns.Count == 0 || _previewData.GetNonEmptyColumnCount() == 0)
            {
                lblDataPreview.Visible = false;
                lstDataPreview.Visible = false;
                return;
            }

            try
            {
                this.ctlColumnGrid.BeginUpdate();
                // number of used columns
                ctlColumnGrid.Rows.Count = _previewData.GetNonEmptyColumnCount();

                int newIndex = 0;
                for (int i = 0; i < _previewData.Columns.Count; i++)
                {
                    ExcelColumn column = _previewData.Columns[i];
                    if (column.HasValues == true)
                    {
                        iGCell cell = ctlColumnGrid.Cells[newIndex, 0];
                        cell.Value = column.Name;
                        // AuxValue keeps the ExcelColumn so that later code can map a grid row
                        // back to its sheet column through Index or ArrayIndex.
                        cell.AuxValue = column;
                        // "" marks the row as unassigned and keeps the later ToString calls on
                        // cell 1 valid.
                        ctlColumnGrid.Cells[newIndex, 1].Value = "";
                        this.SetRowColor(ctlColumnGrid.Rows[newIndex]);
                        newIndex++;
                    }
                }
            }
            finally
            {
                this.ctlColumnGrid.EndUpdate();
            }

            // select the first cell by default!
            if (ctlColumnGrid.Rows.Count > 0)
            {
                // Selects a column in advance so that the sample list has something to preview.
                ctlColumnGrid.Rows[0].Selected = true;
            }

            lblDataPreview.Visible = true;
            lstDataPreview.Visible = true;
        }

        // update cell[0].Values (the column names)
        // use the first non-empty row as header when requested
        private void UpdateColumnNames(bool firstRowIsHeader)
        {
            // Does nothing until a load has succeeded.
            if (this._previewDataInit == false)
                return;

            int firstNonEmptyRowIndex = this._firstNonEmptyRowIndex;
            // Header mode is used only when a non-empty row exists inside Rows; otherwise every
            // column gets its default name.
            if (firstNonEmptyRowIndex == -1 || firstNonEmptyRowIndex >= this._previewData.Rows.Count)
                firstRowIsHeader = false;

            try
            {
                this.ctlColumnGrid.BeginUpdate();

                string newColumnName = string.Empty;
                foreach (iGRow row in this.ctlColumnGrid.Rows)
                {
                    ExcelColumn excelColumn = row.Cells[0].AuxValue as ExcelColumn;
                    if (excelColumn != null)
                    {
                        if (firstRowIsHeader == false)
                        {
                            // default name
                            newColumnName = excelColumn.Name;
                        }
                        else
                        {
                            // replace default name with value from the first non-empty row
                            object cellValue = this._previewData.Rows[this._firstNonEmptyRowIndex].CellValues[excelColumn.ArrayIndex];
                            // An empty header cell falls back to the default name. Example: header
                            // cells "en", "" and "de" give the names en, the second column's
                            // default name, and de.
                            if (cellValue == null || cellValue.ToString() == string.Empty)
                            {
                                // put default name in case of empty cells
                                newColumnName = excelColumn.Name;
                            }
                            else
                            {
                                newColumnName = cellValue.ToString();
                            }
                        }

                        // Only the name in cell 0 changes; any code already in cell 1 is kept.
                        row.Cells[0].Value = newColumnName;
                    }
                }

            }
            finally
            {
                this.ctlColumnGrid.EndUpdate();
            }
        }

        // assing languages to columns based on content of first non-empty row, only the first occurence is assigned
        private void AnalyzeFirstRow()
        {
            // Returns when there is no data, no non-empty row or no provider.
            if (this._previewDataInit == false || this._previewData.Columns.Count == 0)
                return;
            if (this._firstNonEmptyRowIndex == -1 || this._firstNonEmptyRowIndex >= this._previewData.Rows.Count)
                return;
            if (_languageInfoProvider == null)
                return;

            // first check that at least one term in the row matches
            bool hasMatch = false;
            // The first pass scans every sheet column, including empty ones, calling FindSingle
            // with true and stopping at the first hit. With no hit, the grid and the checkbox stay
            // as they are.
            for (int colIndex = 0; colIndex < this._previewData.Columns.Count; colIndex++)
            {
                string currentSymbol = this._previewData.Rows[this._firstNonEmptyRowIndex].CellValueString(colIndex);
                if (!string.IsNullOrEmpty(currentSymbol))
                {
                    var lang = _languageInfoProvider.FindSingle(currentSymbol, true, ttBasicLanguageSearchFields.All);
                    if (lang != null)
                    {
                        hasMatch = true;
                        break;
                    }
                }
            }

            if (!hasMatch)
                return;

            try
            {
                this.ctlColumnGrid.BeginUpdate();
                foreach (iGRow row in this.ctlColumnGrid.Rows)
                {
                    ExcelColumn excelColumn = row.Cells[0].AuxValue as ExcelColumn;
                    if (excelColumn != null)
                    {
                        string currentSymbol = this._previewData.Rows[this._firstNonEmptyRowIndex].CellValueString(excelColumn.ArrayIndex);
                        if (!string.IsNullOrEmpty(currentSymbol))
                        {
                            // The second pass calls FindSingle with false and covers only the
                            // columns shown in the grid. Columns without a match keep their
                            // current value.
                            var lang = _languageInfoProvider.FindSingle(currentSymbol, false, ttBasicLanguageSearchFields.All);
                            if (lang != null)
                            {
                                // just set the code, named terms are also present in languageSelector
                                row.Cells[1].Value = lang.Code;
                                this.SetRowColor(row);
                            }
                        }
                    }
                }
            }
            finally
            {
                this.ctlColumnGrid.EndUpdate();
            }

            // If the box was unchecked, this raises OnCheckboxCheckedChanged, which renames the
            // columns from the header row and moves the samples down one row.
            this.chkFirstRowIsHeader.Checked = true;
        }

        // find the index of the first row that has at least one non-empty cell
        private void FindFirstNonEmptyRow()
        {
            // Reset first, so -1 remains when nothing is loaded or every cell is empty.
            _firstNonEmptyRowIndex = -1;
            if (this._previewDataInit == false)
                return;
            if (this._previewData.Columns.Count == 0)
                return;

            // Scans row by row and returns at the first row with any non-empty cell. Example: rows
            // 0 and 1 blank and row 2 with text in any column gives 2.
            for (int rowIndex = 0; rowIndex < this._previewData.Rows.Count; rowIndex++)
            {
                for (int colIndex = 0; colIndex < this._previewData.Columns.Count; colIndex++)
                {
                    if (!string.IsNullOrEmpty(this._previewData.Rows[rowIndex].CellValueString(colIndex)))
                    {
                        _firstNonEmptyRowIndex = rowIndex;
                        return;
                    }
                }
            }
        }

        // clear and fill the listbox with the values of the selected column
        // use _firstNonEmptyRowIndex as starting point
        private void UpdatePreviewRowsList()
        {
            // Without a selected row the list is left as it is, not cleared.
            if (ctlColumnGrid.SelectedRows.Count > 0)
            {
                lstDataPreview.Items.Clear();
                if (this._previewDataInit == false)
                    return;

                // selected row index = column index
                ExcelColumn column = ctlColumnGrid.SelectedRows[0].Cells[0].AuxValue as ExcelColumn;
                // no error message, just do nothing
                if (column != null)
                {
                    // Starts at the first non-empty row, or row 0 when there is none, skips one
                    // more row in header mode, and clamps to the last row. Example: first
                    // non-empty row 2 with the header box checked starts at 3.
                    int startRow = _firstNonEmptyRowIndex;
                    if (startRow < 0) startRow = 0;
                    if (chkFirstRowIsHeader.Checked == true)
                    {
                        startRow++;
                    }
                    if (startRow >= this._previewData.Rows.Count)
                        startRow = this._previewData.Rows.Count - 1;

                    int numberObjectsToDisplay = 100;
                    // The bound is an absolute row position, not a count from startRow. Example:
                    // startRow 3 with 50 rows loaded shows rows 3 to 49, which is 47 items.
                    int maxRows = Math.Min(numberObjectsToDisplay, this._previewData.Rows.Count);

                    for (int i = startRow; i < maxRows; i += 1)
                    {
                        // A null cell appears as an empty line.
                        lstDataPreview.Items.Add(this._previewData.Rows[i].CellValues[column.ArrayIndex] ?? string.Empty);
                    }
                }
            }
        }

        private void OnCheckboxCheckedChanged(System.Object sender, EventArgs e)
        {
            // Ignored while LoadData resets the checkbox.
            if (this._suppressEvents == true)
                return;
            // Renames first, then refreshes the samples so the header row is skipped or included
            // to match.
            UpdateColumnNames(chkFirstRowIsHeader.Checked);
            UpdatePreviewRowsList();
        }

        private void OnColumnGridSelectionChanged(System.Object sender, EventArgs e)
        {
            UpdatePreviewRowsList();
        }

        // update row colors after one or more cells are changed
        private void OnColumnGridAfterCommitEdit(System.Object sender, iGAfterCommitEditEventArgs e)
        {
            // Recolours the first selected row; in row mode this is the row just edited, so its
            // style follows the new code.
            if (ctlColumnGrid.SelectedRows.Count > 0)
            {
                this.SetRowColor(ctlColumnGrid.SelectedRows[0]);
            }
        }

        // override tabbing at the end of the grid - go to next control
        private void ctlColumnGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                // The helper receives ProcessTabKey to move focus out of the grid, with Shift
                // reversing the direction. Handled stops the grid's own Tab handling.
                GridHelpers.HandleGridTabKey(ctlColumnGrid, ProcessTabKey, e.Shift);
                e.Handled = true;
            }
        }

        // set control positions and dimensions, prefer ClientSize, including layout changes
        // and ClientRectangle, when drawing
        protected override void OnLayout(LayoutEventArgs e)
        {

            // set checkbox location, margin is 0 
            chkFirstRowIsHeader.Location = new Point(4, 2);
            // The checkbox width is limited to the client width minus 4 pixels on each side.
            ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkFirstRowIsHeader, this.ClientSize.Width - 4 - 4);

            // split available space between the grid and the preview
            int availWidth = this.ClientSize.Width - 4 - ctlColumnGrid.Margin.Right - lstDataPreview.Margin.Left - 4;
            // The height left below the checkbox, less the grid's vertical margins.
            int availHeight = this.ClientSize.Height - chkFirstRowIsHeader.Bottom - chkFirstRowIsHeader.Margin.Bottom - ctlColumnGrid.Margin.Vertical;

            ctlColumnGrid.Location = new Point(4, chkFirstRowIsHeader.Bottom + chkFirstRowIsHeader.Margin.Bottom + ctlColumnGrid.Margin.Bottom);
            // The grid gets 60% of the width and the sample area 40%. Example: a client width of
            // 660 with 3-pixel margins gives availWidth 646, so the grid is 388 wide (387.6) and
            // the samples 258 (258.4).
            ctlColumnGrid.Size = new Size(Convert.ToInt32(availWidth * 0.6), availHeight);

            int lblWidth = Convert.ToInt32(availWidth * 0.4);

            // The single-int Point constructor puts the low 16 bits into X and the high 16 bits
            // into Y, so this sets X and leaves Y at 0 for widths below 65536.
            lblDataPreview.Location = new Point(ctlColumnGrid.Right + ctlColumnGrid.Margin.Right + lstDataPreview.Margin.Left);
            // Width is capped with no height limit, so the auto-sized label wraps inside the
            // sample column.
            lblDataPreview.MaximumSize = new Size(lblWidth, 0);

            lstDataPreview.Location = new Point(ctlColumnGrid.Right + ctlColumnGrid.Margin.Right + lstDataPreview.Margin.Left, lblDataPreview.Bottom + lblDataPreview.Margin.Bottom + lstDataPreview.Margin.Top);
            // The list starts below the label and ends level with the grid's bottom edge.
            lstDataPreview.Size = new Size(lblWidth, ctlColumnGrid.Bottom - lstDataPreview.Top);

            // update progress box location as well
            ResizeProgressBox(this.pnlProgress, GetControlsBoundingRectangle());
            // The base layout runs after the manual positioning above.
            base.OnLayout(e);
        }
    }
}
