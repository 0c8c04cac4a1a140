using System;
using System.Collections.Generic;
using System.Globalization;

namespace AMLCompiler
{
  /// <summary>
  /// Base of every opcode: its words (bop), the label it names (name) and the constant it
  /// pushes (value).
  /// </summary>
  public class OP
  {
    public ushort[] bop;
    public string name;
    public object value;

    /// <summary>
    /// Two bytes per word, as POBasBytes emits them.
    /// </summary>
    public int SizeInBytes
    {
      get { return bop.Length * 2; }
    }

    /// <summary>
    /// The listing comment: the mnemonic with its label name or constant. POBasText asks only
    /// for this form (words false).
    /// </summary>
    public string ToString(bool words)
    {
      string s = GetType().Name.Substring(3);
      if (value != null)
        s += " " + Convert.ToString(value, CultureInfo.InvariantCulture);
      else if (name != null)
        s += " " + name;
      return s;
    }

    // The value's little-endian bytes go into consecutive words from index, low word first.
    protected void loadbop(int index, int x) { load(index, BitConverter.GetBytes(x)); }
    protected void loadbop(int index, float x) { load(index, BitConverter.GetBytes(x)); }
    protected void loadbop(int index, long x) { load(index, BitConverter.GetBytes(x)); }
    protected void loadbop(int index, double x) { load(index, BitConverter.GetBytes(x)); }

    void load(int index, byte[] b)
    {
      for (int i = 0; i < b.Length; i += 2)
        bop[index + i / 2] = BitConverter.ToUInt16(b, i);
    }
  }

  /// <summary>
  /// A sequence of ops.
  /// </summary>
  public class SOP : ICloneable
  {
    public List<OP> ilist = new List<OP>();

    public void Add(OP op) { ilist.Add(op); }

    public void Add(SOP sop) { ilist.AddRange(sop.ilist); }

    public object Clone()
    {
      SOP rv = new SOP();
      rv.ilist.AddRange(ilist);
      return rv;
    }
  }
}
