/*
 * Builds an instruction whose encoding is just the word 522, with no operands.
 */
namespace AMLCompiler
{
  public class OP_BAND : OP
  {
    public OP_BAND()
    {
      bop = new ushort[] {522};	// OPC_BAND
    }
  }
}
