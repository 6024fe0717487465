/*
 * Label entries kept in a list created by Init. isExist matches a word only within the same
 * function index, so equal words in different functions don't collide.
 */
using System;
using System.Collections.Generic;
using n_PyLabelNode;

namespace n_PyLabelList
{
	//标号表, 每个函数内标号不能重复
	public static class LabelList
	{
		static List<LabelNode> NodeSet;

		public static void Init()
		{
			NodeSet = new List<LabelNode>();
		}
		public static void Clear()
		{
			NodeSet.Clear();
		}
		public static void Add(LabelNode l)
		{
			NodeSet.Add(l);
		}
		public static bool isExist(string Word, int FunctionIndex)
		{
			return NodeSet.Exists(l => l.Word == Word && l.FunctionIndex == FunctionIndex);
		}
	}
}
