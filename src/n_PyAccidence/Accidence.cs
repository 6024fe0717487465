/*
 * Splits source text into WordList entries with 1-based line and column, and Init must run first
 * to fill the symbol table. A stack of indent widths turns each deeper line into one indent marker
 * and each shallower line into one dedent per popped level. Levels still open at the end are
 * closed before the final end marker.
 */
using System;
using System.Collections.Generic;
using n_PyWordList;
using n_PyET;

namespace n_PyAccidence
{
	//词法分析: 切词, 缩进变为 <缩进>/<退格>, 每个逻辑行以 <换行> 结束
	public static class Accidence
	{
		public const string NL = "<换行>", IN = "<缩进>", DE = "<退格>", END = "<结束>";
		static string[] Symbols;

		public static void Init()
		{
			//双字符的在前
			Symbols = "== != <= >= << >> = < > + - * / % ( ) , . : ; ! ~ & | ^".Split(' ');
		}

		public static void CutSource(string Source)
		{
			WordList.Clear();
			var Indent = new Stack<int>();
			Indent.Push(0);
			string[] Lines = Source.Replace("\r", "").Split('\n');
			int l = 0;
			Action<string, int> Add = (w, c) => WordList.Add(w, l + 1, c + 1);
			for (; l < Lines.Length; l++)
			{
				string s = Lines[l];
				int i = 0, w = 0;
				//tab 对齐到 8 列
				for (; i < s.Length && (s[i] == ' ' || s[i] == '\t'); i++)
				{
					// Tabs jump to the next multiple of 8, so width 3 becomes 8 and width 8
					// becomes 16.
					w = s[i] == '\t' ? w / 8 * 8 + 8 : w + 1;
				}
				//空行和注释行不影响缩进
				if (i == s.Length || s[i] == '#')
				{
					continue;
				}
				if (w > Indent.Peek())
				{
					Indent.Push(w);
					Add(IN, i);
				}
				for (; w < Indent.Peek(); Indent.Pop())
				{
					Add(DE, i);
				}
				// A width that lies between stacked levels, such as 2 with levels 0 and 4, matches
				// none of them and is reported at the last word added.
				if (w != Indent.Peek())
				{
					ET.WriteParseError(WordList.length - 1, "缩进不一致");
				}
				while (i < s.Length && s[i] != '#')
				{
					int b = i;
					if (s[i] == ' ' || s[i] == '\t')
					{
						i++;
						continue;
					}
					//标识符, 关键字, 数值
					if (char.IsLetterOrDigit(s[i]) || s[i] == '_')
					{
						for (; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_'); i++) ;
					}
					else
					{
						string Sym = Array.Find(Symbols, x => string.CompareOrdinal(s, b, x, 0, x.Length) == 0);
						if (Sym == null)
						{
							Add(s[b].ToString(), b);
							ET.WriteParseError(WordList.length - 1, "非法字符: " + s[b]);
							i++;
							continue;
						}
						i += Sym.Length;
					}
					Add(s.Substring(b, i - b), b);
				}
				Add(NL, s.Length);
			}
			for (l--; Indent.Count > 1; Indent.Pop())
			{
				Add(DE, 0);
			}
			Add(END, 0);
		}
	}
}
