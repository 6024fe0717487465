namespace n_PyVdataList
{
	//vdata 表; 本语言没有此类定义
	public static class VdataList
	{
		public static void Init()
		{
		}
	}
}
