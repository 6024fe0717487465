/*
 * Parallel lists of word text, line and column that stay the same length, because Add and Clear
 * touch all three. Init must run before use. Lookups throw on an index outside 0 to length - 1.
 */
using System;
using System.Collections.Generic;

namespace n_PyWordList
{
	//词表, 第 i 个词也是语法树的第 i 个节点
	public static class WordList
	{
		static List<string> Words;
		static List<int> Lines, Columns;

		public static int length { get { return Words.Count; } }

		public static void Init()
		{
			Words = new List<string>();
			Lines = new List<int>();
			Columns = new List<int>();
		}
		public static void Clear()
		{
			Words.Clear();
			Lines.Clear();
			Columns.Clear();
		}
		public static void Add(string Word, int Line, int Column)
		{
			Words.Add(Word);
			Lines.Add(Line);
			Columns.Add(Column);
		}
		public static string GetWord(int Index)
		{
			return Words[Index];
		}
		public static int GetLine(int Index)
		{
			return Lines[Index];
		}
		public static int GetColumn(int Index)
		{
			return Columns[Index];
		}
	}
}
