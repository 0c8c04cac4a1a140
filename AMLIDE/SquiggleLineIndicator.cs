/*
 * A span indicator that draws a zigzag underline in a fixed colour beneath its text range without
 * changing the font. Offset and Length expose that range so Editor can match hovered tokens to
 * error indicators.
 */
using ActiproSoftware.SyntaxEditor;
using System.Drawing;

public class SquiggleLineIndicator : SpanIndicator
{
    readonly Color color;
    public SquiggleLineIndicator(string name, Color color)
        : base(name)
    {
        this.color = color;
    }

    public override bool HasFontChange { get { return false; } }
    public int Offset { get { return TextRange.StartOffset; } }
    public int Length { get { return TextRange.Length; } }

    protected override void DrawMarks(System.Windows.Forms.PaintEventArgs e, ActiproSoftware.SyntaxEditor.EditorView view, System.Drawing.Rectangle bounds, int displayLineIndex, ActiproSoftware.SyntaxEditor.TextRange textRange) {
        // One zigzag is drawn per full 4 pixels of width. For example, a width of 10 gives 2
        // segments and leaves the last 2 pixels bare.
        int count = bounds.Width >> 2;
        Pen pen = new Pen(color);
        for (int i = 0; i < count; i++) {
            int left = bounds.Left + (i << 2);
            // Each segment rises from 2 pixels above the bottom to 3 above, then falls to 1 above
            // across 3 pixels.
            e.Graphics.DrawLines(pen, new Point[] {
                new Point(left, (bounds.Bottom - 2)),
                new Point((left + 1), (bounds.Bottom - 3)),
                new Point((left + 3), (bounds.Bottom - 1))});
        }
        pen.Dispose();
    }
}
