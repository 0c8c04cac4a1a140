/*
 * An instruction holding a single opcode word, 517, with no operands after it.
 */
namespace AMLCompiler
{
  public class OP_CMPGE : OP
  {
    public OP_CMPGE()
    {
      bop = new ushort[] {517};	// OPC_CMPGE
    }
  }
}
