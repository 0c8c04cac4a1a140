// Stand-in for Infragistics.Win.UltraWinGrid, written for this project from its callers; it is not
// the vendor's library. The grid is a Windows Forms DataGridView in virtual mode under a label for the
// band header caption: it shows the rows and columns of the UltraDataSource it is bound to, reads each
// cell from it and writes edits back to it. A cell whose EditorComponent is a combo box becomes a
// drop-down list of that combo's items. Values are shown through Convert.ToString with the invariant
// culture, so an IConvertible value formats itself. Styling is kept as plain properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }
    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }
    public enum CellClickAction { Default, Edit, RowSelect, CellSelect, EditAndSelectText }
    public enum ColumnStyle { Default, Edit, DropDown, DropDownList }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
    public enum ScrollStyle { Default, Deferred, Immediate }
    public enum SortIndicator { None, Ascending, Descending, Disabled }
    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public delegate void CellEventHandler(object sender, CellEventArgs e);

    /// <summary>
    /// Carries no Layout in this stub, unlike Infragistics, whose arguments give the grid's layout;
    /// handlers must use DisplayLayout instead.
    /// </summary>
    public class InitializeLayoutEventArgs : EventArgs { }

    /// <summary>
    /// Carries no Cell in this stub, unlike Infragistics, whose CellChange arguments name the cell
    /// that changed.
    /// </summary>
    public class CellEventArgs : EventArgs { }

    /// <summary>The caption part of a band or a column.</summary>
    public class HeaderBase
    {
        private string caption;
        internal UltraGridBand Band;
        public Appearance Appearance { get; set; }
        public object Editor { get; set; }
        public int VisiblePosition { get; set; }
        public string Caption
        {
            get { return caption; }
            set { caption = value; Band?.Changed(); }
        }
    }

    public class UltraGridColumn
    {
        private bool hidden;
        private readonly HeaderBase header = new HeaderBase();
        internal DataGridViewColumn ViewColumn;

        public UltraGridColumn(string key) { Key = key; header.Caption = key; }
        /// <summary>
        /// position, valueList and sortIndex are ignored in this stub, unlike Infragistics, which
        /// uses them to place the column, give it a value list and set its sort order.
        /// </summary>
        public UltraGridColumn(string key, int position, object valueList, int sortIndex, SortIndicator sortIndicator, bool hidden)
            : this(key)
        {
            SortIndicator = sortIndicator;
            this.hidden = hidden;
        }

        public string Key { get; private set; }
        public HeaderBase Header { get { return header; } }
        public Activation CellActivation { get; set; }
        /// <summary>
        /// Never read in this stub, so the user can still resize the column, unlike Infragistics,
        /// where a locked width cannot be changed by dragging.
        /// </summary>
        public bool LockedWidth { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Never read in this stub, and every view column is made not sortable, unlike
        /// Infragistics, which sorts the rows by a column set to Ascending or Descending and shows
        /// its arrow.
        /// </summary>
        public SortIndicator SortIndicator { get; set; }
        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; header.Band?.Changed(); }
        }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBand band;
        private readonly List<UltraGridColumn> list = new List<UltraGridColumn>();
        internal ColumnsCollection(UltraGridBand band) { this.band = band; }
        public int Count { get { return list.Count; } }
        public UltraGridColumn this[int index] { get { return list[index]; } }
        /// <summary>
        /// A key with no column gives null in this stub, unlike Infragistics, which throws; Bind
        /// relies on that null to add the columns it is missing.
        /// </summary>
        public UltraGridColumn this[string key] { get { return list.Find(c => c.Key == key); } }
        public UltraGridColumn Add(string key)
        {
            var column = new UltraGridColumn(key);
            AddRange(new object[] { column });
            return column;
        }
        public void AddRange(object[] columns)
        {
            foreach (UltraGridColumn c in columns)
            {
                c.Header.Band = band;
                list.Add(c);
            }
            band.Changed();
        }
        public IEnumerator<UltraGridColumn> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraGridBand
    {
        private bool headerVisible, colHeadersVisible = true;
        private readonly HeaderBase header = new HeaderBase();
        private readonly ColumnsCollection columns;
        internal UltraGrid Grid;

        /// <summary>
        /// parentIndex is ignored and only band 0 is ever shown in this stub, unlike Infragistics,
        /// which nests child bands under their parent band's rows.
        /// </summary>
        public UltraGridBand(string key, int parentIndex)
        {
            Key = key;
            header.Band = this;
            columns = new ColumnsCollection(this);
        }

        public string Key { get; private set; }
        public ColumnsCollection Columns { get { return columns; } }
        public HeaderBase Header { get { return header; } }
        public int Indentation { get; set; }
        public bool HeaderVisible
        {
            get { return headerVisible; }
            set { headerVisible = value; Changed(); }
        }
        public bool ColHeadersVisible
        {
            get { return colHeadersVisible; }
            set { colHeadersVisible = value; Changed(); }
        }

        internal void Changed() { Grid?.ApplyLayout(); }
    }

    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        private readonly UltraGrid grid;
        private readonly List<UltraGridBand> list = new List<UltraGridBand>();
        internal BandsCollection(UltraGrid grid) { this.grid = grid; }
        public int Count { get { return list.Count; } }
        public UltraGridBand this[int index] { get { return list[index]; } }
        public void Add(UltraGridBand band)
        {
            band.Grid = grid;
            list.Add(band);
            grid.ApplyLayout();
        }
        public IEnumerator<UltraGridBand> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraGridCell
    {
        private Control editorComponent;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column) { Row = row; Column = column; }

        public UltraGridRow Row { get; private set; }
        public UltraGridColumn Column { get; private set; }
        public object Editor { get; set; }
        public ColumnStyle Style { get; set; }

        /// <summary>A combo box here makes the cell a drop-down list of its items.</summary>
        public Control EditorComponent
        {
            get { return editorComponent; }
            set { editorComponent = value; Row.Grid.ApplyEditor(this); }
        }
    }

    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow row;
        private readonly Dictionary<string, UltraGridCell> cells = new Dictionary<string, UltraGridCell>();
        internal CellsCollection(UltraGridRow row) { this.row = row; }

        public UltraGridCell this[string key]
        {
            get
            {
                UltraGridCell cell;
                if (!cells.TryGetValue(key, out cell))
                    cells[key] = cell = new UltraGridCell(row, row.Grid.BoundColumns().First(c => c.Key == key));
                return cell;
            }
        }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            return row.Grid.BoundColumns().Select(c => this[c.Key]).ToList().GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraGridRow
    {
        private readonly CellsCollection cells;
        private bool hidden;
        internal readonly UltraGrid Grid;

        internal UltraGridRow(UltraGrid grid, int index)
        {
            Grid = grid;
            Index = index;
            cells = new CellsCollection(this);
        }

        public int Index { get; private set; }
        public CellsCollection Cells { get { return cells; } }

        /// <summary>A hidden row is left out of the view (for filtering).</summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                if (hidden == value) return;
                hidden = value;
                Grid.RowsChanged();
            }
        }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGrid grid;
        private readonly List<UltraGridRow> list = new List<UltraGridRow>();
        internal RowsCollection(UltraGrid grid) { this.grid = grid; }

        public int Count { get { return grid.View.Columns.Count == 0 || grid.DataSource == null ? 0 : ((UltraDataSource)grid.DataSource).Rows.Count; } }
        public UltraGridRow this[int index] { get { Sync(); return list[index]; } }

        internal void Reset() { list.Clear(); }
        private void Sync()
        {
            while (list.Count < Count) list.Add(new UltraGridRow(grid, list.Count));
            if (list.Count > Count) list.RemoveRange(Count, list.Count - Count);
        }
        public IEnumerator<UltraGridRow> GetEnumerator() { Sync(); return list.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class AddNewBox
    {
        public Appearance Appearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance ButtonAppearance { get; set; }
        public Color ButtonConnectorColor { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle ButtonBorderStyle { get; set; }
        public bool Hidden { get; set; }
        public Appearance PromptAppearance { get; set; }
    }

    public class UltraGridOverride
    {
        public Appearance CellAppearance { get; set; } = new Appearance();
        /// <summary>
        /// Never read in this stub: the view always selects single cells and edits on entry, unlike
        /// Infragistics, where RowSelect selects whole rows.
        /// </summary>
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance RowAlternateAppearance { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance RowSelectorAppearance { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public Appearance SelectedCellAppearance { get; set; }
        public Appearance SelectedRowAppearance { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }
    }

    public class UltraGridLayout
    {
        private readonly BandsCollection bands;
        private readonly RowsCollection rows;

        internal UltraGridLayout(UltraGrid grid)
        {
            bands = new BandsCollection(grid);
            rows = new RowsCollection(grid);
        }

        public BandsCollection Bands { get { return bands; } }
        public BandsCollection BandsSerializer { get { return bands; } }
        public RowsCollection Rows { get { return rows; } }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public AddNewBox AddNewBox { get; } = new AddNewBox();
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public Appearance Appearance { get; set; } = new Appearance();
        public AutoFitStyle AutoFitStyle { get; set; }
        public Appearance CaptionAppearance { get; set; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public Image FixedHeaderOffImage { get; set; }
        public Image FixedHeaderOnImage { get; set; }
        public Image FixedRowOffImage { get; set; }
        public Image FixedRowOnImage { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public Infragistics.Win.UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        /// <summary>
        /// Never read in this stub, so OutlookGroupBy shows no group-by box, unlike Infragistics.
        /// </summary>
        public ViewStyleBand ViewStyleBand { get; set; }
    }

    public class UltraGrid : Control, ISupportInitialize
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
        internal readonly DataGridView View = new DataGridView
        {
            Dock = DockStyle.Fill, VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false, RowHeadersVisible = false, BackgroundColor = SystemColors.Window,
            SelectionMode = DataGridViewSelectionMode.CellSelect, EditMode = DataGridViewEditMode.EditOnEnter
        };
        private readonly UltraGridLayout layout;
        private UltraDataSource dataSource;
        private bool initializing;
        /// <summary>The data row of each view row: the rows not hidden.</summary>
        private List<int> shown = new List<int>();
        private bool showPending;

        public UltraGrid()
        {
            layout = new UltraGridLayout(this);
            Controls.Add(View);
            Controls.Add(caption);
            View.CellValueNeeded += View_CellValueNeeded;
            View.CellValuePushed += View_CellValuePushed;
            View.CurrentCellDirtyStateChanged += View_CurrentCellDirtyStateChanged;
            View.EditingControlShowing += View_EditingControlShowing;
            View.DataError += (s, e) => e.ThrowException = false;
            View.KeyDown += (s, e) => OnKeyDown(e);
            View.KeyPress += (s, e) => OnKeyPress(e);
        }

        public event InitializeLayoutEventHandler InitializeLayout;
        public event CellEventHandler CellChange;

        public UltraGridLayout DisplayLayout { get { return layout; } }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource != null) dataSource.Changed -= DataSource_Changed;
                // Any source but an UltraDataSource is kept as null in this stub, so the grid
                // shows no rows or columns, unlike Infragistics, which also binds lists, data
                // tables and data sets.
                dataSource = value as UltraDataSource;
                if (dataSource != null) dataSource.Changed += DataSource_Changed;
                if (!initializing) Bind();
            }
        }

        /// <summary>A grid put in another place shows its rows from the first again.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            ShowRows();
        }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; Bind(); }

        /// <summary>Band 0's columns that stand for a data source column, in data source order.</summary>
        internal IEnumerable<UltraGridColumn> BoundColumns()
        {
            return layout.Bands.Count == 0 ? Enumerable.Empty<UltraGridColumn>() : layout.Bands[0].Columns.Where(c => c.ViewColumn != null);
        }

        /// <summary>Makes one view column for each data source column, taking band 0's settings.</summary>
        private void Bind()
        {
            if (layout.Bands.Count == 0) layout.Bands.Add(new UltraGridBand("Band 0", -1));
            UltraGridBand band = layout.Bands[0];
            View.Rows.Clear();
            View.Columns.Clear();
            foreach (UltraGridColumn c in band.Columns) c.ViewColumn = null;
            layout.Rows.Reset();
            if (dataSource != null)
            {
                foreach (UltraDataColumn dc in dataSource.Band.Columns)
                {
                    UltraGridColumn column = band.Columns[dc.Key] ?? band.Columns.Add(dc.Key);
                    column.ViewColumn = new DataGridViewTextBoxColumn { Name = dc.Key, SortMode = DataGridViewColumnSortMode.NotSortable };
                    View.Columns.Add(column.ViewColumn);
                }
            }
            ShowRows();
            ApplyLayout();
            InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs());
        }

        /// <summary>Shows band 0's caption, header visibility and its columns' order, width, visibility
        /// and read-only state.</summary>
        internal void ApplyLayout()
        {
            if (layout.Bands.Count == 0) return;
            UltraGridBand band = layout.Bands[0];
            caption.Text = band.Header.Caption;
            caption.Visible = band.HeaderVisible;
            View.ColumnHeadersVisible = band.ColHeadersVisible;
            View.RowHeadersVisible = layout.Override.RowSelectors == DefaultableBoolean.True;
            DataGridViewColumn last = null;
            int position = 0;
            foreach (UltraGridColumn c in BoundColumns().OrderBy(c => c.Header.VisiblePosition).ToList())
            {
                DataGridViewColumn vc = c.ViewColumn;
                vc.DisplayIndex = position++;
                vc.HeaderText = c.Header.Caption;
                vc.Visible = !c.Hidden;
                vc.ReadOnly = c.CellActivation != Activation.AllowEdit;
                vc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                if (c.Width > 0) vc.Width = c.Width;
                if (vc.Visible) last = vc;
            }
            // Only ExtendLastColumn is acted on in this stub; ResizeAllColumns leaves the widths
            // as they are, unlike Infragistics, which sizes all columns to fill the grid.
            if (last != null && layout.AutoFitStyle == AutoFitStyle.ExtendLastColumn) last.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>Fills the view with the rows not hidden, the first one at the top, and gives their
        /// cells their editors. The view holds no hidden rows: Mono's DataGridView counts them when it
        /// scrolls, which puts shown rows out of reach.</summary>
        internal void ShowRows()
        {
            showPending = false;
            View.Rows.Clear();
            shown = layout.Rows.Where(r => !r.Hidden).Select(r => r.Index).ToList();
            View.RowCount = shown.Count;
            foreach (int row in shown) foreach (UltraGridCell cell in layout.Rows[row].Cells) ApplyEditor(cell);
            View.Controls.OfType<VScrollBar>().First().Value = 0;
        }

        /// <summary>Shows the rows once a refilter's changes are all made, not once for each row.</summary>
        internal void RowsChanged()
        {
            if (!IsHandleCreated) ShowRows();
            else if (!showPending) { showPending = true; BeginInvoke((Action)ShowRows); }
        }

        /// <summary>Gives the view cell a drop-down when its EditorComponent is a combo box, else a text box.</summary>
        internal void ApplyEditor(UltraGridCell cell)
        {
            int column = cell.Column.ViewColumn.Index, row = shown.IndexOf(cell.Row.Index);
            bool combo = cell.EditorComponent is ComboBox;
            if (row < 0 || (View.Rows.SharedRow(row).Cells[column] is DataGridViewComboBoxCell) == combo) return;
            View.Rows[row].Cells[column] = combo ? (DataGridViewCell)new DataGridViewComboBoxCell { FlatStyle = FlatStyle.Flat } : new DataGridViewTextBoxCell();
        }

        private void View_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (dataSource == null || e.RowIndex >= shown.Count || shown[e.RowIndex] >= dataSource.Rows.Count) return;
            string key = View.Columns[e.ColumnIndex].Name;
            string text = Convert.ToString(dataSource.Rows[shown[e.RowIndex]][key], CultureInfo.InvariantCulture);
            e.Value = text;
            var cell = View.Rows.SharedRow(e.RowIndex).Cells[e.ColumnIndex] as DataGridViewComboBoxCell;
            var editor = cell == null ? null : layout.Rows[shown[e.RowIndex]].Cells[key].EditorComponent as ComboBox;
            if (editor == null) return;
            // The cell offers the editor's items, and its own value if that is not one of them.
            var items = editor.Items.Cast<object>().Select(o => Convert.ToString(o, CultureInfo.InvariantCulture)).ToList();
            if (!items.Contains(text)) items.Add(text);
            if (!cell.Items.Cast<object>().SequenceEqual(items))
            {
                cell.Items.Clear();
                cell.Items.AddRange(items.ToArray());
            }
        }

        /// <summary>Hands an edit on to the data source, unless the text is the one shown already.</summary>
        private void View_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            UltraDataRow row = dataSource.Rows[shown[e.RowIndex]];
            string key = View.Columns[e.ColumnIndex].Name;
            if (Convert.ToString(e.Value, CultureInfo.InvariantCulture) != Convert.ToString(row[key], CultureInfo.InvariantCulture)) row.Update(key, e.Value);
        }

        private void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!View.IsCurrentCellDirty) return;
            CellChange?.Invoke(this, new CellEventArgs());
        }

        /// <summary>A choice from a cell's drop-down is written at once (Mono's DataGridView never
        /// marks the cell dirty, so it would be written only when the cell is left).</summary>
        private void View_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var combo = e.Control as ComboBox;
            if (combo == null) return;
            combo.SelectionChangeCommitted -= Combo_SelectionChangeCommitted;
            combo.SelectionChangeCommitted += Combo_SelectionChangeCommitted;
        }

        private void Combo_SelectionChangeCommitted(object sender, EventArgs e) { View.CommitEdit(DataGridViewDataErrorContexts.Commit); }

        private void DataSource_Changed(int row, string columnKey)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke((Action)(() => DataSource_Changed(row, columnKey)));
                return;
            }
            if (row < 0)
            {
                layout.Rows.Reset();
                ShowRows();
            }
            else if (shown.Contains(row) && View.Columns.Contains(columnKey))
            {
                View.InvalidateCell(View.Columns[columnKey].Index, shown.IndexOf(row));
            }
        }
    }
}
