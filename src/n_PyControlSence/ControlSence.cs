/*
 * Emits target code text from parse-tree nodes for condition chains, while loops and range loops.
 * Each construct writes its header through Deploy.AddCode at the current VarLevel. 块 then raises
 * VarLevel around Deploy.语句列表 and writes the closing brace. Loops pass a fresh Deploy.SenceNumber
 * as the body's ControlIndex, while if bodies keep the caller's. A null condition text stops that
 * statement.
 */
using System;
using n_PyET;
using n_PyDeploy;
using n_PyExpression;
using n_PyParseNet;
using n_PyWordList;
using n_PyVarList;
using n_PyVarNode;

namespace n_PyControlSence
{
	//控制语句: if/elif/else, while, for v in range(E)
	//循环体的 ControlIndex 为循环编号, break/continue 只能在其中
	public static class ControlSence
	{
		public static void 控制语句(int Index, int ControlIndex)
		{
			switch (ParseNet.NodeSet[Index][0])
			{
				case "@如果语句":
					// The elif chain is walked in a loop: slot 4 is either another @如果语句 (emitted
					// as else if), a statement list (emitted as else), or -1, which ends the
					// chain.
					for (string Key = "if"; ; Key = "else if")
					{
						string c = 条件(ParseNet.Get(Index, 2));
						if (c == null)
						{
							return;
						}
						Code(Key + "( " + c + " ) {\n");
						块(ParseNet.Get(Index, 3), ControlIndex);
						Index = ParseNet.Get(Index, 4);
						if (Index == -1)
						{
							return;
						}
						if (ParseNet.NodeSet[Index][0] != "@如果语句")
						{
							Code("else {\n");
							块(Index, ControlIndex);
							return;
						}
					}
				case "@当语句":
					string w = 条件(ParseNet.Get(Index, 2));
					if (w != null)
					{
						Code("while( " + w + " ) {\n");
						块(ParseNet.Get(Index, 3), Deploy.SenceNumber++);
					}
					break;
				case "@循环语句":
					string v = WordList.GetWord(ParseNet.Get(Index, 2));
					string e = 条件(ParseNet.Get(Index, 3));
					if (e == null)
					{
						return;
					}
					//循环变量与赋值相同: 顶层为静态变量, 函数中为局部变量
					if (VarList.CanDefineStatic(v) && (Deploy.AddMain || VarList.CanDefineLocal(Deploy.FunctionIndex, v)))
					{
						VarList.Add(new VarNode(v, Deploy.AddMain ? -1 : Deploy.FunctionIndex, ParseNet.Get(Index, 2), Deploy.AddMain));
						if (!Deploy.AddMain)
						{
							Code("int32 " + v + ";\n");
						}
					}
					Code("for( " + v + " = 0; " + v + " < " + e + "; " + v + " = " + v + " + 1 ) {\n");
					块(ParseNet.Get(Index, 4), Deploy.SenceNumber++);
					break;
				default:
					ET.ShowError("<ControlSence> 未定义的语句: " + ParseNet.NodeSet[Index][0]);
					break;
			}
		}
		//语句块缩进一层, 以 } 结束
		static void 块(int Index, int ControlIndex)
		{
			Deploy.VarLevel++;
			Deploy.语句列表(Index, ControlIndex);
			Deploy.VarLevel--;
			Code("}\n");
		}
		//条件里的函数调用不是语句层的调用, 不加 "_ = "
		static string 条件(int Index)
		{
			Deploy.ExpLevel = 1;
			return Expression.表达式(Index);
		}
		static void Code(string s)
		{
			Deploy.AddCode(s, Deploy.VarLevel);
		}
	}
}
