/*
 * Query helpers over the parse tree for the one source unit. DealWith sets UnitName from the first
 * unit and passes the root member list to the callback. The Unit and GetType entry points only
 * report an error.
 */
using System;
using n_PyET;
using n_PyWordList;
using n_PyParseNet;
using n_PyUnitList;

namespace n_PyParse
{
	//语法树的查询
	public static class Parse
	{
		//从源文件元件的根成员列表开始
		public static void DealWith(ref string UnitName, Action<int> Deal)
		{
			UnitName = UnitList.Get(0).UnitName;
			Deal(ParseNet.Root);
		}
		//语法分析不生成 @元件 和类型转换节点
		public static void Unit(ref string UnitName, int Index, Action<int> Deal)
		{
			ET.ShowError("<Parse.Unit> 本语言没有元件");
		}
		public static string GetType(string UnitName, int Index)
		{
			ET.ShowError("<Parse.GetType> 本语言没有类型转换");
			return null;
		}
		//@成员名: 各段用 . 连接, 加元件前缀
		public static void GetMemberNames(string UnitName, int Index, ref string Name, ref int WordIndex)
		{
			WordIndex = ParseNet.Get(Index, 1);
			Name = UnitName;
			// WordIndex points at the first part, and unit # with parts a and b gives #.a.b.
			for (int i = 1; i < ParseNet.NodeSet[Index].Length; i++)
			{
				Name += "." + WordList.GetWord(ParseNet.Get(Index, i));
			}
		}
	}
}
