/*
 * Compiles AML text by parsing it and then running fixup passes over every statement's opcodes in
 * a fixed order: variables, stack size, POB references, label positions and finally label offsets.
 */
using System;

namespace AMLCompiler
{
	/// <summary>
	/// Compiler 的摘要说明。
	/// </summary>
	public class Compiler
	{
		public static AMLCompileResult CompileAML(string text)
		{
			AMLCompileResult rv=AMLCompileResult.Parse(new StringStream(text));
			foreach(AMLStatement s in rv.Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					if(op is OP_VARFIX )
						(op as OP_VARFIX).fixupVar(rv.Parser,s);
					if(op is OP_VARFIX2 )
						(op as OP_VARFIX2).fixupVar(rv.Parser,s);
				}
			}
			foreach(AMLStatement s in rv.Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					if(op is OP_STACKFIX )
					{
						(op as OP_STACKFIX).fixupSTACK((ushort)rv.Parser.LVars.Count);
						// Only the first OP_STACKFIX in each statement gets the local variable
						// count.
						break;
					}
				}

			}
			foreach(AMLStatement s in rv.Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					if(op is OP_POBFIX )
						(op as OP_POBFIX).fixupPOB(rv.Parser);
				}

			}

			//
			// ラベル位置を解析し、修正する
			//
			int LabelPosition=0;
			// Label positions are cumulative byte offsets from the start of the program. They are
			// computed after the earlier fixups and before the OP_OFFSETFIX pass, so a fixup can
			// use labels that come after it.
			foreach(AMLStatement s in rv.Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					if(op is OP_LABEL )
						rv.Parser.Labels[op.name]=LabelPosition;
					LabelPosition+=op.SizeInBytes;
				}

			}

			foreach(AMLStatement s in rv.Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					if(op is OP_OFFSETFIX )
						(op as OP_OFFSETFIX).fixupLabel(s,rv.Parser);
				}

			}

			return rv;
		}
	}
}
