/*
 * Encodes an operand-free instruction as the single word 528.
 */
namespace AMLCompiler
{
  public class OP_NEG : OP
  {
    public OP_NEG()
    {
      bop = new ushort[] {528};	// OPC_NEG
    }
  }
}
