/*
 * A shared flag for whether the current function makes a call, reset by Clear.
 */
namespace n_PyParam
{
	public static class Param
	{
		//当前函数里有函数调用
		public static bool function_used;

		public static void Clear()
		{
			function_used = false;
		}
	}
}
