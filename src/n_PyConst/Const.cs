namespace n_PyConst
{
	//录入 const; 本语言没有此类定义
	public static class Const
	{
		public static void Record()
		{
		}
	}
}
