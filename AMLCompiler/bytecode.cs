/*
 * Defines one class per bytecode instruction; each constructor builds the instruction's encoded
 * words in the inherited bop array, with the opcode value in word 0 and operands in the following
 * words. Classes derived from OP_OFFSETFIX also store an uppercased name and set loc to the index
 * where two zero words are left in bop. Int arguments are narrowed with unchecked ushort casts, so
 * only their low 16 bits survive. Single-word opcodes set bop in their parameterless constructor;
 * the other parameterless constructors leave bop as the base class initializes it.
 */
using System;

namespace AMLCompiler
{
    #region Opcodes

    public class OP_IEVTDEF : OP
    {
        public OP_IEVTDEF()
        {
        }

        public OP_IEVTDEF(int id, int trans, int din)
        {
            // Word 0 is 0x900; id, trans and din follow in that order, each truncated to 16 bits,
            // so an id of 70000 is stored as 4464.
            bop = new ushort[4] { 0x900, (ushort)id, (ushort)trans, (ushort)din };
        }
    }

    public class OP_IEVTGATE : OP
    {
        public OP_IEVTGATE()
        {
        }

        public OP_IEVTGATE(int din, int state)
        {
            // 0x910 and din come first, with the state value in the third word.
            bop = new ushort[3] { 0x910, (ushort)din, (ushort)(state) };
        }
    }

    public class OP_IEVTED : OP
    {
        public OP_IEVTED()
        {
        }

        public OP_IEVTED(ushort n, ushort flags)
        {
            // OP_IEVTCC takes the same two operands but encodes 0x930 instead of 0x931.
            bop = new ushort[3] { 0x931, n, flags };
        }
    }

    public class OP_IEVTE : OP
    {
        public OP_IEVTE()
        {
        }

        public OP_IEVTE(ushort n)
        {
            // The operand n is already a ushort, so no narrowing happens here, as in OP_IEVTD.
            bop = new ushort[2] { 0x902, n };
        }
    }

    public class OP_IEVTD : OP
    {
        public OP_IEVTD()
        {
        }

        public OP_IEVTD(ushort n)
        {
            bop = new ushort[2] { 0x903, n };
        }
    }

    public class OP_IEVTCC : OP
    {
        public OP_IEVTCC()
        {
        }

        public OP_IEVTCC(ushort n, ushort flags)
        {
            bop = new ushort[3] { 0x930, n, flags };
        }
    }


    public class OP_CALLX : OP
    {
        public OP_CALLX()
        {
        }

        public OP_CALLX(int argcount, int offset)
        {
            // The argument count is ORed into the opcode word rather than given its own word, so
            // argcount 3 gives 0x13; offset goes in word 1.
            bop = new ushort[2] { (ushort)(0x10 | argcount), (ushort)offset };
        }
    }

    public class OP_END : OP
    {
        public OP_END()
        {
            bop = new ushort[1] { 0x401 };
        }
    }

    public class OP_TIMBEG : OP_OFFSETFIX
    {
        public OP_TIMBEG()
        {
        }

        public OP_TIMBEG(string name)
        {
            // ToUpper throws NullReferenceException on a null name; uppercasing makes names that
            // differ only in case store the same value.
            this.name = name.ToUpper();

            // Words 1 and 2 are left zero, and loc 1 marks the first of them.
            bop = new ushort[3] { 0x420, 0, 0 };
            loc = 1;
        }
    }

    public class OP_TIMEND : OP
    {
        public OP_TIMEND()
        {
            bop = new ushort[1] { 0x421 };
        }
    }


    public class OP_PULSEOUT : OP
    {
        public OP_PULSEOUT()
        {
        }

        public OP_PULSEOUT(int outno)
        {
            bop = new ushort[2] { 0x40E, (ushort)outno };
        }
    }


    public class OP_AXIS : OP_OFFSETFIX
    {
        public OP_AXIS()
        {
        }

        public OP_AXIS(ushort a, string name)
        {
            this.name = name.ToUpper();
            // The axis number a occupies word 1, so the zero pair moves to words 2 and 3 and loc
            // is 2 rather than 1.
            bop = new ushort[4] { 0x120, a, 0, 0 };
            loc = 2;
        }
    }

