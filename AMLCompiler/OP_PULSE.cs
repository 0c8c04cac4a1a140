/*
 * A two-word instruction: opcode 1038, then the caller-supplied operand n.
 */
namespace AMLCompiler
{
  public class OP_PULSE : OP
  {
    public OP_PULSE () {}
    public OP_PULSE(ushort n)
    {
      bop = new ushort[] {1038, n};  // OPC_PULSE
    }
  }
}
