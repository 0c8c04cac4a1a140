/*
 * A one-word instruction whose constructor stores opcode 513 and nothing else.
 */
namespace AMLCompiler
{
  public class OP_CMPNE : OP
  {
    public OP_CMPNE()
    {
      bop = new ushort[] {513};	// OPC_CMPNE
    }
  }
}
