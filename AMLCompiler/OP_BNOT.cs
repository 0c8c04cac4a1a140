/*
 * Encodes an instruction as the single word 523, with no operand.
 */
namespace AMLCompiler
{
  public class OP_BNOT : OP
  {
    public OP_BNOT()
    {
      bop = new ushort[] {523};	// OPC_BNOT
    }
  }
}
