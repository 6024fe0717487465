// Stand-in for the compiled-variable table (n_VarList.VarList), which the compiler from the
// C-like program fills with each static variable and its address in the simulated memory.
// That compiler is not in the first commit (see SimTarget.cs), so the table stays empty and
// every variable answers -1: GVar then reads no value in simulation.
using System.Collections.Generic;

namespace n_VarList
{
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
