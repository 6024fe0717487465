using System;
using System.Collections.Generic;

namespace n_PyConfig
{
	//编译参数
	public static class Config
	{
		public static int OptimizeFlag;
		public static int ChipIndex;
		public static List<string> CPUList;

		public static void Init()
		{
			CPUList = new List<string>();
		}
		public static void Reset()
		{
			OptimizeFlag = 0;
			ChipIndex = 0;
			CPUList.Clear();
		}
		public static void AddCPU(int Index, string Name)
		{
			CPUList.Insert(Index, Name);
		}
		public static void SetChipIndex(int Index)
		{
			ChipIndex = Index;
		}
		//程序从顶层语句合成的 begin() 开始, 它不在函数表中
		public static int GetStartFunction()
		{
			return -1;
		}
	}
}
