/*
 * An instruction object whose code array holds only the opcode word 521.
 */
namespace AMLCompiler
{
  public class OP_BOR : OP
  {
    public OP_BOR()
    {
      bop = new ushort[] {521};	// OPC_BOR
    }
  }
}
