/*
 * Opcode 258, then two words that loadbop fills from x; value also keeps x.
 */
namespace AMLCompiler
{
  public class OP_PUSHCF : OP
  {
    public OP_PUSHCF () {}
    public OP_PUSHCF(float x)
    {
      bop = new ushort[3];
      bop[0] = 258;   // OPC_PUSHCF
      loadbop(1, x);
      value = x;
    }
  }
}
