/*
 * A two-word instruction that pairs opcode 1034 with the caller's flags word.
 */
namespace AMLCompiler
{
  public class OP_SETT : OP
  {
    public OP_SETT(ushort flags)
    {
      bop = new ushort[] {1034, flags};	// OPC_SETT
    }
  }
}
