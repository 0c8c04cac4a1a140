/*
 * Opcode 256, then two words filled from x by loadbop; value keeps x.
 */
namespace AMLCompiler
{
  public class OP_PUSHCI : OP
  {
    public OP_PUSHCI () {}
    public OP_PUSHCI(int x)
    {
      bop = new ushort[3];
      bop[0] = 256;   // OPC_PUSHCI
      loadbop(1,x);
      value = x;
    }
  }
}
