/*
 * Builds the Python binary-operator precedence table, and LoadFile must run before parsing. Levels
 * numbers the groups from 1, so or is 1, and is 2, comparisons are 3 (equal to CMP), and * / % are
 * 9.
 */
using System;
using System.Collections.Generic;

namespace n_PyOperation
{
	//Python 二目运算的结合优先级, 数大的先结合; not 在 and 和比较之间
	public static class Operation
	{
		public const int CMP = 3;
		public static Dictionary<string, int> Level;

		public static void LoadFile()
		{
			Level = Levels("or", "and", "== != < > <= >=", "|", "^", "&", "<< >>", "+ -", "* / %");
		}
		//第 i 组运算符的优先级为 i + 1
		public static Dictionary<string, int> Levels(params string[] t)
		{
			var d = new Dictionary<string, int>();
			for (int i = 0; i < t.Length; i++)
			{
				foreach (string op in t[i].Split(' '))
				{
					d[op] = i + 1;
				}
			}
			return d;
		}
	}
}
