/*
 * Builds the module library's directory from callbacks that ModuleLibDecoder raises while reading
 * the library file. Folders become header rows, and each entry loads its modules into a
 * MyObjectList placed to the right of the directory. Init must run first: it resets the counters
 * and registers the callbacks before starting the decoder. Every row and every folder end advance
 * CurrentLine, which sets the row positions. Moving the mouse selects the hovered entry and points
 * ModuleDetail at that entry's module list.
 */
using System;
using System.Drawing;
using n_MyObjectList;
using n_HardModule;
using n_GUIcoder;
using n_GUIset;
using n_OS;
using n_Head;
using n_ModuleLibDecoder;
using n_MainSystemData;

namespace n_ModuleLibPanel
{
	//模块库目录: 读取库目录文件时逐行建立, 每个条目的模块放在 ModuleDetail.myModuleListSet 里
	public static class ModuleTree
	{
		public class ItemView
		{
			/// <summary>
			/// Row height in pixels; an item's Y is its line number times this.
			/// </summary>
			public const int PerHeight = 24;
			public string Name;
			public int Y;
			public int ListIndex;	//-1 为文件夹
			public bool isMouseOn;
			public Brush ColorBrush;

			public void Draw(Graphics g, int x, int y)
			{
				if (ListIndex < 0) {
					// A folder row is a colored bar across the full width with a white name. An
					// entry row gets a hover highlight, a small colored mark and its name in
					// TextBrush.
					g.FillRectangle(ColorBrush, x, y + Y, Width, PerHeight - 2);
					g.DrawString(Name, GUIset.ModuleNameFont, Brushes.White, x + 5, y + Y + 3);
					return;
				}
				if (isMouseOn) g.FillRectangle(Brushes.LightSteelBlue, x, y + Y, Width, PerHeight);
				g.FillRectangle(ColorBrush, x + 8, y + Y + 6, 6, 12);
				g.DrawString(Name, GUIset.ModuleNameFont, TextBrush, x + 20, y + Y + 3);
			}
		}

		public static int Width, Height, CurrentLine;
		public static ItemView CurrentItemView;

		static ItemView[] ViewList;
		static int ViewLength, ListLength;
		static Brush FolderBrush, TextBrush;

