/*
 * Runs the IOEdit form by hand: it fills the form's public fields, calls PreShow and then shows
 * the form modally, so someone must close the dialog before the test ends.
 */
using NUnit.Framework;

namespace DorroBex
{
    [TestFixture]
    public class IOEditTest
    {
        [Test]
        public void Test()
        {
            int N = 17;
            IOEdit form = new IOEdit();
            form.n = N;
            form.values = new string[] {"FUNC 1", "FUNC 2", "FUNC 3", "FUNC 4", "FUNC 5"};
            form.config = new int[form.n];
            for (int n = 0; n < form.n; n++)
            {
                // Odd indices get 128 and even ones get 0, so entries 0, 1 and 2 hold 0, 128 and
                // 0.
                form.config[n] = (n & 1) > 0 ? 128 : 0;
            }
            form.prefix = "Output #";
            form.PreShow();
            form.ShowDialog();
            form.Dispose();
        }
    }
}
