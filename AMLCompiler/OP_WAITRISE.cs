/*
 * Three words: opcode 771, then inno, then a zero word.
 */
namespace AMLCompiler
{
  public class OP_WAITRISE : OP
  {
    public OP_WAITRISE () {}
    public OP_WAITRISE(ushort inno)
    {
      bop = new ushort[] {771, inno, 0}; //OPC_WAITRISE
    }
  }
}
