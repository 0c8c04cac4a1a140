/*
 * Holds one parsed statement: its source positions and the opcode list it compiled to. Add ignores
 * null, SizeInBytes sums the opcodes' sizes, and Clone copies the positions and clones the list.
 */
using System;

namespace AMLCompiler
{
	/// <summary>
	/// Statement の概要の説明です。
	/// </summary>
	public class AMLStatement:ICloneable
	{
		internal int pos;
		internal int endpos;
		internal SOP ilist=new SOP();
		internal AMLStatement()
		{
		}
		internal AMLStatement(int pos,int endpos)
		{
			this.pos=pos;
			this.endpos=endpos;
		}

		internal void Add(OP op)
		{
			if(op==null)
				return;
			ilist.Add(op);
		}
		internal void Add(SOP mop)
		{
			if(mop==null)
				return;
			ilist.Add(mop);
		}

		#region ICloneable メンバ

		internal int SizeInBytes
		{
			get
			{
				int rv=0;
				foreach(OP op in ilist.ilist)
				{
					rv+=op.SizeInBytes;
				}
				return rv;
			}
		}

		public object Clone()
		{
			AMLStatement rv=new AMLStatement(pos,endpos);
			rv.ilist=(SOP)ilist.Clone();

			return rv;
		}
		#endregion

	}
}
