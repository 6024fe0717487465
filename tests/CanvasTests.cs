/*
 * Loads the start file onto an ImagePanel and calls its protected paint, mouse and key handlers
 * through reflection. Tests work in world coordinates, which are turned into screen points using
 * StartX/StartY and the AScale/1024 zoom. Results are checked through module positions, port
 * links, the saved text from VarToText, undo, pan and zoom. Modal dialogs raised during an action
 * are closed with OK by a timer, which records their titles. One test feeds a temporary library
 * folder to ModuleLibDecoder through its delegates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using n_FlashForm;
using n_FuncIns;
using n_GUIset;
using n_HardModule;
using n_ImagePanel;
using n_ModuleLibDecoder;
using n_ModuleLibPanel;
using n_MyObject;
using n_OS;
using n_StartFile;
using n_UIModule;
using n_UserModule;
using Xunit;

public class CanvasTests
{
	static CanvasTests()
	{
		// Runs once for the whole class, before any panel is created.
		Start.Init();
	}
	// 起始文件载入画布, 再画一次 (导线索引图随之画出)
	static ImagePanel Open(string extra = "")
	{
		var p = new ImagePanel(1000, 700);
		// The extra lines go just before the config end marker, so they load as part of the saved
		// configuration.
		p.LoadModule(VIO.OpenTextFile(StartFile.SFile).Replace("//[配置信息结束],", extra + "//[配置信息结束],"));
		// One paint also draws the wire index bitmap (LineMap), which the wire-under-mouse test
		// reads.
		Paint(p);
		return p;
	}
	static void Paint(ImagePanel p)
	{
		using(var b = new Bitmap(p.Width, p.Height))
		using(var g = Graphics.FromImage(b))
			Call(p, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, p.Width, p.Height)));
	}
	static void Call(ImagePanel p, string on, object e) =>
		typeof(ImagePanel).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new[] { e });
	static void Mouse(ImagePanel p, string on, MouseButtons b, int x, int y, int clicks = 1) =>
		Call(p, "On" + on, new MouseEventArgs(b, clicks, x, y, 0));
	// 世界坐标 -> 屏幕坐标
	static int SX(ImagePanel p, int x) => (x + p.StartX) * ImagePanel.AScale / 1024;
	static int SY(ImagePanel p, int y) => (y + p.StartY) * ImagePanel.AScale / 1024;
	static void Near(int want, int got) => Assert.InRange(got, want - 2, want + 2);
	static MyObject Get(ImagePanel p, string name) => p.myModuleList.GetModuleFromName(name);
	// 世界坐标下单击 / 拖动
	static void Click(ImagePanel p, float x, float y, MouseButtons b = MouseButtons.Left)
	{
		// A move first, so the panel finds what is under the pointer before the press.
		Mouse(p, "MouseMove", MouseButtons.None, SX(p, (int)x), SY(p, (int)y));
		Mouse(p, "MouseDown", b, SX(p, (int)x), SY(p, (int)y));
		Mouse(p, "MouseUp", b, SX(p, (int)x), SY(p, (int)y));
	}
	/// <summary>
	/// Port offsets are relative to the owner's centre.
	/// </summary>
	static void ClickPort(ImagePanel p, Port q) => Click(p, q.Owner.MidX + q.X, q.Owner.MidY + q.Y);
	static void Drag(ImagePanel p, int x0, int y0, int x1, int y1)
	{
		Mouse(p, "MouseMove", MouseButtons.None, SX(p, x0), SY(p, y0));
		Mouse(p, "MouseDown", MouseButtons.Left, SX(p, x0), SY(p, y0));
		for(int i = 1; i <= 5; i++) Mouse(p, "MouseMove", MouseButtons.Left, SX(p, x0 + (x1 - x0) * i / 5), SY(p, y0 + (y1 - y0) * i / 5));
		Mouse(p, "MouseUp", MouseButtons.Left, SX(p, x1), SY(p, y1));
	}
	// 操作中弹出的模态窗口按确定关掉, 返回它们的标题
	static List<string> Modal(Action a)
	{
		var l = new List<string>();
		// A WinForms timer only ticks while a message loop runs, here the loop of a modal
		// ShowDialog inside a(). Each tick closes every modal form with OK and records its title.
		var t = new Timer { Interval = 100 };
		t.Tick += (s, e) => { foreach(Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { l.Add(f.Text); f.DialogResult = DialogResult.OK; } };
		t.Start();
		a();
		// Disposing stops the timer, so later dialogs are left alone.
		t.Dispose();
		return l;
	}

	[Fact]
	public void ModuleFromLibraryFollowsMouseOntoCanvasAndIsSaved()
	{
		var p = Open();
		// Ten pixels into the third tree row.
		int ty = MyModuleLibPanel.SY + 2 * ModuleTree.ItemView.PerHeight + 10;	// 第3行: 输出模块
		Mouse(p, "MouseDown", MouseButtons.Left, 50, ty);
		Mouse(p, "MouseUp", MouseButtons.Left, 50, ty);
		// The hover after the click shows the detail panel.
		Mouse(p, "MouseMove", MouseButtons.None, 50, ty);
		var lm = ModuleDetail.myModuleList.ModuleList[0];
		// Screen point of the first module's centre in the detail panel, offset by both panels'
		// origins.
		int lx = MyModuleLibPanel.SX + ModuleDetail.SX + lm.MidX, ly = MyModuleLibPanel.SY + ModuleDetail.SY + lm.MidY;
		Mouse(p, "MouseMove", MouseButtons.None, lx, ly);
		Mouse(p, "MouseDown", MouseButtons.Left, lx, ly);
		Mouse(p, "MouseUp", MouseButtons.Left, lx, ly);
		// With no button held, the picked module follows these moves; the next click drops it at
		// (603, 400).
		for(int i = 0; i < 4; i++) Mouse(p, "MouseMove", MouseButtons.None, 600 + i, 400);
		Mouse(p, "MouseDown", MouseButtons.Left, 603, 400);
		Mouse(p, "MouseUp", MouseButtons.Left, 603, 400);
		var m = (HardModule)Get(p, ((HardModule)lm).NameList[2] + "1");
		Assert.Equal(((HardModule)lm).MacroFilePath, m.MacroFilePath);
		Near(603, SX(p, m.MidX));
		Near(400, SY(p, m.MidY));
		Assert.Contains("//[名称] " + m.Name + ",", p.VarToText());
		// 跟随鼠标的中间状态不算一步
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Z));
		Assert.Null(Get(p, m.Name));
	}

	// 悬停模式: 指针离开详细面板后它随即关闭, 接着在画布上的点击照常落到模块上
	[Fact]
	public void LeavingTheLibraryDetailClosesItBeforeTheNextClick()
	{
		var p = Open();
		int ty = MyModuleLibPanel.SY + 2 * ModuleTree.ItemView.PerHeight + 10;
		Mouse(p, "MouseDown", MouseButtons.Left, 50, ty);
		Mouse(p, "MouseUp", MouseButtons.Left, 50, ty);
		Mouse(p, "MouseMove", MouseButtons.None, 50, ty);
		Assert.True(ModuleDetail.ShowDetail);
		// Moving the pointer away from the library closes the detail panel, so the next click
		// reaches led1.
		Mouse(p, "MouseMove", MouseButtons.None, 900, 600);
		var led = Get(p, "led1");
		Click(p, led.MidX, led.MidY);
		Assert.True(led.isHighLight);
	}

	// 库目录: 隐藏文件夹里的子文件夹和子文件夹之后的条目都不显示
	[Fact]
	public void HiddenLibraryFolderHidesItsNestedFolderAndLaterItems()
	{
		string d = OS.SystemPrePath + "libtest" + OS.PATH_S, u = OS.DefaultUser;
		System.IO.Directory.CreateDirectory(d);
		// "hidden" holds a nested fold with item A and then item B; "shown" holds item C.
		// libconfig marks "hidden".
		System.IO.File.WriteAllText(d + "lib.txt", "<fold>hidden 070-130-180\n<fold>inner 070-130-180\n<item>A,\nm base\\led\\led.B,\n</item>\n</fold>\n<item>B,\nm base\\key\\key.B,\n</item>\n</fold>\n<fold>shown 070-130-180\n<item>C,\nm base\\led\\led.B,\n</item>\n</fold>\n");
		System.IO.File.WriteAllText(d + "libconfig.txt", ",hidden,\n");
		// The three callbacks are saved and restored in finally, so later tests get the original
		// library delegates even if Init throws.
		var (e, l, a) = (ModuleLibDecoder.deleEnterFolder, ModuleLibDecoder.deleLeaveFolder, ModuleLibDecoder.deleAddNode);
		var log = new List<string>();
		try {
			// Init reads its library files from the folder named by DefaultUser.
			OS.DefaultUser = "libtest";
			ModuleLibDecoder.deleEnterFolder = (n, c) => log.Add("<" + n);
			ModuleLibDecoder.deleLeaveFolder = () => log.Add(">");
			ModuleLibDecoder.deleAddNode = (n, path) => log.Add(n);
			ModuleLibDecoder.Init();
		}
		finally {
			OS.DefaultUser = u;
			(ModuleLibDecoder.deleEnterFolder, ModuleLibDecoder.deleLeaveFolder, ModuleLibDecoder.deleAddNode) = (e, l, a);
		}
		// Nothing from inside "hidden" is reported: not the nested fold, not A, and not B after
		// it.
		Assert.Equal(new[] { "<shown", "C", ">" }, log);
	}

	[Fact]
	public void DraggedModuleMovesAndPushesTheOneItLandsOnAside()
	{
		var p = Open();
		MyObject led = Get(p, "led1"), b = Get(p, "board1");
		int x = led.MidX, bx = b.SX, by = b.SY;
		// A vertical drag moves led1's centre to the board's top edge.
		Drag(p, x, led.MidY, x, by);
		Assert.Equal((x, by), (led.MidX, led.MidY));
		Assert.NotEqual((bx, by), (b.SX, b.SY));
		// The board was pushed aside, so the two rectangles no longer overlap.
		Assert.False(new Rectangle(led.SX, led.SY, led.Width, led.Height).IntersectsWith(new Rectangle(b.SX, b.SY, b.Width, b.Height)));
		Assert.Contains("//[坐标] Y = " + led.SY + ",", p.VarToText());
	}

	[Fact]
	public void ClickShowsPanelWhoseButtonsRotateAndShowDescriptionAndExample()
	{
		var p = Open();
		var led = Get(p, "led1");
		Click(p, led.MidX, led.MidY);
		Assert.True(led.isHighLight);
		// The panel button at (110, 45) rotates; the saved angle of 90 follows the Y line.
		Click(p, led.VPanel.X + 110, led.VPanel.Y + 45);	// 右旋
		Assert.Contains("//[坐标] Y = " + led.SY + ",\n//[角度] 90,", p.VarToText());
		Assert.Equal(new[] { "组件说明", "组件示例" }, Modal(() => {
			// The two top buttons open the description and example dialogs, whose titles are
			// checked in order.
			Click(p, led.VPanel.X + 10, led.VPanel.Y + 10);
			Click(p, led.VPanel.X + 60, led.VPanel.Y + 10);
		}));
	}

	// 示例按钮显示组件文件夹中的 example_c.txt; 没有示例的组件 (主控板) 另有提示
	[Fact]
	public void ExampleButtonShowsTheModulesOwnExample()
	{
		var p = Open();
		var shown = new List<string>();
		foreach(string n in new[] { "led1", "board1" }) {
			var m = Get(p, n);
			Click(p, m.MidX, m.MidY);
			// The example button's position is read from the panel rather than fixed.
			var b = ((n_MyFileObjectPanel.MyFileObjectPanel)m.VPanel).ExampleButton;
			VarNoteTests.Answer(G.ExampleBox, f => { shown.Add(f.Controls.OfType<TextBox>().First().Text); f.Close(); });
			Click(p, m.VPanel.X + b.X + 5, m.VPanel.Y + b.Y + 5);
		}
		// Line ends become \r\n because the TextBox shows CRLF. The board has no example file, so
		// the dialog shows its notice instead.
		Assert.Equal(new[] { System.IO.File.ReadAllText(OS.ModuleLibPath + "base/led/example_c.txt").Replace("\n", "\r\n"), "此组件没有示例" }, shown);
	}

	[Fact]
	public void DeleteButtonAndDropOnRecyclerRemoveModules()
	{
		var p = Open();
		var led = Get(p, "led1");
		Click(p, led.MidX, led.MidY);
		// The delete button asks for confirmation; Modal answers OK.
		Assert.Equal(new[] { "组件删除确认" }, Modal(() => Click(p, led.VPanel.X + 10, led.VPanel.Y + 45)));
		var b = Get(p, "board1");
		// Dropping the board on the recycler deletes it as well.
		Drag(p, b.MidX, b.MidY, p.myRecycler.X + 10 - p.StartX, p.myRecycler.Y + 10 - p.StartY);
		Assert.DoesNotContain("//[组件]", p.VarToText());
	}

	[Fact]
	public void PortToBlankToPortMakesWireWithOneBendPoint()
	{
		var p = Open();
		var D = ((HardModule)Get(p, "led1")).GetPort("D");
		var D3 = ((HardModule)Get(p, "board1")).GetPort("D3");
		// Clicking an already connected port disconnects it.
		ClickPort(p, D);	// 已连接的端口: 断开
		Assert.Null(D.TargetPort);
		ClickPort(p, D);
		// A click on blank canvas during wiring adds a bend point, saved as "600,150," in the link
		// line.
		Click(p, 600, 150);
		ClickPort(p, D3);
		Assert.Same(D3, D.TargetPort);
		Assert.Matches(@"//\[链接\] led1 D ->#\d+ board1 D3 \d+ 600,150,", p.VarToText());
	}

	[Fact]
	public void ClientPortIsRefusedOnMasterWithoutItsFunctionAndRightClickDropsThePendingWire()
	{
		var p = Open("//[组件],\n//[组件路径] LIB base\\buzzer\\buzzer.B,\n//[名称] bz,\n//[语言] c,\n//[坐标] X = 600,\n//[坐标] Y = 300,\n//[组件结束],\n");
		var S = ((HardModule)Get(p, "bz")).GetPort("S");
		var board = (HardModule)Get(p, "board1");
		ClickPort(p, S);
		Click(p, 600, 150);
		// D2 refuses the buzzer's S port, so S stays unlinked.
		ClickPort(p, board.GetPort("D2"));	// PWM 不在 D2 的 IO 里
		Assert.Null(S.TargetPort);
		// A right click drops the pending wire: no port is selected and no bend point is left
		// (MidPortIndex −1).
		Click(p, 600, 150, MouseButtons.Right);
		Assert.Null(p.myModuleList.SelectPort);
		Assert.Equal(-1, S.MidPortIndex);
		// Starting from the board side and ending on S also makes the link.
		ClickPort(p, board.GetPort("D3"));	// IO,PWM
		ClickPort(p, S);
		Assert.Same(board.GetPort("D3"), S.TargetPort);
		Assert.Contains("//[链接] bz S ->#", p.VarToText());
	}

	// 同类接口不能相连: 第二次按下仍算按在接口上, 拖动不会移动模块
	[Fact]
	public void RefusedInterfacePortIsStillAPortPressAndDoesNotDragTheModule()
	{
		var p = Open();
		var led = (HardModule)Get(p, "led1");
		var b = (HardModule)Get(p, "board1");
		foreach(var m in new[] { led, b }) {
			// Both modules get one interface port of the same kind, so linking them must be
			// refused.
			m.InterfaceList = new[] { new[] { "", "interface_T", "I" } };
			m.CreateIPortList();
		}
		// Six pixels above the port centre still hits the port, and that port becomes selected.
		Click(p, led.MidX + led.IPortList[0].MidX, led.MidY + led.IPortList[0].MidY - 6);
		Assert.Same(led.IPortList[0], p.myModuleList.SelectIPort);
		int x = b.MidX + b.IPortList[0].MidX, y = b.MidY + b.IPortList[0].MidY - 6, sx = b.SX;
		Drag(p, x, y, x + 40, y);
		Assert.Contains("同类端口", G.FlashBox.Controls[0].Text);
		// The refused press still counted as a port press, so dragging from it did not move the
		// board.
		Assert.Equal(sx, b.SX);
	}

	[Fact]
	public void BlankDragPansAndWheelZoomsAboutTheMouse()
	{
		var p = Open();
		int x = p.StartX, y = p.StartY, sx = SX(p, 600), sy = SY(p, 150);
		Mouse(p, "MouseDown", MouseButtons.Left, sx, sy);
		Mouse(p, "MouseMove", MouseButtons.Left, sx + 40, sy + 30);
		Mouse(p, "MouseUp", MouseButtons.Left, sx + 40, sy + 30);
		// A blank drag pans by the pointer delta. At scale 1024 that equals the screen delta, (40,
		// 30).
		Assert.Equal((x + 40, y + 30), (p.StartX, p.StartY));
		Call(p, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, sx, sy, -120));
		// One wheel step down zooms out from 1024 to 896.
		Assert.Equal(896, ImagePanel.AScale);
		// After the pan, world x 560 sat under sx, and the zoom keeps that point under the
		// pointer.
		Near(sx, SX(p, 600 - 40));	// 鼠标下的点不动
		Call(p, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, sx, sy, 120));
		// A step back restores scale 1024 and the original pan.
		Assert.Equal((1024, x + 40, y + 30), (ImagePanel.AScale, p.StartX, p.StartY));
	}

	[Fact]
	public void WireUnderMouseIsReadFromLineMapAndRightClickDeletesIt()
	{
		var p = Open();
		var led = (HardModule)Get(p, "led1");
		var map = (Bitmap)typeof(ImagePanel).GetField("LineMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
		var D = led.GetPort("D");
		// Each wire is drawn into LineMap in the colour (module index, port index, 0). Scanning
		// for led1 D's colour finds a pixel on that wire.
		Point pt = Enumerable.Range(0, map.Width * map.Height).Select(i => new Point(i % map.Width, i / map.Width))
			.First(q => map.GetPixel(q.X, q.Y).ToArgb() == Color.FromArgb(led.Index, D.Index, 0).ToArgb());
		Mouse(p, "MouseMove", MouseButtons.None, pt.X, pt.Y);
		Assert.Equal((led.Index, D.Index), (p.TakeMoIndex, p.TakePoIndex));
		// A right click over the wire deletes only that link; led1's #1 link remains.
		Mouse(p, "MouseDown", MouseButtons.Right, pt.X, pt.Y);
		Assert.Null(D.TargetPort);
		Assert.NotNull(led.GetPort("#1").TargetPort);
		Assert.DoesNotContain("//[链接] led1 D ", p.VarToText());
		// Over blank canvas the hovered-wire index resets to −1.
		Mouse(p, "MouseMove", MouseButtons.None, 5, 300);
		Assert.Equal(-1, p.TakeMoIndex);
	}

	/// <summary>
	/// A saved FuncIns calling led1.点亮 at x 600 and the given y.
	/// </summary>
	static string Ins(string n, int y) => "//[FuncIns],\n//[名称] " + n + ",\n//[参数] ?void @MFUNC led1 点亮,\n//[坐标] X = 600,\n//[坐标] Y = " + y + ",\n//[角度] 0,\n//[/FuncIns],\n";

	// 名称文本框用键盘改名, 导线和指令随之改名
	[Fact]
	public void RenameThroughNameBoxReachesLinksAndInstructions()
	{
		var p = Open(Ins("a", 500));
		var led = Get(p, "led1");
		Click(p, led.MidX, led.MidY);
		// The click at (100, 10) focuses the panel's name box. The key presses type "lamp", and \r
		// confirms it.
		Click(p, led.VPanel.X + 100, led.VPanel.Y + 10);
		foreach(char c in "lamp\r") Call(p, "OnKeyPress", new KeyPressEventArgs(c));
		string t = p.VarToText();
		Assert.Contains("//[链接] lamp D ->#5 board1 D2,", t);
		Assert.Contains("//[参数] ?void @MFUNC lamp 点亮,", t);
		Assert.DoesNotContain("led1", t);
	}

	[Fact]
	public void CopyPasteKeepsOnlyLinksInsideTheSelection()
	{
		// Blocks a (y 500), b (530) and c (900) are chained a→b→c.
		var p = Open(Ins("a", 500) + Ins("b", 530) + Ins("c", 900) + "//[指令链接] a NextIns -> b,\n//[指令链接] b PreIns -> a,\n//[指令链接] b NextIns -> c,\n//[指令链接] c PreIns -> b,\n");
		// A right-button drag from (580, 490) to (900, 600) box-selects a and b but not c.
		Mouse(p, "MouseDown", MouseButtons.Right, SX(p, 580), SY(p, 490));
		Mouse(p, "MouseMove", MouseButtons.Right, SX(p, 900), SY(p, 600));
		Mouse(p, "MouseUp", MouseButtons.Right, SX(p, 900), SY(p, 600));
		Assert.True(p.SelPanel.ExistSelect);
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.V));
		var added = p.myModuleList.ModuleList.OfType<FuncIns>().Where(f => f.isSelect).ToList();
		Assert.Equal(2, added.Count);
		// The pasted pair keeps the a→b link, but b→c is dropped because c was not selected.
		Assert.Same(added[1], added[0].NextIns);
		Assert.Null(added[1].NextIns);
		Assert.DoesNotContain(added[0].Name, new[] { "a", "b", "c" });
	}

	[Fact]
	public void DoubleClickOnBlankAddsCallBlockAndCtrlZTakesItBack()
	{
		var p = Open();
		// Sends the same sequence as a real double click: down, up, down with two clicks, the
		// double-click event, up.
		for(int c = 1; c <= 2; c++) {
			Mouse(p, "MouseDown", MouseButtons.Left, 700, 600, c);
			if(c == 2) Mouse(p, "MouseDoubleClick", MouseButtons.Left, 700, 600, 2);
			Mouse(p, "MouseUp", MouseButtons.Left, 700, 600, c);
		}
		var f = p.myModuleList.ModuleList.OfType<FuncIns>().Single();
		// A blank double click adds a FuncIns with a default call expression at the pointer.
		Assert.Equal("?void @MFUNC 模块类 功能指令", f.MyEXP.Get());
		Near(700, SX(p, f.MidX));
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Z));
		Assert.Empty(p.myModuleList.ModuleList.OfType<FuncIns>());
		// Undo removes only the added block.
		Assert.NotNull(Get(p, "led1"));
	}

	// 控件面板上挨在一起的很多控件: 拖动其中一个时对齐候选 (随控件数平方增长) 都能放下
	[Fact]
	public void DragAmongManyControlsOnAPad()
	{
		var p = Open();
		var led = (HardModule)Get(p, "led1");
		UIModule u = null;
		// 25 controls, each offset 3 px from the last, so they overlap and almost every pair is an
		// alignment candidate.
		for(int i = 0; i < 25; i++) {
			u = new UIModule(led);
			u.Name = "c" + i;
			u.SX = 600 + 3 * i;
			u.SY = 300 + 3 * i;
			p.myModuleList.Add(u);
		}
		int x = u.MidX, y = u.MidY;
		Drag(p, x, y, x + 50, y + 100);
		Near(x + 50, u.MidX);
		Near(y + 100, u.MidY);
	}

	// 模块编辑器: 按住模块拖动时它跟着走; 类型未知的端口提示一次后照样画出
	[Fact]
	public void UserModuleFollowsDragAndPortOfUnknownTypeIsDrawn()
	{
		var m = new UserModule("m", 100, 100);
		m.SetBackImage(new Bitmap(40, 20));
		// The press at (105, 102) lies on the 40×20 image placed at (100, 100), so the module
		// takes the press.
		Assert.True(m.UserMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), 105, 102));
		m.UserMouseMove(null, 125, 132);
		m.UserMouseMove(null, 135, 142);
		// The module moved by the total pointer movement, (30, 40) from (105, 102) to (135, 142).
		Assert.Equal((130, 140), (m.X, m.Y));
		var port = new UserPort("P", "LINE", ",IO,", "", "", E_DirType.LEFT, "");
		using(var b = new Bitmap(50, 50))
		using(var g = Graphics.FromImage(b))
			Assert.Single(Modal(() => port.Draw(g, 0, false)));
	}
}
