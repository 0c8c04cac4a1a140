// Stand-in written for this project, not the vendor's library: the SyntaxEditor document of the AML IDE.
// It holds the text with undo/redo, splits it into simple tokens (words, numbers, white space and single
// punctuation characters such as braces) and keeps the span indicator layers that the editor draws.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    public class Document
    {
        string text = String.Empty;
        List<Token> tokens;
        internal event EventHandler TextChanged, IndicatorsChanged;

        public Document()
        {
            UndoRedo = new UndoRedoState(this);
            SpanIndicatorLayers = new SpanIndicatorLayerCollection(this);
            Tokens = new TokenCollection(this);
        }

        public UndoRedoState UndoRedo { get; private set; }
        public SpanIndicatorLayerCollection SpanIndicatorLayers { get; private set; }
        public TokenCollection Tokens { get; private set; }

        /// <summary>
        /// Setting another text starts a new undo history; every set raises the editor's
        /// DocumentTextChanged, so setting the same text again only notifies.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                value = (value ?? String.Empty).Replace("\r\n", "\n");
                if (value != text)
                    UndoRedo.Clear();
                SetText(value);
            }
        }

        public TokenStream GetTokenStream(int index)
        {
            return new TokenStream(this, index);
        }

        public string GetTokenText(Token token)
        {
            return text.Substring(token.StartOffset, token.EndOffset - token.StartOffset);
        }

        /// <summary>An edit typed in the editor: it can be undone.</summary>
        internal void Edit(string newText)
        {
            if (newText == text)
                return;
            UndoRedo.Push(text);
            SetText(newText);
        }

        internal void SetText(string value)
        {
            text = value;
            tokens = null;
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        internal void OnIndicatorsChanged()
        {
            if (IndicatorsChanged != null)
                IndicatorsChanged(this, EventArgs.Empty);
        }

        internal List<Token> TokenList
        {
            get
            {
                if (tokens == null)
                {
                    tokens = new List<Token>();
                    for (int i = 0; i < text.Length; )
                    {
                        int start = i;
                        char c = text[i++];
                        if (Char.IsLetterOrDigit(c) || c == '_')
                            while (i < text.Length && (Char.IsLetterOrDigit(text[i]) || text[i] == '_' || (text[i] == '.' && Char.IsDigit(c))))
                                i++;
                        else if (Char.IsWhiteSpace(c))
                            while (i < text.Length && Char.IsWhiteSpace(text[i]))
                                i++;
                        tokens.Add(new Token(start, i));
                    }
                }
                return tokens;
            }
        }
    }

    public class UndoRedoState
    {
        readonly Document document;
        readonly Stack<string> undo = new Stack<string>(), redo = new Stack<string>();

        internal UndoRedoState(Document document)
        {
            this.document = document;
        }

        public bool CanUndo { get { return undo.Count > 0; } }
        public bool CanRedo { get { return redo.Count > 0; } }

        public void Undo()
        {
            if (CanUndo)
            {
                redo.Push(document.Text);
                document.SetText(undo.Pop());
            }
        }

        public void Redo()
        {
            if (CanRedo)
            {
                undo.Push(document.Text);
                document.SetText(redo.Pop());
            }
        }

        internal void Push(string oldText)
        {
            undo.Push(oldText);
            redo.Clear();
        }

        internal void Clear()
        {
            undo.Clear();
            redo.Clear();
        }
    }

    /// <summary>
    /// Tokens here hold only their start and end offsets, while SyntaxEditor's tokens also carry a
    /// key, an ID and a length.
    /// </summary>
    public class Token
    {
        internal Token(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
    }

    public class TokenCollection
    {
        readonly Document document;

        internal TokenCollection(Document document)
        {
            this.document = document;
        }

        /// <summary>The index of the token that holds the character at offset; -1 outside the text.</summary>
        public int IndexOf(int offset)
        {
            var list = document.TokenList;
            int lo = 0, hi = list.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (offset < list[mid].StartOffset)
                    hi = mid - 1;
                else if (offset >= list[mid].EndOffset)
                    lo = mid + 1;
                else
                    return mid;
            }
            return -1;
        }
    }

    public class TokenStream
    {
        readonly Document document;

        internal TokenStream(Document document, int position)
        {
            this.document = document;
            Position = position;
        }

        public int Position { get; private set; }

        /// <summary>Returns the token at Position and moves past it; null past the end.</summary>
        public Token Read()
        {
            var list = document.TokenList;
            return Position >= 0 && Position < list.Count ? list[Position++] : null;
        }
    }

    /// <summary>
    /// This range has no EndOffset property, unlike SyntaxEditor's TextRange, which gives
    /// StartOffset, EndOffset and Length.
    /// </summary>
    public class TextRange
    {
        public TextRange(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            Length = endOffset - startOffset;
        }

        public int StartOffset { get; private set; }
        public int Length { get; private set; }
    }

    /// <summary>A mark over a range of text, drawn by the editor through DrawMarks on each line it covers.</summary>
    public abstract class SpanIndicator
    {
        protected SpanIndicator(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public TextRange TextRange { get; internal set; }
        public abstract bool HasFontChange { get; }

        protected abstract void DrawMarks(PaintEventArgs e, EditorView view, Rectangle bounds, int displayLineIndex, TextRange textRange);

        internal void Draw(PaintEventArgs e, EditorView view, Rectangle bounds, int displayLineIndex)
        {
            DrawMarks(e, view, bounds, displayLineIndex, TextRange);
        }
    }

    public class SpanIndicatorLayer
    {
        internal readonly List<SpanIndicator> Indicators = new List<SpanIndicator>();
        internal Document Document;

        public SpanIndicatorLayer(string key)
        {
            Key = key;
        }

        internal readonly string Key;
        public int Count { get { return Indicators.Count; } }
        public SpanIndicator this[int index] { get { return Indicators[index]; } }

        public void Add(SpanIndicator indicator, TextRange textRange)
        {
            indicator.TextRange = textRange;
            Indicators.Add(indicator);
            if (Document != null)
                Document.OnIndicatorsChanged();
        }

        public void Clear()
        {
            Indicators.Clear();
            if (Document != null)
                Document.OnIndicatorsChanged();
        }
    }

    public class SpanIndicatorLayerCollection
    {
        internal readonly List<SpanIndicatorLayer> Layers = new List<SpanIndicatorLayer>();
        readonly Document document;

        internal SpanIndicatorLayerCollection(Document document)
        {
            this.document = document;
        }

        public int Count { get { return Layers.Count; } }

        /// <summary>The layer with this key, or null.</summary>
        public SpanIndicatorLayer this[string key] { get { return Layers.Find(l => l.Key == key); } }

        public void Add(SpanIndicatorLayer layer)
        {
            layer.Document = document;
            Layers.Add(layer);
            document.OnIndicatorsChanged();
        }
    }
}
