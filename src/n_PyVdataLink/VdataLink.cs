namespace n_PyVdataLink
{
	//检查 vdata 重复; 本语言没有此类定义
	public static class VdataLink
	{
		public static void Record()
		{
		}
	}
}
