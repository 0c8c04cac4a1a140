// Stand-in written for this project, not the vendor's library: the SyntaxEditor control of the AML IDE.
// A RichTextBox shows and edits the Document's text; a margin shows line numbers; span indicators are
// drawn over the text after each paint, and the hovered token's tooltip comes from OnViewMouseHover.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// Only None and Smart exist here; SyntaxEditor also has a Block type, which keeps the previous
    /// line's indent.
    /// </summary>
    public enum IndentType { None, Smart }

    public class SyntaxEditor : Control
    {
        /// <summary>
        /// The list is empty in this stub, while SyntaxEditor's list holds icons for types and
        /// members.
        /// </summary>
        public static ImageList ReflectionImageList { get; } = new ImageList();

        readonly TextArea box;
        readonly Panel margin = new Panel { Dock = DockStyle.Left };
        readonly ToolTip toolTip = new ToolTip();
        readonly Timer hoverTimer = new Timer { Interval = SystemInformation.MouseHoverTime };
        Point hoverPoint;
        Document document;
        bool syncing;
        int firstVisible = -1;

        public SyntaxEditor()
        {
            box = new TextArea(this);
            SelectedView = new EditorView(box);
            Font = new Font(FontFamily.GenericMonospace, 9.75F);
            Controls.Add(box);
            Controls.Add(margin);
            box.TextChanged += (s, e) => { if (!syncing && document != null) document.Edit(box.Text); };
            box.SelectionChanged += (s, e) => OnSelectionChanged(new SelectionEventArgs());
            box.MouseMove += BoxMouseMove;
            hoverTimer.Tick += HoverTick;
            margin.Paint += PaintLineNumbers;
            ShowText(0);
        }

        public event EventHandler<SmartIndentEventArgs> SmartIndent;
        public event EventHandler<DocumentModificationEventArgs> DocumentTextChanged;

        /// <summary>
        /// The flag is only stored here and no bracket is ever highlighted, whereas SyntaxEditor
        /// highlights the matching bracket at the caret when it is set.
        /// </summary>
        public bool BracketHighlightingVisible { get; set; }
        public IndentType IndentType { get; set; }
        public EditorView SelectedView { get; private set; }

        public bool LineNumberMarginVisible
        {
            get { return margin.Visible; }
            set { margin.Visible = value; }
        }

        public Document Document
        {
            get { return document; }
            set
            {
                if (document != null)
                {
                    document.TextChanged -= DocumentChanged;
                    document.IndicatorsChanged -= IndicatorsChanged;
                }
                document = value;
                if (document != null)
                {
                    document.TextChanged += DocumentChanged;
                    document.IndicatorsChanged += IndicatorsChanged;
                }
                ShowText(0);
            }
        }

        protected virtual void OnViewMouseHover(EditorViewMouseEventArgs e)
        {
        }

        protected virtual void OnSelectionChanged(SelectionEventArgs e)
        {
        }

        protected virtual void OnDocumentTextChanged(DocumentModificationEventArgs e)
        {
            if (DocumentTextChanged != null)
                DocumentTextChanged(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                hoverTimer.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        void ShowText(int caret)
        {
            syncing = true;
            box.ReadOnly = document == null;
            box.Text = document == null ? String.Empty : document.Text;
            box.Select(caret, 0);
            syncing = false;
            Redraw();
        }

        void Redraw()
        {
            margin.Width = TextRenderer.MeasureText(new string('0', Math.Max(3, (box.GetLineFromCharIndex(box.TextLength) + 1).ToString().Length)), Font).Width + 8;
            margin.Invalidate();
            box.Invalidate();
        }

        void DocumentChanged(object sender, EventArgs e)
        {
            string shown = box.Text, text = document.Text;
            if (shown != text)
            {
                // Undo, redo or a new text: the caret goes to the end of what changed.
                int head = 0, tail = 0;
                while (head < shown.Length && head < text.Length && shown[head] == text[head])
                    head++;
                while (tail < shown.Length - head && tail < text.Length - head && shown[shown.Length - 1 - tail] == text[text.Length - 1 - tail])
                    tail++;
                ShowText(text.Length - tail);
            }
            else
                Redraw();
            OnDocumentTextChanged(new DocumentModificationEventArgs());
        }

        void IndicatorsChanged(object sender, EventArgs e)
        {
            box.Invalidate();
        }

        /// <summary>Enter (with smart indent), undo, redo and plain-text paste; true when handled.</summary>
        bool ProcessKey(Keys keyData)
        {
            if (document == null)
                return false;
            if (keyData == Keys.Enter)
            {
                int start = box.GetFirstCharIndexOfCurrentLine(), indent = 0;
                string text = box.Text;
                while (start + indent < box.SelectionStart && text[start + indent] == ' ')
                    indent++;
                var e = new SmartIndentEventArgs { IndentAmount = IndentType == IndentType.None ? 0 : indent };
                if (IndentType == IndentType.Smart && SmartIndent != null)
                    SmartIndent(this, e);
                box.SelectedText = "\n" + new string(' ', e.IndentAmount);
            }
            else if (keyData == (Keys.Control | Keys.Z))
                document.UndoRedo.Undo();
            else if (keyData == (Keys.Control | Keys.Y))
                document.UndoRedo.Redo();
            else if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
                SelectedView.PasteFromClipboard();
            else
                return false;
            return true;
        }

        void BoxMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Location == hoverPoint)
                return;
            hoverPoint = e.Location;
            toolTip.Hide(box);
            hoverTimer.Stop();
            hoverTimer.Start();
        }

        void HoverTick(object sender, EventArgs e)
        {
            hoverTimer.Stop();
            if (document == null)
                return;
            int index = document.Tokens.IndexOf(box.GetCharIndexFromPosition(hoverPoint));
            var args = new EditorViewMouseEventArgs(new HitTestResult(index < 0 ? null : document.TokenList[index]));
            OnViewMouseHover(args);
            if (!String.IsNullOrEmpty(args.ToolTipText))
                toolTip.Show(args.ToolTipText, box, hoverPoint.X, hoverPoint.Y + Font.Height + 4);
        }

        void PaintLineNumbers(object sender, PaintEventArgs e)
        {
            int lines = box.GetLineFromCharIndex(box.TextLength) + 1;
            for (int line = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(Point.Empty)); line < lines; line++)
            {
                int y = box.GetPositionFromCharIndex(box.GetFirstCharIndexFromLine(line)).Y;
                if (y > box.Height)
                    break;
                TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), Font, new Rectangle(0, y, margin.Width - 4, Font.Height), SystemColors.GrayText, TextFormatFlags.Right);
            }
        }

        /// <summary>Called after the text box has painted: draws every indicator line by line over its range.</summary>
        void PaintIndicators()
        {
            int first = box.GetCharIndexFromPosition(Point.Empty);
            if (first != firstVisible)
            {
                firstVisible = first;
                margin.Invalidate();
            }
            if (document == null)
                return;
            int length = box.TextLength, charWidth = TextRenderer.MeasureText("0000000000", Font).Width / 10;
            using (var g = box.CreateGraphics())
            {
                var e = new PaintEventArgs(g, box.ClientRectangle);
                foreach (var layer in document.SpanIndicatorLayers.Layers)
                    foreach (var indicator in layer.Indicators)
                    {
                        int start = Math.Max(0, indicator.TextRange.StartOffset), end = Math.Min(indicator.TextRange.StartOffset + indicator.TextRange.Length, length);
                        while (start < end)
                        {
                            int line = box.GetLineFromCharIndex(start), next = box.GetFirstCharIndexFromLine(line + 1);
                            int last = (next < 0 || next > end ? end : next) - 1;
                            Point from = box.GetPositionFromCharIndex(start), to = box.GetPositionFromCharIndex(last);
                            int right = to.X + charWidth;
                            indicator.Draw(e, SelectedView, new Rectangle(from.X, from.Y, Math.Max(right - from.X, 4), Font.Height), line);
                            start = last + 1;
                        }
                    }
            }
        }

        class TextArea : RichTextBox
        {
            readonly SyntaxEditor owner;

            public TextArea(SyntaxEditor owner)
            {
                this.owner = owner;
                Dock = DockStyle.Fill;
                BorderStyle = BorderStyle.None;
                WordWrap = false;
                AcceptsTab = true;
                HideSelection = false;
                DetectUrls = false;
                ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                return owner.ProcessKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == 0x000F) // WM_PAINT
                    owner.PaintIndicators();
            }
        }
    }

    public class EditorView
    {
        readonly RichTextBox box;

        internal EditorView(RichTextBox box)
        {
            this.box = box;
            Selection = new Selection(box);
        }

        public Selection Selection { get; private set; }
        public bool CanPaste { get { return !box.ReadOnly && Clipboard.ContainsText(); } }

        public void CutToClipboard()
        {
            box.Cut();
        }

        public void CopyToClipboard()
        {
            box.Copy();
        }

        public void PasteFromClipboard()
        {
            if (CanPaste)
                box.SelectedText = Clipboard.GetText().Replace("\r\n", "\n");
        }

        public void ScrollToCaret()
        {
            box.ScrollToCaret();
        }
    }

    public class Selection
    {
        readonly RichTextBox box;

        internal Selection(RichTextBox box)
        {
            this.box = box;
        }

        public int Length { get { return box.SelectionLength; } }

        public int StartOffset
        {
            get { return box.SelectionStart; }
            set { box.Select(value, 0); }
        }

        public int EndOffset
        {
            get { return box.SelectionStart + box.SelectionLength; }
            set { box.Select(Math.Min(value, StartOffset), Math.Abs(value - StartOffset)); }
        }
    }

    public class HitTestResult
    {
        internal HitTestResult(Token token)
        {
            Token = token;
        }

        /// <summary>The token under the mouse, or null.</summary>
        public Token Token { get; private set; }
    }

    public class EditorViewMouseEventArgs : EventArgs
    {
        internal EditorViewMouseEventArgs(HitTestResult hitTestResult)
        {
            HitTestResult = hitTestResult;
        }

        public HitTestResult HitTestResult { get; private set; }
        public string ToolTipText { get; set; }
    }

    public class SmartIndentEventArgs : EventArgs
    {
        public int IndentAmount { get; set; }
    }

    public class SelectionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// These arguments carry nothing in this stub; SyntaxEditor's also tell which modification was
    /// made to the document.
    /// </summary>
    public class DocumentModificationEventArgs : EventArgs
    {
    }
}