		public static void Init()
		{
			Width = 210;
			Height = MyModuleLibPanel.TopY;
			CurrentLine = 0;
			// Room for 1000 rows; AddView stores into this array without growing it.
			ViewList = new ItemView[1000];
			ViewLength = 0;
			ListLength = 0;
			FolderBrush = Brushes.SlateGray;
			TextBrush = SystemData.isBlack ? Brushes.WhiteSmoke : Brushes.Black;
			ModuleLibDecoder.deleEnterFolder += EnterFolder;
			ModuleLibDecoder.deleLeaveFolder += LeaveFolder;
			ModuleLibDecoder.deleAddNode += AddNode;
			ModuleLibDecoder.Init();
		}
		static void EnterFolder(string Name, Color c)
		{
			// The folder's color is used for its own row and for every later entry until the next
			// folder.
			FolderBrush = new SolidBrush(c);
			AddView(Name, -1);
		}
		//文件夹之间空一行
		static void LeaveFolder()
		{
			CurrentLine++;
		}
		static void AddNode(string Name, string Path)
		{
			// Entries beyond the capacity of myModuleListSet are ignored. So are entries where no
			// module loads. Neither kind takes a row or a list index.
			if (ListLength == ModuleDetail.myModuleListSet.Length) return;
			MyObjectList l = LoadItem(Path, CurrentLine * ItemView.PerHeight);
			if (l == null) return;
			ModuleDetail.myModuleListSet[ListLength] = l;
			AddView(Name, ListLength++);
		}
		static void AddView(string Name, int ListIndex)
		{
			ItemView v = new ItemView();
			v.Name = Name;
			v.Y = CurrentLine * ItemView.PerHeight;
			v.ListIndex = ListIndex;
			v.ColorBrush = FolderBrush;
			ViewList[ViewLength++] = v;
			CurrentLine++;
		}
		//条目的模块排成几列, 放在目录右边, 上沿对齐条目所在的行
		static MyObjectList LoadItem(string Path, int RowY)
		{
			MyObjectList l = new MyObjectList(null);
			l.isShowWarning = false;
			l.isModuleLib = true;
			int x = Width + 20;
			// The first module sits 40 px below the entry's row, measured relative to
			// ModuleDetail.SY.
			int y0 = RowY - ModuleDetail.SY + 40;
			int y = y0;
			int ColWidth = 0;
			bool Empty = true;
			// Path is a comma-separated list. "<nextcolumn>" starts a new column 20 px right of
			// the widest module so far, and "var" is skipped. In "file=n", the number n is passed
			// to SetUserValue, with 0 used when it is absent.
			foreach (string s in Path.Trim(',').Split(',')) {
				if (s == "<nextcolumn>") {
					x += ColWidth + 20;
					y = y0;
					ColWidth = 0;
					continue;
				}
				if (s == "var") continue;
				string[] a = s.Split('=');
				HardModule m = GUIcoder.GetModuleFromMacroFile(OS.ModuleLibPath + a[0]);
				if (m == null) continue;
				// Uses the index of the configured language in LanguageList, or 0 when it is
				// missing; the name comes from two places further on in NameList.
				int li = Math.Max(0, Array.IndexOf(m.LanguageList, SystemData.ModuleLanguage));
				m.SetUserValue(m.NameList[li + 2], m.LanguageList[li], x, y, a.Length > 1 ? int.Parse(a[1]) : 0, false);
				l.Add(m);
				Empty = false;
				// Modules stack with 50 px gaps; for example, heights 30 and 40 put the third
				// module at y0 + 170.
				y += m.Height + 50;
				ColWidth = Math.Max(ColWidth, m.Width);
			}
			return Empty ? null : l;
		}
		//鼠标在目录上: 选中所在的条目, 在右边显示它的模块
		public static void UserMouseMove(int rawX, int x, int y)
		{
			// The previous hover is cleared first, so nothing stays selected when rawX is at or
			// beyond Width.
			if (CurrentItemView != null) CurrentItemView.isMouseOn = false;
			CurrentItemView = null;
			if (rawX >= Width) return;
			for (int i = 0; i < ViewLength; i++) {
				ItemView v = ViewList[i];
				// Folder rows cannot be selected, and only y is compared against the row span.
				if (v.ListIndex < 0 || y < v.Y || y >= v.Y + ItemView.PerHeight) continue;
				v.isMouseOn = true;
				CurrentItemView = v;
				ModuleDetail.myModuleList = ModuleDetail.myModuleListSet[v.ListIndex];
				// Records the selected row's vertical span for ModuleDetail before RefreshEage.
				ModuleDetail.HTopX = 0;
				ModuleDetail.HTopY = v.Y;
				ModuleDetail.HBottomX = 0;
				ModuleDetail.HBottomY = v.Y + ItemView.PerHeight;
				ModuleDetail.RefreshEage();
			}
		}
		//鼠标离开条目后 ModuleDetail 清空了模块列表, 详细面板随之关闭
		public static void Draw(Graphics g, int x, int y)
		{
			ModuleDetail.ShowDetail &= ModuleDetail.myModuleList != null;
			g.FillRectangle(ModuleDetail.BackPanelBrush, 0, 0, Width, Head.MaxHeight);
			for (int i = 0; i < ViewLength; i++) ViewList[i].Draw(g, x, y);
		}
		//当前条目画在连接区域的上面
		public static void Draw1(Graphics g, int x, int y)
		{
			if (CurrentItemView != null) CurrentItemView.Draw(g, x, y);
		}
	}
}
