namespace n_PyVdata
{
	//录入 vdata; 本语言没有此类定义
	public static class Vdata
	{
		public static void Record()
		{
		}
	}
}
