/*
 * A two-word instruction: opcode 1072 followed by the caller-supplied value t.
 */
namespace AMLCompiler
{
  public class OP_LDT : OP
  {
    public OP_LDT(ushort t)
    {
      bop = new ushort[] {1072, t};	// OPC_LDT
    }
  }
}
