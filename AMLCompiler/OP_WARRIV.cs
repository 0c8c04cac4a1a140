/*
 * An instruction represented by word 775 only, with no operand words.
 */
namespace AMLCompiler
{
  public class OP_WARRIV : OP
  {
    public OP_WARRIV()
    {
      bop = new ushort[] {775};	//OPC_WARRIV
    }
  }
}
