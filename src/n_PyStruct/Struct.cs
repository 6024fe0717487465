namespace n_PyStruct
{
	//录入 struct; 本语言没有此类定义
	public static class Struct
	{
		public static void Record()
		{
		}
	}
}
