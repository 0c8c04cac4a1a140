/*
 * An instruction encoded only as word 1074, with no operand words after it.
 */
namespace AMLCompiler
{
  public class OP_DECT : OP
  {
    public OP_DECT()
    {
      bop = new ushort[] {1074};	// OPC_DECT
    }
  }
}
