/*
 * An instruction whose code array is the single opcode word 526.
 */
namespace AMLCompiler
{
  public class OP_MUL : OP
  {
    public OP_MUL()
    {
      bop = new ushort[] {526};	// OPC_MUL
    }
  }
}
