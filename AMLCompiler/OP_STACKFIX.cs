/*
 * fixupSTACK overwrites word 1, so bop must already hold at least two words.
 */
namespace AMLCompiler
{
  public class OP_STACKFIX : OP
  {
    internal void fixupSTACK (ushort x)
    {
      bop[1] = x;
    }
  }
}
