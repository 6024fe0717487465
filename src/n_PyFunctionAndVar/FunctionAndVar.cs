/*
 * Builds the function table and parameter variables from the root member list, then checks names.
 * The first pass registers each def in source order with the unit prefix and gathers names
 * assigned at top level into a global set. The second pass checks top-level statements against
 * those globals. It checks each function body against the globals, its parameters and names
 * assigned anywhere in that body. A duplicate function name stops recording at once.
 */
using System;
using System.Collections.Generic;
using n_PyET;
using n_PyWordList;
using n_PyParseNet;
using n_PyParseNet_inside;
using n_PyFunctionList;
using n_PyFunctionNode;
using n_PyVarList;
using n_PyVarNode;
using n_PyUnitList;

namespace n_PyFunctionAndVar
{
	//录入函数和形参, 检查名称是否有定义
	public static class FunctionAndVar
	{
		static List<string[]> NodeSet;
		static string Prefix;

		public static void Record()
		{
			FunctionList.Clear();
			VarList.Clear();
			NodeSet = ParseNet.NodeSet;
			Prefix = UnitList.Get(0).UnitName + ".";
			//顶层赋值的名称是全局的
			var Global = new HashSet<string>();
			string[] Root = NodeSet[ParseNet.Root];
			//按 Deploy 访问的顺序录入函数
			for (int j = 1; j < Root.Length; j++)
			{
				int m = int.Parse(Root[j]);
				if (NodeSet[m][0] != "@函数")
				{
					Walk(m, n => 定义(n, Global));
					continue;
				}
				int w = ParseNet.Get(m, 2), Index = FunctionList.length;
				string Name = Prefix + WordList.GetWord(w);
				if (FunctionList.GetDirectIndex(Name) != -1)
				{
					ET.WriteParseError(w, "函数重复定义: " + WordList.GetWord(w));
					return;
				}
				bool Value = false;
				// Slot 2 of a @返回控制 is its value expression or "-1", so one valued return anywhere
				// in the body makes the type int32.
				Walk(ParseNet.Get(m, 8), n => Value |= NodeSet[n][0] == "@返回控制" && NodeSet[n][2] != "-1");
				FunctionList.Add(new FunctionNode { FunctionName = Name, ReturnType = Value ? "int32" : "void" });
				int pl = ParseNet.Get(m, 4);
				// Parameter names and commas alternate, so names sit in the odd slots 1, 3 and 5;
				// a repeated name is reported but still added.
				for (int i = 1; pl != -1 && i < NodeSet[pl].Length; i += 2)
				{
					int pw = ParseNet.Get(pl, i);
					string p = WordList.GetWord(pw);
					if (!VarList.CanDefineLocal(Index, p))
					{
						ET.WriteParseError(pw, "形参重复: " + p);
					}
					VarList.Add(new VarNode(p, Index, pw, false));
				}
			}
			//函数中可用: 全局名称, 形参, 函数里赋值的名称
			int f = 0;
			for (int j = 1; j < Root.Length; j++)
			{
				int m = int.Parse(Root[j]);
				if (NodeSet[m][0] != "@函数")
				{
					Walk(m, n => 检查(n, Global));
					continue;
				}
				// Each function gets its own copy, so names assigned in one function don't leak
				// into another or into the globals.
				var Local = new HashSet<string>(Global);
				for (int i = 0; i < VarList.length; i++)
				{
					if (VarList.Get(i).FunctionIndex == f)
					{
						Local.Add(VarList.Get(i).Name);
					}
				}
				Walk(ParseNet.Get(m, 8), n => 定义(n, Local));
				Walk(ParseNet.Get(m, 8), n => 检查(n, Local));
				f++;
			}
		}
		//先序访问非终结节点
		static void Walk(int Index, Action<int> Deal)
		{
			if (Index == -1 || NodeSet[Index][0] == "@终结词")
			{
				return;
			}
			Deal(Index);
			for (int i = 1; i < NodeSet[Index].Length; i++)
			{
				Walk(int.Parse(NodeSet[Index][i]), Deal);
			}
		}
		//赋值和循环定义名称
		static void 定义(int Index, HashSet<string> Set)
		{
			if (NodeSet[Index][0] == "@双目运算符" && WordList.GetWord(ParseNet.Get(Index, 2)) == "=")
			{
				Set.Add(WordList.GetWord(ParseNet.Get(ParseNet.Get(Index, 1), 2)));
			}
			if (NodeSet[Index][0] == "@循环语句")
			{
				Set.Add(WordList.GetWord(ParseNet.Get(Index, 2)));
			}
		}
		//变量要有定义, 不带 . 的调用要是本文件的函数
		static void 检查(int Index, HashSet<string> Set)
		{
			if (NodeSet[Index][0] == "@变量")
			{
				int w = ParseNet.Get(Index, 2);
				string s = WordList.GetWord(w);
				// Constants are also @变量 nodes but fail isIdentifier, so they are not checked.
				if (WordType.isIdentifier(s) && !Set.Contains(s))
				{
					ET.WriteParseError(w, "未定义的名称: " + s);
				}
			}
			if (NodeSet[Index][0] == "@函数调用")
			{
				int n = ParseNet.Get(Index, 1), w = ParseNet.Get(n, 1);
				// A @成员名 with a single part (length 2 with its tag) is a local call and must name
				// a defined function. Dotted calls are not checked here.
				if (NodeSet[n].Length == 2 && FunctionList.GetDirectIndex(Prefix + WordList.GetWord(w)) == -1)
				{
					ET.WriteParseError(w, "未定义的函数: " + WordList.GetWord(w));
				}
			}
		}
	}
}
