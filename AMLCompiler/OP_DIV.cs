/*
 * Produces a single-word instruction, opcode 527, with no operand words.
 */
namespace AMLCompiler
{
  public class OP_DIV : OP
  {
    public OP_DIV()
    {
      bop = new ushort[] {527};	// OPC_DIV
    }
  }
}
