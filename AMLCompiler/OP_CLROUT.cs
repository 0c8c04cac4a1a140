/*
 * An instruction encoded as word 1037 followed by the caller's operand n.
 */
namespace AMLCompiler
{
  public class OP_CLROUT : OP
  {
    public OP_CLROUT () {}
    public OP_CLROUT(ushort n)
    {
      bop = new ushort[] {1037, n};  // OPC_CLROUT
    }
  }
}
