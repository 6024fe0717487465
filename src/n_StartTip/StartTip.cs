/*
 * Draws a centered gray hint on an empty canvas and hands the first dropped project file to the
 * OpenFile callback.
 */
using System.Drawing;
using n_OS;
using n_GUIset;

namespace n_StartTip
{
	//空白画布上的开始提示; 拖到画布上的项目文件通过 OpenFile 打开
	public class StartTip
	{
		public delegate void D_OpenFile(bool IgnoreSave, string FileName);
		public D_OpenFile OpenFile;

		public void Draw(Graphics g, int Width, int Height)
		{
			string s = "从左侧模块库中点击模块放到画布上\n双击空白处可以添加一个指令\n把项目文件(." + OS.LinkboyFile + ")拖到这里可以打开它";
			g.DrawString(s, GUIset.FormTextFont, Brushes.Gray, Width / 2, Height / 2, GUIset.MidFormat);
		}
		//打开拖入的第一个项目文件
		public void Drop(string[] Files)
		{
			foreach (string f in Files) {
				// The extension match ignores case, and with OpenFile unset no file is opened.
				if (OpenFile != null && f.ToLower().EndsWith("." + OS.LinkboyFile)) {
					OpenFile(false, f);
					return;
				}
			}
		}
	}
}
