using System.Collections.Generic;

namespace n_VarList
{
	// 编译结果中的静态变量表: 名称 (如 "#.v1") 和在仿真内存中的地址; 由编译器填写, 编译器不在本项目中
	public static class VarList
	{
		static List<string> NameList=new List<string>();
		static List<string> AddrList=new List<string>();

		// -1 表示没有这个变量
		public static int GetStaticIndex(string Name)
		{
			return NameList.IndexOf(Name);
		}
		// 没有的变量地址为 -1, 仿真时不读它的值
		public static string GetAddr(int Index)
		{
			return Index<0?"-1":AddrList[Index];
		}
	}
}
