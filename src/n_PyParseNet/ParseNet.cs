/*
 * Recursive-descent parser that turns the word list into a flat node table. One terminal node is
 * added per word first, so word i and node i share an index. Each routine then appends a
 * non-terminal whose slots hold child numbers, and returns its index. Words are read through the
 * shared position p. A syntax error throws OperationCanceledException, which Parse catches without
 * assigning Root. Binary expressions are built by precedence climbing on Python levels and wrapped
 * in bracket nodes where C levels from COper would regroup them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using n_PyET;
using n_PyWordList;
using n_PyAccidence;
using n_PyParseNet_inside;
using n_PyOperation;
using n_PyCOper;
using n_PyConstString;

namespace n_PyParseNet
{
	//语法分析: 第 i 个词就是第 i 个节点(@终结词), 其后接非终结节点
	//节点 [0] 为标签, 其余为节点序号, "-1" 为空
	public static class ParseNet
	{
		public static List<string[]> NodeSet;
		//根成员列表
		public static int Root;
		/// <summary>
		/// Index of the current word; each routine leaves it just past what it consumed.
		/// </summary>
		static int p;
		static bool InFunction;

		public static void Init()
		{
			NodeSet = new List<string[]>();
		}
		public static int Get(int Node, int Slot)
		{
			return int.Parse(NodeSet[Node][Slot]);
		}

		public static void Parse()
		{
			NodeSet.Clear();
			for (int i = 0; i < WordList.length; i++)
			{
				NodeSet.Add(new string[] { "@终结词" });
			}
			//词法有错时不再分析
			if (ET.isErrors())
			{
				return;
			}
			p = 0;
			InFunction = false;
			//遇到第一个语法错误即停止
			try
			{
				var m = new List<int>();
				while (Cur != Accidence.END)
				{
					m.Add(Cur == "def" ? 函数() : 语句());
				}
				Root = Add("@成员列表", m.ToArray());
			}
			catch (OperationCanceledException)
			{
			}
		}

		static string Cur { get { return WordList.GetWord(p); } }

		static int Add(string Tag, params int[] s)
		{
			NodeSet.Add(new[] { Tag }.Concat(s.Select(x => x.ToString())).ToArray());
			return NodeSet.Count - 1;
		}
		static void Error(int i, string Mes)
		{
			ET.WriteParseError(i, Mes);
			throw new OperationCanceledException();
		}
		static int Expect(string w)
		{
			if (Cur != w)
			{
				Error(p, "此处应为 " + w);
			}
			return p++;
		}
		static int Name(string Mes)
		{
			if (!WordType.isIdentifier(Cur))
			{
				Error(p, Mes);
			}
			return p++;
		}

		//[1]def [2]名称 [4]形参列表 [8]语句列表
		static int 函数()
		{
			int d = p++, n = Name("此处应为函数名"), l = Expect("("), s = -1;
			if (Cur != ")")
			{
				//形参与逗号相间
				var a = new List<int>();
				// For def f(a, b) the list holds the words a, the comma, and b.
				for (a.Add(Name("此处应为形参名")); Cur == ","; a.Add(Name("此处应为形参名")))
				{
					a.Add(p++);
				}
				s = Add("@形参列表", a.ToArray());
			}
			int r = Expect(")"), c = Expect(":");
			InFunction = true;
			int b = 块();
			InFunction = false;
			return Add("@函数", d, n, l, s, r, c, -1, b);
		}
		//冒号后同一行的简单语句, 或换行后缩进的语句块
		static int 冒号块()
		{
			Expect(":");
			return 块();
		}
		static int 块()
		{
			if (Cur != Accidence.NL)
			{
				return Add("@语句列表", 简单行().ToArray());
			}
			// A multi-line body must be a newline then an indent, and it ends at the matching
			// dedent, which is consumed.
			p++;
			Expect(Accidence.IN);
			var s = new List<int>();
			while (Cur != Accidence.DE)
			{
				s.Add(语句());
			}
			p++;
			return Add("@语句列表", s.ToArray());
		}
		static int 语句()
		{
			int k = p;
			switch (Cur)
			{
				case "def":
					Error(p, "函数只能定义在最外层");
					break;
				case "if":
					return 如果();
				case "while":
					p++;
					return Add("@当语句", k, 条件(), 冒号块());
				case "for":
					p++;
					int v = Name("此处应为循环变量");
					Expect("in");
					if (Cur != "range")
					{
						Error(p, "此处应为 range");
					}
					p++;
					Expect("(");
					//生成 v < E, E 按需加括号
					int e = Add("@表达式", 包(表达式(1), COper.Level["<"] + 1));
					Expect(")");
					return Add("@循环语句", k, v, e, 冒号块());
			}
			var s = 简单行();
			return s.Count == 1 ? s[0] : Add("@复合语句", -1, Add("@语句列表", s.ToArray()));
		}
		//[2]条件 [3]语句列表 [4]elif 的 @如果语句, else 的语句列表, 或 -1
		static int 如果()
		{
			int k = p++, c = 条件(), b = 冒号块(), e = -1;
			if (Cur == "elif")
			{
				e = 如果();
			}
			else if (Cur == "else")
			{
				p++;
				e = 冒号块();
			}
			return Add("@如果语句", k, c, b, e);
		}
		//以 ; 分隔的简单语句, 到换行为止
		static List<int> 简单行()
		{
			var s = new List<int> { 简单语句() };
			// A trailing ; before the newline is allowed, because ++p steps past it and the loop
			// stops at the newline.
			while (Cur == ";" && WordList.GetWord(++p) != Accidence.NL)
			{
				s.Add(简单语句());
			}
			Expect(Accidence.NL);
			return s;
		}
		static int 简单语句()
		{
			int k = p, e = -1;
			string t = null;
			switch (Cur)
			{
				case "pass": t = "@空语句控制"; break;
				case "break": t = "@中断控制"; break;
				case "continue": t = "@跳至结尾控制"; break;
				case "return":
					if (!InFunction)
					{
						Error(p, "return 只能用在函数中");
					}
					t = "@返回控制";
					break;
			}
			if (t != null)
			{
				p++;
				if (t == "@返回控制" && Cur != Accidence.NL && Cur != ";")
				{
					e = 条件();
				}
				return Add("@流程语句", Add(t, k, e));
			}
			int l = 表达式(1);
			//赋值只能是语句, 左边是单个变量名
			if (Cur == "=")
			{
				// The left side was parsed as a full expression, so an = after a constant, a call
				// or a+b is rejected here.
				if (NodeSet[l][0] != "@变量" || !WordType.isIdentifier(WordList.GetWord(Get(l, 2))))
				{
					Error(p, "只能给变量赋值");
				}
				l = Add("@双目运算符", l, p++, 表达式(1));
			}
			return Add("@表达式语句", Add("@表达式", l));
		}
		static int 条件()
		{
			return Add("@表达式", 表达式(1));
		}
		//按 Python 优先级结合; 输出是无括号的 C 文本, 所以按 C 优先级补括号
		static int 表达式(int Min)
		{
			int l = 一元(), lv;
			bool Compared = false;
			// Precedence climbing: an operator at level Min or above is taken and its right side
			// is parsed with Min lv + 1. For a - b - c, the right side of the first - stops before
			// the second - (level 8 < 9), giving (a - b) - c.
			while (Operation.Level.TryGetValue(Cur, out lv) && lv >= Min)
			{
				// Compared is local to each call, so a < b < c is rejected while a < b and c < d
				// parses as two comparisons.
				if (lv == Operation.CMP)
				{
					if (Compared)
					{
						Error(p, "比较运算不能连用");
					}
					Compared = true;
				}
				int o = p++, c = COper.Level[WordList.GetWord(o)];
				l = Add("@双目运算符", 包(l, c), o, 包(表达式(lv + 1), c + 1));
			}
			return l;
		}
		//[1]运算符 [2]操作数
		static int 一元()
		{
			int o = p;
			switch (Cur)
			{
				case "not":
				case "!":
					p++;
					// not parses its operand at comparison level, so not a == b negates the
					// comparison while not a and b stops before and.
					return Add("@单目运算", o, 包(表达式(Operation.CMP), COper.Unary));
				case "-":
				case "+":
				case "~":
					p++;
					return Add("@单目运算", o, 包(一元(), COper.Unary));
			}
			return 原子();
		}
		static int 原子()
		{
			int a = p;
			if (Cur == "(")
			{
				p++;
				return Add("@括号运算", a, 表达式(1), Expect(")"));
			}
			//[2]名称或常量 [3]有效序号
			if (ConstString.isValue(Cur))
			{
				return Add("@变量", -1, p++, a);
			}
			var m = new List<int> { Name("意外的 " + Cur) };
			while (Cur == ".")
			{
				p++;
				m.Add(Name("此处应为成员名"));
			}
			// Without ( this is a plain name, and dotted names are allowed only as calls, such as
			// m.f().
			if (Cur != "(")
			{
				if (m.Count > 1)
				{
					Error(a, "成员只能调用");
				}
				return Add("@变量", -1, a, a);
			}
			//[1]@成员名 [3]实参列表(实参与逗号相间)或 -1
			int l = p++, s = -1;
			if (Cur != ")")
			{
				var x = new List<int>();
				for (x.Add(表达式(1)); Cur == ","; x.Add(表达式(1)))
				{
					x.Add(p++);
				}
				s = Add("@实参列表", x.ToArray());
			}
			return Add("@函数调用", Add("@成员名", m.ToArray()), l, s, Expect(")"));
		}
		//二目运算 n 的 C 优先级低于 Level 时加括号
		static int 包(int n, int Level)
		{
			// Only binary-operator nodes are ever wrapped, and the new bracket node has -1 in both
			// paren slots because no source word exists for them.
			if (NodeSet[n][0] != "@双目运算符" || COper.Level[WordList.GetWord(Get(n, 2))] >= Level)
			{
				return n;
			}
			return Add("@括号运算", -1, n, -1);
		}
	}
}
