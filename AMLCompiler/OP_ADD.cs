/*
 * Defines an instruction encoded as the lone word 524, with no operands.
 */
namespace AMLCompiler
{
  public class OP_ADD : OP
  {
    public OP_ADD()
    {
      bop = new ushort[] {524};	// OPC_ADD
    }
  }
}
