/*
 * A single-word instruction encoded as 515, with nothing after the opcode word.
 */
namespace AMLCompiler
{
  public class OP_CMPGT : OP
  {
    public OP_CMPGT()
    {
      bop = new ushort[] {515};	// OPC_CMPGT
    }
  }
}
