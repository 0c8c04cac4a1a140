/*
 * Parses AML source from a stream into statements of opcodes and collects the parser's errors
 * through its callback methods. It can then render the result as commented hex text or as raw
 * bytes. Parse builds the result, whose constructor ties a new Parser to it, and then copies the
 * parser's statements. Each error's message is rewritten before it is stored, using the calling
 * parser method's name from the stack trace or patterns in the message text.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace AMLCompiler
{
	/// <summary>
	/// Summary description for AMLCompileResult.
	/// </summary>
	public class AMLCompileResult:ParserCallBack
	{
		public IParser Parser;
		public List<ParseError> Errors;
		public List<AMLStatement> Statements;
        
		/// <summary>
		/// Sorted list of keywords that Interpret searches; InterKWMapping gives a display name for
		/// some of them.
		/// </summary>
		private static ArrayList InterKWs=new ArrayList();
		private static System.Collections.Hashtable InterKWMapping=new Hashtable();
		static AMLCompileResult()
		{

			string[] KWs=new string[0];
			string[] KW2=new string[0];
			InterKWs.AddRange(KWs);
			for(int i=0;i<KW2.Length;i++)
			{
				// An entry of the form "name->shown" adds name to the list and maps it to shown;
				// entries without "->" are skipped.
				int idx=KW2[i].IndexOf("->");
				if(idx>=0)
				{
					InterKWs.Add(KW2[i].Substring(0,idx));
					InterKWMapping[KW2[i].Substring(0,idx)]=KW2[i].Substring(idx+2);
				}
			}
			// The sort is required because Interpret looks names up with BinarySearch.
			InterKWs.Sort();
		}
		internal static AMLCompileResult Parse(System.IO.Stream stream)
		{
			AMLCompileResult rv=new AMLCompileResult(stream);
			rv.Parser.Parse();
            
			// Statements is set only after parsing finishes, so the output methods and
			// HasDataRegion need Parse to have run first.
			rv.Statements=rv.Parser.Statements;
			return rv;
		}

		internal AMLCompileResult(System.IO.Stream stream)
		{
			// Created first because the parser may report errors before Parse returns.
			Errors=new List<ParseError>();
			Parser=new Parser(stream,this);
		}

		public string POBasText(string name)
		{
			string tmp=string.Empty;
			tmp+="// --------------------------------------------------------------------------------------------\r\n";
			tmp+="// < POB "+name+" >\r\n";
			int pc=0;
			foreach(AMLStatement s in Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					bool created=false;
					// pc is the op's byte offset, printed as six hex digits: 0x1A becomes 00001A.
					tmp+="/* "+pc.ToString("X").PadLeft(6,'0')+" */ ";
					string l=string.Empty;
					for(int j=0;j<op.bop.Length;j++)
					{
						l+="0x"+op.bop[j].ToString("X").PadLeft(4,'0');
						if(op is OP_DATA)
						{
							if(j!=op.bop.Length-1)
								l+=",";
						}
						else
							l+=",";

						// Each word adds 7 characters ("0x0001,"). The first line breaks after 8
						// words (56 ≥ 52) and carries the op's text; continuation lines start with
						// 13 spaces and also break after 8 words (69 ≥ 64).
						if(l.Length>=(created?64:52))
						{
							if(created)
								tmp+=l+"\r\n";
							else
								tmp+=l+" /* "+op.ToString(false)+" */\r\n";

							created=true;
							l="             ";
						}

					}

					// The rest is padded to column 56, and the op text is added only if no line
					// was flushed; a remainder of only spaces is dropped below.
					l=l.PadRight(56,' ');
					l+=(created?string.Empty:" /* "+op.ToString(false)+" */")+"\r\n";

					if(l.Trim().Length>0)
						tmp+=l;

					pc+=op.SizeInBytes;
				}
			}
			tmp+="//\r\n";

			tmp+="//    GVar Table\r\n";
			string ll=string.Empty;
			// Each entry is four hex digits, the name and two spaces; a line is flushed once it
			// passes 48 characters.
			for(int i=0;i<Parser.GVars.Count;i++)
			{
				ll+=i.ToString("X").PadLeft(4,'0')+" "+Parser.GVars[i]+"  ";
				if(ll.Length>48)
				{
					tmp+="//    "+ll+"\r\n";
					ll=string.Empty;
				}
			}
			if(ll.Length>0)
				tmp+="//    "+ll+"\r\n";

			tmp+="//    LVar Table\r\n";
			ll=string.Empty;
			for(int i=0;i<Parser.LVars.Count;i++)
			{
				ll+=i.ToString("X").PadLeft(4,'0')+" "+Parser.LVars[i]+"  ";
				if(ll.Length>48)
				{
					tmp+="//    "+ll+"\r\n";
					ll=string.Empty;
				}
			}
			if(ll.Length>0)
				tmp+="//    "+ll+"\r\n";

			tmp+="//    POB Table\r\n";
			ll=string.Empty;
			for(int i=0;i<Parser.POBs.Count;i++)
			{
				ll+=i.ToString("X").PadLeft(4,'0')+" "+Parser.POBs[i]+"  ";
				if(ll.Length>48)
				{
					tmp+="//    "+ll+"\r\n";
					ll=string.Empty;
				}
			}

			if(ll.Length>0)
				tmp+="//    "+ll+"\r\n";



			tmp+="// --------------------------------------------------------------------------------------------\r\n";
			return tmp;
            
		}

        /// <summary>
        /// The first OP_DATA in statement order decides the result, which is true unless that op is
        /// zero-length; it is also true when there is no OP_DATA.
        /// </summary>
        public bool HasDataRegion
        {
            get
            {
				foreach(AMLStatement s in Statements)
				{
					foreach(OP op in s.ilist.ilist)
					{
						if(op is OP_DATA)
							return !(op as OP_DATA).ZeroLength;
					}
				}
                return true;
			}
		}

		public byte[] POBasBytes()
		{
			List<byte> rv=new List<byte>();
			foreach(AMLStatement s in Statements)
			{
				foreach(OP op in s.ilist.ilist)
				{
					// Each 16-bit word becomes two bytes, in the platform byte order that
					// BitConverter uses.
					foreach(ushort b in op.bop)
						rv.AddRange(BitConverter.GetBytes(b));
				}
			}
			return rv.ToArray();
		}



		#region	ParserCallBack メンバ

		public void SyntaxError(ParseError p)
		{
			AddError(p);
		}

		public void SemanticError(ParseError p)
		{
			AddError(p);
		}
        
		public void Error(ParseError p)
		{
			AddError(p);
		}

		public void Error(string message)
		{
		}

		#endregion

		private void AddError(ParseError p)
		{
			Interpret(ref p);
			Errors.Add(p);
		}

		private void Interpret(ref ParseError p)
		{
			// Each stack frame is checked for a method of AMLCompiler.Parser. The method name,
			// between that prefix and the first "(", is looked up in InterKWs; if found, the
			// message becomes "Invalid / Missing 'name'", mapped through InterKWMapping where an
			// entry exists.
			string[] s=System.Environment.StackTrace.Split(new char[]{'\r'});
			foreach(string st in s)
			{
				int i=st.IndexOf("AMLCompiler.Parser.");
				if(i>=0)
				{
					i+="AMLCompiler.Parser.".Length;
					int j=st.IndexOf("(");
					if(j>=0 && i<=j)
					{
						string kw=st.Substring(i,j-i);
						int idx=InterKWs.BinarySearch(kw);
						if(idx>=0)
						{
							string reskw=(string)InterKWs[idx];
							if(InterKWMapping[reskw]!=null)
								reskw=(string)InterKWMapping[reskw];

							p.message="Invalid / Missing '"+reskw+"'";
							return;
						}

					}
				}

			}

			// Without a matching frame, patterns in the message are used instead: "foo KW
			// expected" becomes "'foo' expected".
			int n=p.message.IndexOf("KW ");
			if(n>=0)
			{
				p.message="'"+p.message.Substring(0,n-1)+"'"+p.message.Substring(n+2);
				return;
			}

			if(p.message.StartsWith("EOF "))
			{
				p.message="Unexpected character encoutered";
				return;
			}

			if(p.message.StartsWith("invalid") || p.message.StartsWith("this symbol not expected"))
			{
				int i=p.message.LastIndexOf(" ");
				if(i>=0)
				{
					string kw=p.message.Substring(i+1);
					int idx=InterKWs.BinarySearch(kw);
					if(idx>=0)
					{
						string reskw=(string)InterKWs[idx];
						if(InterKWMapping[reskw]!=null)
							reskw=(string)InterKWMapping[reskw];

						p.message="Invalid '"+reskw+"'";
						return;
					}

				}
			}

		}
	}
}
