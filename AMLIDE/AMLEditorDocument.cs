using System;
using System.Drawing;
using ActiproSoftware.SyntaxEditor;
using AMLCompiler;

namespace AMLIDE {
    /// <summary>
    /// The text of one POB with its latest compile result. Compile fills the "errors" span
    /// indicator layer, which the Editor reads for the hover text.
    /// </summary>
    public class AMLEditorDocument : Document {
        public string Name { get; set; }

        /// <summary>
        /// Never null: a new document holds the result of compiling its empty text.
        /// </summary>
        public AMLCompileResult CompileResult { get; private set; } = Compiler.CompileAML(String.Empty);

        public void Compile() {
            this.CompileResult = Compiler.CompileAML(this.Text);

            SpanIndicatorLayer errors = this.SpanIndicatorLayers["errors"];
            if (errors == null) {
                errors = new SpanIndicatorLayer("errors");
                this.SpanIndicatorLayers.Add(errors);
            }
            errors.Clear();
            foreach (ParseError e in this.CompileResult.Errors) {
                errors.Add(new SquiggleLineIndicator(e.message, Color.Red), new TextRange(e.offset, e.offset + e.length));
            }
        }

        /// <summary>
        /// Sets the same text again, which raises the editor's text changed notification: the
        /// editor recompiles and the project is marked edited.
        /// </summary>
        public void ForceTextChanged() {
            this.Text = this.Text;
        }
    }
}
