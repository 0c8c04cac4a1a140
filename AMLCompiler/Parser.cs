using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AMLCompiler
{
	public interface IParser
	{
		void Parse();
		List<AMLStatement> Statements { get; }
		List<string> GVars { get; }
		List<string> LVars { get; }
		List<string> POBs { get; }
		Dictionary<string,int> Labels { get; }
	}

	public interface ParserCallBack
	{
		void SyntaxError(ParseError p);
		void SemanticError(ParseError p);
		void Error(ParseError p);
		void Error(string message);
	}

	/// <summary>
	/// An error and the text it concerns: offset and length in characters of the source.
	/// </summary>
	public struct ParseError
	{
		public string message;
		public int offset;
		public int length;

		public ParseError(string message,int offset,int length)
		{
			this.message=message;
			this.offset=offset;
			this.length=length;
		}
	}

	public class StringStream:MemoryStream
	{
		public StringStream(string text):base(Encoding.UTF8.GetBytes(text))
		{
		}
	}

	/// <summary>
	/// One statement a line: an optional "NAME:" label, then a mnemonic (an opcode class name
	/// without "OP_") and its constructor arguments, separated by blanks or commas. "//" starts a
	/// comment. "DATA w,..." lines form the data region, which ends the POB; an empty one is
	/// added when the text declares none. Label operands are checked once all labels are known.
	/// </summary>
	public class Parser:IParser
	{
		readonly string text;
		readonly ParserCallBack callBack;

		public List<AMLStatement> Statements { get; } = new List<AMLStatement>();
		public List<string> GVars { get; } = new List<string>();
		public List<string> LVars { get; } = new List<string>();
		public List<string> POBs { get; } = new List<string>();
		public Dictionary<string,int> Labels { get; } = new Dictionary<string,int>();

		public Parser(Stream stream,ParserCallBack callBack)
		{
			text=new StreamReader(stream).ReadToEnd();
			this.callBack=callBack;
		}

		public void Parse()
		{
			List<KeyValuePair<OP,ParseError>> refs=new List<KeyValuePair<OP,ParseError>>();
			bool data=false;
			for(int pos=0;pos<=text.Length;)
			{
				int end=text.IndexOf('\n',pos);
				if(end<0)
					end=text.Length;
				string line=text.Substring(pos,end-pos);
				int c=line.IndexOf("//");
				if(c>=0)
					line=line.Substring(0,c);
				MatchCollection t=Regex.Matches(line,@"[^\s,:]+:?");
				int lineStart=pos;
				pos=end+1;
				if(t.Count==0)
					continue;
				AMLStatement s=new AMLStatement(lineStart+t[0].Index,lineStart+t[t.Count-1].Index+t[t.Count-1].Length);
				Statements.Add(s);
				int i=0;
				if(t[0].Value.EndsWith(":"))
				{
					string label=t[0].Value.TrimEnd(':');
					if(Operand(label,typeof(string))==null)
					{
						Syntax("Bad label '"+label+"'",lineStart,t[0]);
						continue;
					}
					OP_LABEL l=new OP_LABEL(label);
					s.Add(l);
					Labels[l.name]=0;
					i=1;
				}
				if(i<t.Count)
				{
					string m=t[i].Value.ToUpperInvariant();
					Type type=Operand(m,typeof(string))==null?null:typeof(OP).Assembly.GetType("AMLCompiler.OP_"+m);
					if(type==null || type.IsAbstract || !type.IsSubclassOf(typeof(OP)) || type==typeof(OP_STACKFIX) || type==typeof(OP_LABEL))
					{
						Syntax("Unknown mnemonic '"+t[i].Value+"'",lineStart,t[i]);
						continue;
					}
					bool isData=type==typeof(OP_DATA);
					if(data && !isData)
					{
						Syntax("Only DATA may follow the data region",lineStart,t[i]);
						continue;
					}
					// The constructor with the most parameters gives the operands; DATA takes any
					// number of words.
					ConstructorInfo ctor=null;
					foreach(ConstructorInfo ci in type.GetConstructors())
						if(ctor==null || ci.GetParameters().Length>ctor.GetParameters().Length)
							ctor=ci;
					ParameterInfo[] ps=ctor.GetParameters();
					int n=t.Count-i-1;
					if(!isData && ps.Length!=n)
					{
						Syntax(m+" takes "+ps.Length+" operand(s)",lineStart,t[i]);
						continue;
					}
					object[] args=new object[n];
					int bad=-1;
					for(int j=0;j<n && bad<0;j++)
					{
						args[j]=Operand(t[i+1+j].Value,isData?typeof(ushort):ps[j].ParameterType);
						if(args[j]==null)
							bad=i+1+j;
					}
					if(bad>=0)
					{
						Syntax("Bad operand '"+t[bad].Value+"' for "+m,lineStart,t[bad]);
						continue;
					}
					OP op=isData?new OP_DATA(Array.ConvertAll(args,a=>(ushort)a)):(OP)ctor.Invoke(args);
					s.Add(op);
					data|=isData;
					for(int j=0;j<n;j++)
						if(args[j] is string)
							refs.Add(new KeyValuePair<OP,ParseError>(op,new ParseError("Undefined label '"+args[j]+"'",lineStart+t[i+1+j].Index,t[i+1+j].Length)));
				}
			}
			if(!data)
			{
				AMLStatement s=new AMLStatement(text.Length,text.Length);
				s.Add(new OP_DATA(new ushort[0]));
				Statements.Add(s);
			}
			foreach(KeyValuePair<OP,ParseError> r in refs)
				if(!Labels.ContainsKey(r.Key.name))
					callBack.SemanticError(r.Value);
		}

		void Syntax(string message,int lineStart,Match m)
		{
			callBack.SyntaxError(new ParseError(message,lineStart+m.Index,m.Length));
		}

		/// <summary>
		/// The operand as the constructor parameter's type: a label name, or a decimal or 0x hex
		/// integer, or a number for float/double; null when it does not fit.
		/// </summary>
		static object Operand(string s,Type type)
		{
			if(type==typeof(string))
				return Regex.IsMatch(s,@"^[A-Za-z_]\w*$")?s:null;
			try
			{
				if(type==typeof(float) || type==typeof(double))
					return Convert.ChangeType(double.Parse(s,NumberStyles.Float,CultureInfo.InvariantCulture),type,CultureInfo.InvariantCulture);
				long x=s.StartsWith("0x",StringComparison.OrdinalIgnoreCase)?Convert.ToInt64(s.Substring(2),16):long.Parse(s,NumberStyles.AllowLeadingSign,CultureInfo.InvariantCulture);
				return Convert.ChangeType(x,type,CultureInfo.InvariantCulture);
			}
			catch(Exception)
			{
				return null;
			}
		}
	}
}
