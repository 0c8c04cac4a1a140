// Stand-in for Infragistics.Win.UltraWinDataSource, written for this project from its callers; it is
// not the vendor's library. The data source holds no data of its own: it asks its owner for each cell
// through CellDataRequested (keeping the answer) and hands edits on
// through CellDataUpdating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);
    public delegate void CellDataUpdatingEventHandler(object sender, CellDataUpdatingEventArgs e);

    public class CellDataRequestedEventArgs : EventArgs
    {
        public CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column)
        {
            Row = row; Column = column;
        }
        public UltraDataRow Row { get; private set; }
        public UltraDataColumn Column { get; private set; }
        public object Data { get; set; }
    }

    public class CellDataUpdatingEventArgs : CancelEventArgs
    {
        public CellDataUpdatingEventArgs(UltraDataRow row, UltraDataColumn column, object newValue)
        {
            Row = row; Column = column; NewValue = newValue;
        }
        public UltraDataRow Row { get; private set; }
        public UltraDataColumn Column { get; private set; }
        public object NewValue { get; set; }
    }

    public class UltraDataColumn
    {
        public UltraDataColumn(string key) { Key = key; }
        public string Key { get; set; }
    }

    public class UltraDataColumnsCollection : IEnumerable<UltraDataColumn>
    {
        private readonly List<UltraDataColumn> list = new List<UltraDataColumn>();
        public int Count { get { return list.Count; } }
        public UltraDataColumn this[int index] { get { return list[index]; } }
        public UltraDataColumn this[string key] { get { return list.Find(c => c.Key == key); } }
        public void AddRange(object[] columns)
        {
            foreach (object c in columns) list.Add((UltraDataColumn)c);
        }
        public IEnumerator<UltraDataColumn> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraDataBand
    {
        private readonly UltraDataColumnsCollection columns = new UltraDataColumnsCollection();
        public DefaultableBoolean AllowAdd { get; set; }
        public UltraDataColumnsCollection Columns { get { return columns; } }
    }

    public class UltraDataRow
    {
        private readonly UltraDataSource owner;
        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        internal UltraDataRow(UltraDataSource owner, int index) { this.owner = owner; Index = index; }

        public int Index { get; private set; }

        /// <summary>The cell's value: the cached one, else the one CellDataRequested gives. Setting
        /// it caches the value and shows it.</summary>
        public object this[string columnKey]
        {
            get
            {
                object value;
                if (cache.TryGetValue(columnKey, out value)) return value;
                var e = new CellDataRequestedEventArgs(this, owner.Band.Columns[columnKey]);
                owner.OnCellDataRequested(e);
                cache[columnKey] = e.Data;
                return e.Data;
            }
            set
            {
                cache[columnKey] = value;
                owner.OnChanged(Index, columnKey);
            }
        }

        public void ResetCachedValue(string columnKey)
        {
            cache.Remove(columnKey);
            owner.OnChanged(Index, columnKey);
        }

        /// <summary>An edit made in a bound control: raises CellDataUpdating, then asks again.</summary>
        internal void Update(string columnKey, object newValue)
        {
            var e = new CellDataUpdatingEventArgs(this, owner.Band.Columns[columnKey], newValue);
            // The event's Cancel is never read here, unlike the real data source, where a
            // cancelled update is dropped; the cell is asked for again either way, so a refused
            // edit shows whatever value CellDataRequested then gives.
            owner.OnCellDataUpdating(e);
            ResetCachedValue(columnKey);
        }
    }

    public class UltraDataRowsCollection : IEnumerable<UltraDataRow>
    {
        private readonly UltraDataSource owner;
        private readonly List<UltraDataRow> list = new List<UltraDataRow>();
        internal UltraDataRowsCollection(UltraDataSource owner) { this.owner = owner; }
        public int Count { get { return list.Count; } }
        public UltraDataRow this[int index] { get { return list[index]; } }

        /// <summary>Sets the number of rows; every row then asks for its data again.</summary>
        public void SetCount(int count)
        {
            list.Clear();
            for (int i = 0; i < count; i++) list.Add(new UltraDataRow(owner, i));
            owner.OnChanged(-1, null);
        }
        public IEnumerator<UltraDataRow> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraDataSource : Component, ISupportInitialize
    {
        private readonly UltraDataBand band = new UltraDataBand();
        private readonly UltraDataRowsCollection rows;

        public UltraDataSource() { rows = new UltraDataRowsCollection(this); }
        public UltraDataSource(IContainer container) : this() { container?.Add(this); }

        public UltraDataBand Band { get { return band; } }
        public UltraDataRowsCollection Rows { get { return rows; } }

        public event CellDataRequestedEventHandler CellDataRequested;
        public event CellDataUpdatingEventHandler CellDataUpdating;

        /// <summary>Raised for bound controls: a row index and column key, or -1 when the rows changed.</summary>
        internal event Action<int, string> Changed;

        internal void OnCellDataRequested(CellDataRequestedEventArgs e) { CellDataRequested?.Invoke(this, e); }
        internal void OnCellDataUpdating(CellDataUpdatingEventArgs e) { CellDataUpdating?.Invoke(this, e); }
        internal void OnChanged(int row, string columnKey) { Changed?.Invoke(row, columnKey); }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
