namespace n_PyUnitLink
{
	//检查元件名重复; 只有一个元件, 不会重复
	public static class UnitLink
	{
		public static void Record()
		{
		}
	}
}
