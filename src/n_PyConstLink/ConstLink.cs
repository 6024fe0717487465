namespace n_PyConstLink
{
	//检查 const 重复; 本语言没有此类定义
	public static class ConstLink
	{
		public static void Record()
		{
		}
	}
}