    public class OP_BR : OP_OFFSETFIX
    {
        public OP_BR()
        {
        }

        public OP_BR(string name)
        {
            this.name = name.ToUpper();

            // OP_BRZ, OP_BRNZ, OP_BTNP, OP_BSUB, OP_BSUBNZ and OP_DRAD share this three-word
            // layout and differ only in the opcode word.
            bop = new ushort[3] { 0x300, 0, 0 };
            loc = 1;
        }
    }


    public class OP_BRZ : OP_OFFSETFIX
    {
        public OP_BRZ()
        {
        }

        public OP_BRZ(string name)
        {
            this.name = name.ToUpper();

            bop = new ushort[3] { 0x301, 0, 0 };
            loc = 1;
        }
    }


    public class OP_BRNZ : OP_OFFSETFIX
    {
        public OP_BRNZ()
        {
        }

        public OP_BRNZ(string name)
        {
            this.name = name.ToUpper();

            bop = new ushort[3] { 0x302, 0, 0 };
            loc = 1;
        }
    }

    public class OP_BTNP : OP_OFFSETFIX
    {
        public OP_BTNP()
        {
        }
        public OP_BTNP(string name)
        {
            this.name = name.ToUpper();

            bop = new ushort[3] { 0x313, 0, 0 };
            loc = 1;
        }
    }

    public class OP_BSUB : OP_OFFSETFIX
    {
        public OP_BSUB()
        {
        }
        public OP_BSUB(string name)
        {
            this.name = name.ToUpper();
            bop = new ushort[3] { 0x320, 0, 0 };
            loc = 1;
        }
    }

    public class OP_BSUBNZ : OP_OFFSETFIX
    {
        public OP_BSUBNZ()
        {
        }
        public OP_BSUBNZ(string name)
        {
            this.name = name.ToUpper();
            bop = new ushort[3] { 0x322, 0, 0 };
            loc = 1;
        }
    }

    public class OP_RET : OP
    {
        public OP_RET()
        {
            bop = new ushort[1] { 0x273 };
        }
    }

    public class OP_DREN : OP
    {
        public OP_DREN()
        {
            bop = new ushort[1] { 0x404 };
        }
    }

    public class OP_DRDIS : OP
    {
        public OP_DRDIS()
        {
            bop = new ushort[1] { 0x405 };
        }
    }

    public class OP_DELAY : OP
    {
        public OP_DELAY()
        {
            bop = new ushort[1] { 0x407 };
        }
    }

    public class OP_ZERO : OP
    {
        public OP_ZERO()
        {
            bop = new ushort[1] { 0x408 };
        }
    }

    public class OP_RELAX : OP
    {
        public OP_RELAX()
        {
            bop = new ushort[1] { 0x409 };
        }
    }

    public class OP_CALL : OP
    {
        public OP_CALL()
        {
        }

        public OP_CALL(ushort n)
        {
            // The opcode word is 0x000, followed by n.
            bop = new ushort[2] { 0x000, n };
        }
    }

    public class OP_DRAD : OP_OFFSETFIX
    {
        public OP_DRAD()
        {
        }

        public OP_DRAD(string name)
        {
            this.name = name.ToUpper();
            bop = new ushort[3] { 0x602, 0, 0 };
            loc = 1;
        }
    }

    public class OP_COUPLE : OP
    {
        public OP_COUPLE()
        {
        }

        public OP_COUPLE(int source, int n)
        {
            // source comes before n, and both are truncated to 16 bits.
            bop = new ushort[3] { 0x803, (ushort)source, (ushort)n };
        }
    }

    public class OP_OUT : OP
    {

        /// <summary>
        /// This is the only class here without a parameterless constructor, so it must be created
        /// with ons and offs, which fill words 1 and 2 after 0x40B.
        /// </summary>
        public OP_OUT(ushort ons, ushort offs)
        {
            bop = new ushort[3] { 0x40B, ons, offs };
        }
    }
    #endregion
}
