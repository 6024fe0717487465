/*
 * Collects error messages in one shared list, and any entry marks the compile as failed.
 * Positioned errors read line and column from WordList, so WordIndex must be a valid word index.
 */
using System;
using System.Collections.Generic;
using n_PyWordList;

namespace n_PyET
{
	//错误表
	public static class ET
	{
		public static List<string> ErrorList = new List<string>();

		public static void Clear()
		{
			ErrorList.Clear();
		}
		public static bool isErrors()
		{
			return ErrorList.Count != 0;
		}
		//带词位置的错误
		public static void WriteParseError(int WordIndex, string Mes)
		{
			ErrorList.Add("第" + WordList.GetLine(WordIndex) + "行第" + WordList.GetColumn(WordIndex) + "列: " + Mes);
		}
		//没有位置的错误
		public static void ShowError(string Mes)
		{
			ErrorList.Add(Mes);
		}
	}
}
