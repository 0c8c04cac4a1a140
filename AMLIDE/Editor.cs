/*
 * A SyntaxEditor control that recompiles its AMLEditorDocument after text changes, raises DidParse
 * after each compile, shows error tooltips on hover and adjusts smart indent around braces. A
 * WinForms timer polls every 250 ms. Text edits set needsParsing and enable the timer, and the
 * tick clears the flag and compiles. Assigning a document compiles at once instead. The flag and
 * the timer's enabled state are read and written under lock(this). The Cut, Copy, Paste, Undo and
 * Redo wrappers and their Can checks forward to the selected view or to the document's undo stack.
 */
using System;
using System.ComponentModel;
namespace AMLIDE
{
    using ActiproSoftware.SyntaxEditor;
    using System.Windows.Forms;
    public class Editor : SyntaxEditor
    {
        /// <summary>
        /// Raised with this editor as sender after every compile, whether the compile came from a
        /// timer tick or from assigning a document.
        /// </summary>
        public delegate void Parsed(object sender);
        public event Parsed DidParse;
        readonly System.Windows.Forms.ImageList rilist = ReflectionImageList;

        readonly Timer parseTimer;
        /// <summary>
        /// Set by text changes and by document assignment, and read and cleared only by the timer
        /// tick.
        /// </summary>
        bool needsParsing;

        public Editor()
        {
            this.BracketHighlightingVisible = true;
            LineNumberMarginVisible = true;
            IndentType = IndentType.Smart;
            SmartIndent += Editor_SmartIndent;

            // The timer starts at once, but a tick with no AMLEditorDocument returns before
            // disabling it, so it keeps ticking until a document is assigned.
            parseTimer = new Timer();
            parseTimer.Tick += new EventHandler(ParseTimerTick);
            parseTimer.Interval = 250;
            parseTimer.Enabled = true;
            parseTimer.Start();
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }


        protected override void OnViewMouseHover(ActiproSoftware.SyntaxEditor.EditorViewMouseEventArgs e) {
            base.OnViewMouseHover(e);
            // Only the layer named "errors" is searched once any layer exists. Each indicator
            // whose range fully contains the hovered token sets the tooltip to its Name, so the
            // last match in the layer wins.
            if (Document.SpanIndicatorLayers.Count == 0)
                return;
            if (e.HitTestResult.Token == null)
                return;
            for (int i = 0; i < Document.SpanIndicatorLayers["errors"].Count; i++) {
                var indic = Document.SpanIndicatorLayers["errors"][i] as SquiggleLineIndicator;
                if ((indic != null) && (e.HitTestResult.Token.StartOffset >= indic.Offset) && (e.HitTestResult.Token.EndOffset <= indic.Offset + indic.Length))
                    e.ToolTipText = indic.Name;
            }
        }
        public void Cut()
        {
            SelectedView.CutToClipboard();
        }
        public void Copy()
        {
            SelectedView.CopyToClipboard();
        }
        public void Paste()
        {
            SelectedView.PasteFromClipboard();
        }
        public void Undo()
        {
            Document.UndoRedo.Undo();
        }
        public void Redo()
        {
            Document.UndoRedo.Redo();
        }
        public bool CanCut()
        {
            return SelectedView.Selection.Length > 0;
        }
        public bool CanCopy()
        {
            return SelectedView.Selection.Length > 0;
        }
        public bool CanPaste()
        {
            return SelectedView.CanPaste;
        }
        public bool CanRedo()
        {
            return Document.UndoRedo.CanRedo;
        }
        public bool CanUndo()
        {
            return Document.UndoRedo.CanUndo;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public Document Document
        {
            get
            {
                return base.Document;
            }
            set
            {
                base.Document = value;
                // Compiles synchronously so parse results exist as soon as the document is set.
                // The timer is stopped so a tick does not start a second compile.
                if (AMLEditorDocument != null)
                {
                    lock (this)
                    {
                        parseTimer.Enabled = false;
                        needsParsing = true;
                        AMLEditorDocument.Compile();
                        OnParse();
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AMLEditorDocument AMLEditorDocument
        {
            get
            {
                return Document as AMLEditorDocument;
            }
            set
            {
                Document = value;
            }
        }

        void Editor_SmartIndent(object sender, SmartIndentEventArgs e)
        {
            // Looks up the token that ends just before the caret. After "{" the indent grows by 4.
            // After "}" it shrinks by 4 but not below 0, so 8 becomes 4 and 2 becomes 0.
            var ts = this.Document.GetTokenStream(this.Document.Tokens.IndexOf(this.SelectedView.Selection.EndOffset - 1));
            // A stream at position -1 has no token before the caret, so the default indent is kept.
            if (ts.Position >= 0)
            {
                var tok = ts.Read();
                var text = this.Document.GetTokenText(tok);
                if (text.Equals("{"))
                    e.IndentAmount += 4;
                else if (text.Equals("}"))
                    e.IndentAmount = e.IndentAmount > 4 ? e.IndentAmount - 4 : 0;
            }
        }
        public void ScrollTo(int pos)
        {
            // Collapsing the selection onto pos puts the caret there before scrolling it into
            // view.
            SelectedView.Selection.StartOffset = pos;
            SelectedView.Selection.EndOffset = pos;
            SelectedView.ScrollToCaret();
        }
        protected override void OnSelectionChanged(SelectionEventArgs e)
        {
            base.OnSelectionChanged(e);
        }
        protected override void OnDocumentTextChanged(DocumentModificationEventArgs e)
        {
            base.OnDocumentTextChanged(e);
            lock (this)
            {
                // Enabling an already running timer does not reset it, so a compile can start up
                // to 250 ms after an edit.
                parseTimer.Enabled = true;
                needsParsing = true;
            }
        }
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }
        protected void OnParse()
        {
            if (DidParse != null)
            {
                DidParse(this);
            }
        }

        void ParseTimerTick(object sender, EventArgs e)
        {
            bool localNeedsParsing;
            AMLEditorDocument currentDocument;
            lock (this)
            {
                currentDocument = AMLEditorDocument;
                if (currentDocument == null)
                    return;
                // Disabling the timer here means it ticks again only after the next text change
                // enables it.
                parseTimer.Enabled = false;
                localNeedsParsing = needsParsing;
                needsParsing = false;
            }
            if (localNeedsParsing)
            {
                // Compile runs outside the lock, on the captured document reference, so edits made
                // meanwhile set needsParsing again for a later tick.
                currentDocument.Compile();
                OnParse();
            }
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Editor
            // 
            this.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResumeLayout(false);

        }

    }
}
