/*
 * Gives the height of the title bar above the module library list, taken from
 * MyModuleLibPanel.TopY.
 */
namespace n_ModuleLibPanel
{
	// 模块库列表上方的标题栏
	public static class C_HeadLabel
	{
		// 高度即列表的上边界
		public static int MaxHeight
		{
			get{ return MyModuleLibPanel.TopY; }
		}
	}
}
