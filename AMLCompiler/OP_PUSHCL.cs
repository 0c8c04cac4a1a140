/*
 * Opcode 257, then four words filled from x by loadbop; value keeps x.
 */
namespace AMLCompiler
{
  public class OP_PUSHCL : OP
  {
    public OP_PUSHCL () {}
    public OP_PUSHCL(long x)
    {
      bop = new ushort[5];
      bop[0] = 257;   // OPC_PUSHCL
      loadbop(1,x);
      value = x;
    }
  }
}
