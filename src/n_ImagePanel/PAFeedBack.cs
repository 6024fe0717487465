namespace n_ImagePanel
{
	//AddMesPanel 的提示类型
	public static class PAFeedBack
	{
		/// <summary>
		/// Passed to MesPanel as kind; each value picks a background color.
		/// </summary>
		public const int SELECT_MSG = 1;	//使用提示
		public const int UPDATE_MSG = 2;	//模块过时
		public const int COMMON_MSG = 3;	//重要提示
	}
}
