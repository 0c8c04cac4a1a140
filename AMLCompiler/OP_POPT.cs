/*
 * An instruction encoded solely as word 1076, with no operand words.
 */
namespace AMLCompiler
{
  public class OP_POPT : OP
  {
    public OP_POPT()
    {
      bop = new ushort[] {1076};	// OPC_POPT
    }
  }
}
