/*
 * An instruction encoded by the lone word 514, with no operand values.
 */
namespace AMLCompiler
{
  public class OP_CMPLT : OP
  {
    public OP_CMPLT()
    {
      bop = new ushort[] {514};	// OPC_CMPLT
    }
  }
}
