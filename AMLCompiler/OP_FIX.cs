namespace AMLCompiler
{
  /// <summary>
  /// An op that names a label: fixupLabel writes the label's byte offset from the start of
  /// the POB into the two words at loc, low word first. The parser reports undefined labels.
  /// </summary>
  public abstract class OP_OFFSETFIX : OP
  {
    internal int loc;

    internal void fixupLabel(AMLStatement s, IParser p)
    {
      int x;
      if (!p.Labels.TryGetValue(name, out x))
        return;
      bop[loc] = (ushort)x;
      bop[loc + 1] = (ushort)(x >> 16);
    }
  }

  /// <summary>
  /// An op with a variable operand, resolved against the GVars/LVars tables.
  /// </summary>
  public abstract class OP_VARFIX : OP
  {
    internal abstract void fixupVar(IParser p, AMLStatement s);
  }

  /// <summary>
  /// An op with two variable operands.
  /// </summary>
  public abstract class OP_VARFIX2 : OP
  {
    internal abstract void fixupVar(IParser p, AMLStatement s);
  }

  /// <summary>
  /// An op naming a POB, resolved against the POBs table.
  /// </summary>
  public abstract class OP_POBFIX : OP
  {
    internal abstract void fixupPOB(IParser p);
  }

  /// <summary>
  /// A label definition; it takes no bytes.
  /// </summary>
  public class OP_LABEL : OP
  {
    public OP_LABEL(string name)
    {
      this.name = name.ToUpper();
      bop = new ushort[0];
    }
  }

  /// <summary>
  /// Words of the POB's data region.
  /// </summary>
  public class OP_DATA : OP
  {
    public OP_DATA(ushort[] words)
    {
      bop = words;
    }

    public bool ZeroLength
    {
      get { return bop.Length == 0; }
    }
  }
}
