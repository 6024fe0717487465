/*
 * Namespace for a static class whose Clear method does nothing.
 */
namespace n_PyCDebug
{
	//调试信息; 本编译器不产生调试信息
	public static class Debug
	{
		public static void Clear()
		{
		}
	}
}
