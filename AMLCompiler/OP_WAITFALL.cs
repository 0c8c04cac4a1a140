/*
 * Three words: opcode 772, then inno, then a zero word.
 */
namespace AMLCompiler
{
  public class OP_WAITFALL : OP
  {
    public OP_WAITFALL () {}
    public OP_WAITFALL(ushort inno)
    {
      bop = new ushort[] {772, inno, 0}; // OPC_WAITFALL
    }
  }
}
