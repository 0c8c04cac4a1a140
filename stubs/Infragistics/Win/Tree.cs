// Stand-in for Infragistics.Win.UltraWinTree, written for this project from its callers; it is
// not the vendor's library. UltraTree is a Windows Forms TreeView whose nodes wrap TreeNodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Keeps, for the tree and for each node, a list of wrapper nodes alongside a Windows Forms
    /// TreeView. Each wrapper's TreeNode is shown at a position counted from the visible wrappers
    /// before it. Setting an Override's Sort re-orders the wrappers by their text. The TreeView's
    /// overrides raise the tree's own selection, label-edit and mouse-enter events.
    /// </summary>
    public enum SortType { Default, None, Ascending, Descending }
    public enum NodeConnectorStyle { Default, None, Dotted, Dashed, Solid, Inset }

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; private set; }
    }

    /// <summary>
    /// This stub holds at most one node, taken from the TreeView's single SelectedNode, unlike
    /// Infragistics, whose tree can have several nodes selected at once.
    /// </summary>
    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> list = new List<UltraTreeNode>();
        internal SelectedNodesCollection(UltraTreeNode node) { if (node != null) list.Add(node); }
        public int Count { get { return list.Count; } }
        public UltraTreeNode this[int index] { get { return list[index]; } }
        public IEnumerator<UltraTreeNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>Display settings of a tree or of a node's children.</summary>
    public class Override
    {
        private SortType sort;
        internal Action SortChanged;
        public SortType Sort { get { return sort; } set { sort = value; SortChanged?.Invoke(); } }
        public DefaultableBoolean Multiline { get; set; }
        /// <summary>
        /// Nothing in this stub reads ItemHeight, unlike Infragistics, which sizes node rows from
        /// it.
        /// </summary>
        public int ItemHeight { get; set; }
        public Appearance NodeAppearance { get; set; } = new Appearance();
    }

    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> list = new List<UltraTreeNode>();
        private readonly UltraTreeNode parentNode;
        private readonly UltraTree tree;

        internal TreeNodesCollection(UltraTreeNode parentNode, UltraTree tree) { this.parentNode = parentNode; this.tree = tree; }

        internal TreeNodeCollection View { get { return parentNode != null ? parentNode.treeNode.Nodes : tree.BaseNodes; } }

        /// <summary>The owner's settings; Sort orders these nodes.</summary>
        public Override Override { get { return parentNode != null ? parentNode.Override : tree.Override; } }

        public int Count { get { return list.Count; } }
        public UltraTreeNode this[int index] { get { return list[index]; } }
        public UltraTreeNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                if (i < 0) throw new KeyNotFoundException(key);
                return list[i];
            }
        }
        public int IndexOf(string key) { return list.FindIndex(n => n.Key == key); }
        public int IndexOf(UltraTreeNode node) { return list.IndexOf(node); }

        public UltraTreeNode Add() { return Add(new UltraTreeNode()); }
        public UltraTreeNode Add(string key) { return Add(new UltraTreeNode(key)); }
        public UltraTreeNode Add(string key, string text) { return Add(new UltraTreeNode(key, text)); }
        public UltraTreeNode Add(UltraTreeNode node)
        {
            int i = list.Count;
            if (Override.Sort == SortType.Ascending || Override.Sort == SortType.Descending)
            {
                i = 0;
                while (i < list.Count && Compare(list[i], node) <= 0) i++;
            }
            list.Insert(i, node);
            node.collection = this;
            if (node.Visible) View.Insert(ViewIndex(node), node.treeNode);
            node.ApplyPendingSelection();
            return node;
        }

        public void AddRange(UltraTreeNode[] nodes) { foreach (UltraTreeNode n in nodes) Add(n); }

        public void Remove(UltraTreeNode node)
        {
            if (!list.Remove(node)) return;
            node.collection = null;
            node.treeNode.Remove();
        }

        public void Clear()
        {
            foreach (UltraTreeNode n in list) n.collection = null;
            list.Clear();
            View.Clear();
        }

        private int Compare(UltraTreeNode a, UltraTreeNode b)
        {
            int c = string.Compare(a.Text, b.Text, StringComparison.CurrentCulture);
            return Override.Sort == SortType.Descending ? -c : c;
        }

        /// <summary>The position among the shown nodes: the visible nodes before it.</summary>
        internal int ViewIndex(UltraTreeNode node)
        {
            int n = 0;
            foreach (UltraTreeNode x in list)
            {
                if (x == node) break;
                if (x.Visible) n++;
            }
            return n;
        }

        internal void Resort()
        {
            if (Override.Sort != SortType.Ascending && Override.Sort != SortType.Descending) return;
            List<UltraTreeNode> sorted = new List<UltraTreeNode>(list);
            list.Clear();
            foreach (UltraTreeNode n in sorted)
            {
                int i = 0;
                while (i < list.Count && Compare(list[i], n) <= 0) i++;
                list.Insert(i, n);
            }
            View.Clear();
            foreach (UltraTreeNode n in list) if (n.Visible) View.Add(n.treeNode);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraTreeNode
    {
        internal readonly TreeNode treeNode = new TreeNode();
        internal TreeNodesCollection collection;
        private string text;
        private bool visible = true, pendingSelect;

        public UltraTreeNode() : this(null, null) { }
        public UltraTreeNode(string key) : this(key, null) { }
        public UltraTreeNode(string key, string text)
        {
            Key = key;
            treeNode.Tag = this;
            Override = new Override();
            Nodes = new TreeNodesCollection(this, null);
            Override.SortChanged = Nodes.Resort;
            Text = text ?? key;
        }

        public string Key { get; private set; }
        public object Tag { get; set; }
        public Override Override { get; private set; }
        public TreeNodesCollection Nodes { get; private set; }
        public UltraTree Control { get { return treeNode.TreeView as UltraTree; } }

        /// <summary>The text; it may hold line breaks.</summary>
        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; treeNode.Text = text.Replace("\r", string.Empty).Replace('\n', ' '); }
        }

        public bool Selected
        {
            get { return Control != null ? Control.SelectedNode == treeNode : pendingSelect; }
            set
            {
                pendingSelect = value;
                UltraTree tree = Control;
                if (tree == null) return;
                if (value) tree.SelectedNode = treeNode;
                else if (tree.SelectedNode == treeNode) tree.SelectedNode = null;
            }
        }

        /// <summary>A hidden node is taken out of the shown tree and put back in its place.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (collection == null) return;
                if (value)
                {
                    collection.View.Insert(collection.ViewIndex(this), treeNode);
                    return;
                }
                // Mono's TreeView selects a neighbour of a removed selected node, and numbers the rows
                // below a removed node anew only if that node was in view. A node changed (here to its
                // own BackColor) within BeginUpdate makes EndUpdate number all rows anew.
                UltraTree tree = Control;
                if (tree?.SelectedNode == treeNode) tree.SelectedNode = null;
                tree?.BeginUpdate();
                treeNode.BackColor = treeNode.BackColor;
                treeNode.Remove();
                tree?.EndUpdate();
            }
        }

        public bool Expanded
        {
            get { return treeNode.IsExpanded; }
            set { if (value) treeNode.Expand(); else treeNode.Collapse(); }
        }

        public void ExpandAll() { treeNode.ExpandAll(); }
        public void BringIntoView() { if (Control != null) treeNode.EnsureVisible(); }

        public void BeginEdit()
        {
            UltraTree tree = Control;
            if (tree == null) return;
            tree.LabelEdit = true;
            tree.editing = this;
            treeNode.BeginEdit();
        }

        public void EndEdit(bool cancel)
        {
            UltraTree tree = Control;
            if (tree != null && tree.editing == this && treeNode.IsEditing) treeNode.EndEdit(cancel);
        }

        /// <summary>Selects the last node of this subtree that asked to be selected before it was in a tree.</summary>
        internal void ApplyPendingSelection()
        {
            if (Control == null) return;
            if (pendingSelect) Control.SelectedNode = treeNode;
            foreach (UltraTreeNode n in Nodes) n.ApplyPendingSelection();
        }
    }

    /// <summary>A TreeView showing UltraTreeNodes, with selection and label-edit events.</summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private Override treeOverride = new Override();
        private TreeNode lastEntered;
        internal UltraTreeNode editing;

        public UltraTree()
        {
            Nodes = new TreeNodesCollection(null, this);
            treeOverride.SortChanged = Nodes.Resort;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        internal TreeNodeCollection BaseNodes { get { return base.Nodes; } }
        public new TreeNodesCollection Nodes { get; private set; }

        public Override Override
        {
            get { return treeOverride; }
            set
            {
                treeOverride = value ?? new Override();
                treeOverride.SortChanged = Nodes.Resort;
                // This stub gives every row a fixed height of three lines, and only when an
                // Override is assigned with Multiline set, unlike Infragistics, which fits a
                // multi-line node's row to its text.
                if (treeOverride.Multiline == DefaultableBoolean.True) ItemHeight = Font.Height * 3 + 4;
            }
        }

        public SelectedNodesCollection SelectedNodes { get { return new SelectedNodesCollection(SelectedNode?.Tag as UltraTreeNode); } }
        /// <summary>
        /// The border style, transparent colour, connector settings and keyboard-search flag are
        /// only stored in this stub and never used, unlike Infragistics, whose tree draws and
        /// searches with them.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }
        public Color ImageTransparentColor { get; set; }
        public Color NodeConnectorColor { get; set; }
        public NodeConnectorStyle NodeConnectorStyle { get; set; }
        public bool AllowKeyboardSearch { get; set; } = true;

        public new event AfterNodeSelectEventHandler AfterSelect;
        public new event AfterNodeChangedEventHandler AfterLabelEdit;
        public event UIElementEventHandler MouseEnterElement;

        public void BeginInit() { }
        public void EndInit() { }

        public UltraTreeNode GetNodeFromPoint(Point point) { return GetNodeAt(point)?.Tag as UltraTreeNode; }
        public UltraTreeNode GetNodeFromPoint(int x, int y) { return GetNodeFromPoint(new Point(x, y)); }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            AfterSelect?.Invoke(this, new SelectEventArgs(new SelectedNodesCollection(e.Node?.Tag as UltraTreeNode)));
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            UltraTreeNode node = e.Node?.Tag as UltraTreeNode;
            editing = null;
            // The edit is applied here, so the handler sees the new text and may change it.
            e.CancelEdit = true;
            LabelEdit = false;
            if (node == null) return;
            // Mono gives no label when the text was left as it was; the edit still ends with that text.
            node.Text = e.Label ?? node.Text;
            AfterLabelEdit?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TreeNode tn = GetNodeAt(e.Location);
            if (tn == lastEntered) return;
            lastEntered = tn;
            // This stub raises the event only when the pointer moves onto a different node, and
            // the element carries only that node's bounds, unlike Infragistics, which raises it
            // for each UI element entered.
            if (tn != null) MouseEnterElement?.Invoke(this, new UIElementEventArgs(new UIElement { Rect = tn.Bounds }));
        }

        /// <summary>
        /// Mono selects a node on a press within its TreeNode bounds, but the node's image shifts the
        /// drawn text right past them; a press anywhere on the drawn image or text is passed on at the
        /// bounds' left.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode tn = GetNodeAt(e.Location);
            UltraTreeNode node = tn?.Tag as UltraTreeNode;
            if (node != null && e.X >= tn.Bounds.X && e.X < TextBounds(node, tn.Bounds).Right)
                e = new MouseEventArgs(e.Button, e.Clicks, tn.Bounds.X, e.Y, e.Delta);
            base.OnMouseDown(e);
        }

        /// <summary>Where the node's text is drawn: after its image, as wide as its widest line.</summary>
        private Rectangle TextBounds(UltraTreeNode node, Rectangle bounds)
        {
            int w = 0;
            foreach (string l in node.Text.Replace("\r", string.Empty).Split('\n')) w = Math.Max(w, TextRenderer.MeasureText(l, Font).Width);
            return new Rectangle(bounds.X + (node.Override.NodeAppearance?.Image is Image ? 18 : 0), bounds.Y, w + 2, bounds.Height);
        }

        /// <summary>Draws the node's image and its text, line by line.</summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            UltraTreeNode node = e.Node.Tag as UltraTreeNode;
            if (node == null || e.Bounds.IsEmpty) { e.DrawDefault = true; return; }
            bool selected = (e.State & TreeNodeStates.Selected) != 0 && (Focused || !HideSelection);
            Image img = node.Override.NodeAppearance?.Image as Image;
            string[] lines = node.Text.Replace("\r", string.Empty).Split('\n');
            if (img != null) e.Graphics.DrawImage(img, e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
            Rectangle r = TextBounds(node, e.Bounds);
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor)) e.Graphics.FillRectangle(back, r);
            Color fore = selected ? SystemColors.HighlightText : ForeColor;
            int y = e.Bounds.Y + (e.Bounds.Height - lines.Length * Font.Height) / 2;
            foreach (string l in lines)
            {
                TextRenderer.DrawText(e.Graphics, l, Font, new Point(r.X, y), fore);
                y += Font.Height;
            }
        }
    }
}
