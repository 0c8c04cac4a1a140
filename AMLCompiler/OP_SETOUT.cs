/*
 * A two-word instruction: opcode 1036 followed by the operand n passed in.
 */
namespace AMLCompiler
{
  public class OP_SETOUT : OP
  {
    public OP_SETOUT () {}
    public OP_SETOUT(ushort n)
    {
      bop = new ushort[] {1036, n};  // OPC_SETOUT
    }
  }
}
