/*
 * A single-word instruction, opcode 774, with no operands in its array.
 */
namespace AMLCompiler
{
  public class OP_WINPOS : OP
  {
    public OP_WINPOS()
    {
      bop = new ushort[] {774};	//OPC_WINPOS
    }
  }
}
