/*
 * A one-word instruction whose constructor sets opcode 525 with no operands.
 */
namespace AMLCompiler
{
  public class OP_SUB : OP
  {
    public OP_SUB()
    {
      bop = new ushort[] {525};	// OPC_SUB
    }
  }
}
