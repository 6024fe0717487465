/*
 * Compiler-setting entry points that keep no state; the only data is the public OptimizeFlag
 * field.
 */
namespace n_PyConfig
{
	//编译参数: 编译器设置它们, 本语言的代码生成不读取
	public static class Config
	{
		public static int OptimizeFlag;

		public static void Init()
		{
		}
		public static void Reset()
		{
		}
		public static void AddCPU(int Index, string Name)
		{
		}
		public static void SetChipIndex(int Index)
		{
		}
		//程序从顶层语句合成的 begin() 开始, 它不在函数表中
		public static int GetStartFunction()
		{
			return -1;
		}
	}
}
