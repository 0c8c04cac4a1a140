/*
 * Opcode 1536 plus operand n, which the inherited fixupSTACK can later overwrite.
 */
namespace AMLCompiler
{
  public class OP_STACK : OP_STACKFIX
  {
    public OP_STACK (ushort n)
    {
      bop = new ushort[] {1536, n};  // OPC_STACK
    }
  }
}
