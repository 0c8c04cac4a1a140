/*
 * Opcode 259, then four words that loadbop fills from x; value also keeps x.
 */
namespace AMLCompiler
{
  public class OP_PUSHCD : OP
  {
    public OP_PUSHCD () {}
    public OP_PUSHCD(double x)
    {
      bop = new ushort[5];
      bop[0] = 259;   // OPC_PUSHCD
      loadbop(1,x);
      value = x;
    }
  }
}
