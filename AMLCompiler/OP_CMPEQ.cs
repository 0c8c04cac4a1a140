/*
 * An operand-free instruction whose code array is just the word 512.
 */
namespace AMLCompiler
{
  public class OP_CMPEQ : OP
  {
    public OP_CMPEQ()
    {
      bop = new ushort[] {512};	// OPC_CMPEQ
    }
  }
}
