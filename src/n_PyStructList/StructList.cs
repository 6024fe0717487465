namespace n_PyStructList
{
	//struct 表; 本语言没有此类定义
	public static class StructList
	{
		public static void Init()
		{
		}
	}
}
