/*
 * An instruction made up solely of word 1073, with no operands appended.
 */
namespace AMLCompiler
{
  public class OP_INCT : OP
  {
    public OP_INCT()
    {
      bop = new ushort[] {1073};	// OPC_INCT
    }
  }
}
