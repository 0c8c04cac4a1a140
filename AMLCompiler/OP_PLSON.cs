/*
 * A three-word instruction: opcode 1040, then n cast to ushort, then flags.
 */
namespace AMLCompiler
{
  public class OP_PLSON : OP
  {
    public OP_PLSON () {} 
    public OP_PLSON(int n, ushort flags)
    {
      bop = new ushort[] {1040, (ushort) n, flags}; // OPC_PLSON
    }
  }
}
