/*
 * An instruction emitted as one operand-free word, 530, set when it is constructed.
 */
namespace AMLCompiler
{
  public class OP_BIT : OP
  {
    public OP_BIT()
    {
      bop = new ushort[] {530};	// OPC_BIT
    }
  }
}
