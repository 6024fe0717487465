using n_ImagePanel;

namespace n_GUICommon
{
	public static class GUICommon
	{
		//返回画布上还没有被使用的指令名称
		public static string SearchName(ImagePanel GPanel)
		{
			int i = 0;
			while (GPanel.myModuleList.NameisUsed("Ins" + i)) i++;
			return "Ins" + i;
		}
	}
}
