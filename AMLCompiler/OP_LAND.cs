/*
 * An operand-free instruction whose code array contains just the word 519.
 */
namespace AMLCompiler
{
  public class OP_LAND : OP
  {
    public OP_LAND()
    {
      bop = new ushort[] {519};	// OPC_LAND
    }
  }
}
