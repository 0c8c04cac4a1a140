/*
 * A one-word instruction holding opcode 529 and no operand words.
 */
namespace AMLCompiler
{
  public class OP_MOD : OP
  {
    public OP_MOD()
    {
      bop = new ushort[] {529};	// OPC_MOD
    }
  }
}
