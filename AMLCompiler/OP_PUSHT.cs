/*
 * An instruction encoded only as word 1075, with no operands attached.
 */
namespace AMLCompiler
{
  public class OP_PUSHT : OP
  {
    public OP_PUSHT()
    {
      bop = new ushort[] {1075};	// OPC_PUSHT
    }
  }
}
