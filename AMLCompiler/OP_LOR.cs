/*
 * An instruction encoded as word 518 alone, with no operands following it.
 */
namespace AMLCompiler
{
  public class OP_LOR : OP
  {
    public OP_LOR()
    {
      bop = new ushort[] {518};	// OPC_LOR
    }
  }
}
