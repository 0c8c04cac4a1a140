/*
 * Compiles small AML sources with Compiler.CompileAML and checks the errors, the POB image, the
 * text listing and the data-region flag. Words turns the image back into 16-bit words so the
 * expected output can be written as numbers.
 */
using System;
using System.Linq;
using NUnit.Framework;
using AMLCompiler;

namespace INControl.Tests.AMLCompiler
{
    [TestFixture]
    public class CompilerTests
    {
        static ushort[] Words(AMLCompileResult r)
        {
            // Integer division drops a trailing odd byte, and BitConverter reads each pair in the
            // machine's byte order.
            byte[] b = r.POBasBytes();
            return Enumerable.Range(0, b.Length / 2).Select(i => BitConverter.ToUInt16(b, i * 2)).ToArray();
        }

        [Test]
        public void ProgramCompilesToWordsListingAndLabelOffsets()
        {
            AMLCompileResult r = Compiler.CompileAML(
                "        SETOUT 1      // output 1 on\r\n" +
                "        WAITRISE 2\r\n" +
                "        TIMBEG tdone\r\n" +
                "        LDT 500\r\n" +
                "        DELAY\r\n" +
                "TDONE:  TIMEND\r\n" +
                "        CLROUT 1\r\n" +
                "        BR done\r\n" +
                "        SETOUT 2\r\n" +
                "DONE:   END\r\n");

            Assert.That(r.Errors, Is.Empty);
            // Label operands are byte offsets written as two words. TDONE's TIMEND is word 11, so
            // byte 22, and DONE's END is word 19, so byte 38. The BR is word 14, byte 0x1C, as the
            // listing line below shows.
            Assert.That(Words(r), Is.EqualTo(new ushort[] { 1036, 1, 771, 2, 0, 0x420, 22, 0, 1072, 500, 0x407, 0x421,
                1037, 1, 0x300, 38, 0, 1036, 2, 0x401 }));
            string text = r.POBasText("MAIN");
            StringAssert.Contains("/* 00001C */ 0x0300,0x0026,0x0000,", text);
            StringAssert.Contains("/* BR DONE */", text);
            StringAssert.Contains("/* 000016 */", text);
            Assert.That(r.HasDataRegion, Is.False);
        }

        [Test]
        public void UnknownMnemonicAndUndefinedLabelAreReportedAndCompilationGoesOn()
        {
            AMLCompileResult r = Compiler.CompileAML("SETOUT 1\nFOO 2\nBR NOWHERE\nEND");

            // Offsets count characters: FOO starts after the 9 characters of "SETOUT 1\n", and
            // NOWHERE starts at 18, after "FOO 2\n" and "BR ".
            Assert.That(r.Errors.Select(e => e.offset + ":" + e.length), Is.EqualTo(new[] { "9:3", "18:7" }));
            StringAssert.Contains("FOO", r.Errors[0].message);
            StringAssert.Contains("NOWHERE", r.Errors[1].message);
            // FOO emits no words, while the unresolved BR still takes its three words, with a
            // target of 0.
            Assert.That(Words(r), Is.EqualTo(new ushort[] { 1036, 1, 0x300, 0, 0, 0x401 }));
        }

        [Test]
        public void ConstantsEncodeLowWordFirst()
        {
            AMLCompileResult r = Compiler.CompileAML("PUSHCI -2\nPUSHCL 0x123456789\nPUSHCF 1.5\nPUSHCD -0.25");

            // Each value is split from its low end: -2 as 0xFFFFFFFE, the long as four words, 1.5
            // as the single 0x3FC00000 and -0.25 as the double 0xBFD0000000000000.
            Assert.That(Words(r), Is.EqualTo(new ushort[] { 256, 0xFFFE, 0xFFFF, 257, 0x6789, 0x2345, 1, 0,
                258, 0, 0x3FC0, 259, 0, 0, 0, 0xBFD0 }));
        }
    }
}
