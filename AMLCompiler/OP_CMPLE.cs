/*
 * Builds a one-word instruction, opcode 516, with no operand words.
 */
namespace AMLCompiler
{
  public class OP_CMPLE : OP
  {
    public OP_CMPLE()
    {
      bop = new ushort[] {516};	// OPC_CMPLE
    }
  }
}
