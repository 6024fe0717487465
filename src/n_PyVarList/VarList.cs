/*
 * One list holds statics and locals, told apart by the Static flag and FunctionIndex. A static
 * name must be unique among statics, and a local name only within its function, so one name can
 * exist both ways. The Can methods only test, and Add accepts duplicates.
 */
using System;
using System.Collections.Generic;
using n_PyVarNode;

namespace n_PyVarList
{
	//变量表: 顶层的静态变量, 函数的形参和局部变量
	public static class VarList
	{
		static List<VarNode> NodeSet;

		public static int length { get { return NodeSet.Count; } }

		public static void Init()
		{
			NodeSet = new List<VarNode>();
		}
		public static void Clear()
		{
			NodeSet.Clear();
		}
		public static void Add(VarNode v)
		{
			NodeSet.Add(v);
		}
		public static VarNode Get(int Index)
		{
			return NodeSet[Index];
		}
		public static int GetStaticIndex(string Name)
		{
			return NodeSet.FindIndex(v => v.Static && v.Name == Name);
		}
		public static bool CanDefineStatic(string Name)
		{
			return GetStaticIndex(Name) == -1;
		}
		public static bool CanDefineLocal(int FunctionIndex, string Name)
		{
			return !NodeSet.Exists(v => !v.Static && v.FunctionIndex == FunctionIndex && v.Name == Name);
		}
	}
}
