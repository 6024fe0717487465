using System;
using System.Drawing;
using System.Windows.Forms;
using n_Head_MtButton;
using n_ImagePanel;
using n_ModuleLibPanel;
using n_MyObject;
using n_GVar;
using n_GNote;

namespace n_Head
{
	//画布顶部的工具栏, 按钮由 C_MyButton 画出
	public class Head
	{
		public Action DeleAuto, DeleSimulate, Setting, DeleNewFile, DeleOpenFile, DeleSaveAsFile, DeleToolBox;
		public Form TargetForm;

		//鼠标离开后模块库和指令面板自动隐藏
		public static bool AutoHide = false;
		//画布的可见高度
		public static int MaxHeight;
		public const int Height = 34;

		ImagePanel GPanel;
		C_MyButton[] ButtonList;
		ContextMenuStrip VarMenu = new ContextMenuStrip();
		Brush BackBrush = new SolidBrush(Color.FromArgb(60, 70, 90));

		public Head(ImagePanel p)
		{
			GPanel = p;
			string[] Names = { "新建", "打开", "保存", "另存为", "模块库", "指令", "下载", "仿真", "工具箱", "设置", "变量", "描述" };
			ButtonList = new C_MyButton[Names.Length];
			for (int i = 0; i < Names.Length; i++) {
				int k = i;
				ButtonList[i] = new C_MyButton(C_MyButton.E_ButtonType.UText, 70, 26, BackBrush);
				ButtonList[i].Text = Names[i];
				ButtonList[i].SetLocation(new Point(5 + i * 72, 4));
				ButtonList[i].MouseDownEvent = () => Click(k);
			}
			//变量菜单: 从第三项起是常量 (只有常量的值可以编辑)
			string[] Vars = { "int32 数值变量", "bool 条件变量", "int32 数值常量", "Astring 文字常量", "music 音乐", "bitmap 点阵", "font 文字点阵" };
			for (int i = 0; i < Vars.Length; i++) {
				string[] v = Vars[i].Split(' ');
				bool c = i >= 2;
				VarMenu.Items.Add(v[1], null, (o, e) => {
					GVar g = new GVar();
					g.SetUserValue(NewName("var"), v[0], "", "", c, 0, 0);
					AddNew(g);
				});
			}
		}
		void Click(int i)
		{
			switch (i) {
				case 0: DeleNewFile?.Invoke(); break;
				case 1: DeleOpenFile?.Invoke(); break;
				case 2: G.ccode.Save(); break;
				case 3: DeleSaveAsFile?.Invoke(); break;
				case 4:
					MyModuleLibPanel.Visible = !MyModuleLibPanel.Visible && ModuleTree.CurrentLine > 0;
					GPanel.myInsPanel.ShowLogicPanel = false;
					break;
				case 5:
					GPanel.myInsPanel.ShowLogicPanel = !GPanel.myInsPanel.ShowLogicPanel;
					MyModuleLibPanel.Visible = false;
					break;
				case 6: DeleAuto?.Invoke(); break;
				case 7: DeleSimulate?.Invoke(); break;
				case 8: DeleToolBox?.Invoke(); break;
				case 9: Setting?.Invoke(); break;
				case 10: VarMenu.Show(GPanel, 5 + i * 72, Height); break;
				case 11:
					GNote n = new GNote();
					n.SetUserValue(NewName("note"), "请在此输入您的注释信息", 0, 0, 200);
					AddNew(n);
					break;
			}
		}
		//新的变量或描述跟随鼠标, 点击后放下 (见 GVar 和 GNote 的 MouseMove1 中的 isNewTick)
		void AddNew(MyObject o)
		{
			o.isNewTick = MyObject.MaxNewTick;
			GPanel.myModuleList.Add(o);
		}
		string NewName(string s)
		{
			int k = 1;
			while (GPanel.myModuleList.NameisUsed(s + k)) k++;
			return s + k;
		}
		//画布跟随文件面板的大小
		public void SizeChanged(object sender, EventArgs e)
		{
			if (GPanel.Parent != null) GPanel.Size = GPanel.Parent.ClientSize;
			MaxHeight = GPanel.Height;
			MyModuleLibPanel.ResetScroll();
			GPanel.Invalidate();
		}
		public void Draw(Graphics g)
		{
			g.FillRectangle(BackBrush, 0, 0, GPanel.Width, Height);
			foreach (C_MyButton b in ButtonList) b.Draw(g);
		}
		public bool MouseDown(int x, int y)
		{
			foreach (C_MyButton b in ButtonList) {
				if (b.MouseDown(x, y)) return true;
			}
			return y < Height;
		}
		public void MouseUp(int x, int y)
		{
			foreach (C_MyButton b in ButtonList) b.MouseUp(x, y);
		}
		public bool MouseMove(int x, int y)
		{
			foreach (C_MyButton b in ButtonList) b.MouseMove(x, y);
			return y < Height;
		}
	}
}
