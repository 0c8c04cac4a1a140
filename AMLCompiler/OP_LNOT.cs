/*
 * A single-word instruction, 520, whose constructor sets no operand words.
 */
namespace AMLCompiler
{
  public class OP_LNOT : OP
  {
    public OP_LNOT()
    {
      bop = new ushort[] {520};	// OPC_LNOT
    }
  }
}
