namespace n_PyStructLink
{
	//检查 struct 重复; 本语言没有此类定义
	public static class StructLink
	{
		public static void Record()
		{
		}
	}
}
