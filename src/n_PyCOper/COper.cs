/*
 * Holds the operator precedence table used for C output; Level stays null until LoadFile fills it
 * from Operation.Levels.
 */
using System;
using System.Collections.Generic;
using n_PyOperation;

namespace n_PyCOper
{
	//输出的 C 运算优先级 (按 Python 写法索引), 数大的先结合
	public static class COper
	{
		public const int Unary = 11;
		public static Dictionary<string, int> Level;

		public static void LoadFile()
		{
			Level = Operation.Levels("or", "and", "|", "^", "&", "== !=", "< > <= >=", "<< >>", "+ -", "* / %");
		}
	}
}
