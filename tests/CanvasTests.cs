using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using n_FlashForm;
using n_FuncIns;
using n_GUIset;
using n_HardModule;
using n_ImagePanel;
using n_ModuleLibPanel;
using n_MyObject;
using n_OS;
using n_StartFile;
using Xunit;

public class CanvasTests
{
	static CanvasTests()
	{
		Start.Init();
	}
	// 起始文件载入画布, 再画一次 (导线索引图随之画出)
	static ImagePanel Open(string extra = "")
	{
		var p = new ImagePanel(1000, 700);
		p.LoadModule(VIO.OpenTextFile(StartFile.SFile).Replace("//[配置信息结束],", extra + "//[配置信息结束],"));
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

	[Fact]
	public void ModuleFromLibraryFollowsMouseOntoCanvasAndIsSaved()
	{
		var p = Open();
		int ty = MyModuleLibPanel.SY + 2 * ModuleTree.ItemView.PerHeight + 10;	// 第3行: 输出模块
		Mouse(p, "MouseDown", MouseButtons.Left, 50, ty);
		Mouse(p, "MouseUp", MouseButtons.Left, 50, ty);
		Mouse(p, "MouseMove", MouseButtons.None, 50, ty);
		var lm = ModuleDetail.myModuleList.ModuleList[0];
		int lx = MyModuleLibPanel.SX + ModuleDetail.SX + lm.MidX, ly = MyModuleLibPanel.SY + ModuleDetail.SY + lm.MidY;
		Mouse(p, "MouseMove", MouseButtons.None, lx, ly);
		Mouse(p, "MouseDown", MouseButtons.Left, lx, ly);
		for(int i = 0; i < 4; i++) Mouse(p, "MouseMove", MouseButtons.Left, 600 + i, 400);
		Mouse(p, "MouseUp", MouseButtons.Left, 603, 400);
		var m = (HardModule)Get(p, ((HardModule)lm).NameList[2] + "1");
		Assert.Equal(((HardModule)lm).MacroFilePath, m.MacroFilePath);
		Near(603, SX(p, m.MidX));
		Near(400, SY(p, m.MidY));
		Assert.Contains("//[名称] " + m.Name + ",", p.VarToText());
	}

	[Fact]
	public void WireUnderMouseIsReadFromLineMapAndRightClickDeletesIt()
	{
		var p = Open();
		var led = (HardModule)Get(p, "led1");
		var map = (Bitmap)typeof(ImagePanel).GetField("LineMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
		var D = led.GetPort("D");
		Point pt = Enumerable.Range(0, map.Width * map.Height).Select(i => new Point(i % map.Width, i / map.Width))
			.First(q => map.GetPixel(q.X, q.Y).ToArgb() == Color.FromArgb(led.Index, D.Index, 0).ToArgb());
		Mouse(p, "MouseMove", MouseButtons.None, pt.X, pt.Y);
		Assert.Equal((led.Index, D.Index), (p.TakeMoIndex, p.TakePoIndex));
		Mouse(p, "MouseDown", MouseButtons.Right, pt.X, pt.Y);
		Assert.Null(D.TargetPort);
		Assert.NotNull(led.GetPort("#1").TargetPort);
		Assert.DoesNotContain("//[链接] led1 D ", p.VarToText());
		Mouse(p, "MouseMove", MouseButtons.None, 5, 300);
		Assert.Equal(-1, p.TakeMoIndex);
	}

	static string Ins(string n, int y) => "//[FuncIns],\n//[名称] " + n + ",\n//[参数] ?void @MFUNC led1 点亮,\n//[坐标] X = 600,\n//[坐标] Y = " + y + ",\n//[角度] 0,\n//[/FuncIns],\n";

	[Fact]
	public void RenamedModuleIsRenamedInInstructions()
	{
		var p = Open(Ins("a", 500));
		Get(p, "led1").Name = "灯";
		p.RenameModule("led1", "灯");
		Assert.Equal("?void @MFUNC 灯 点亮", ((FuncIns)Get(p, "a")).MyEXP.Get());
	}

	[Fact]
	public void CopyPasteKeepsOnlyLinksInsideTheSelection()
	{
		var p = Open(Ins("a", 500) + Ins("b", 530) + Ins("c", 900) + "//[指令链接] a NextIns -> b,\n//[指令链接] b PreIns -> a,\n//[指令链接] b NextIns -> c,\n//[指令链接] c PreIns -> b,\n");
		Mouse(p, "MouseDown", MouseButtons.Right, SX(p, 580), SY(p, 490));
		Mouse(p, "MouseMove", MouseButtons.Right, SX(p, 900), SY(p, 600));
		Mouse(p, "MouseUp", MouseButtons.Right, SX(p, 900), SY(p, 600));
		Assert.True(p.SelPanel.ExistSelect);
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.V));
		var added = p.myModuleList.ModuleList.OfType<FuncIns>().Where(f => f.isSelect).ToList();
		Assert.Equal(2, added.Count);
		Assert.Same(added[1], added[0].NextIns);
		Assert.Null(added[1].NextIns);
		Assert.DoesNotContain(added[0].Name, new[] { "a", "b", "c" });
	}

	[Fact]
	public void DoubleClickOnBlankAddsCallBlockAndCtrlZTakesItBack()
	{
		var p = Open();
		for(int c = 1; c <= 2; c++) {
			Mouse(p, "MouseDown", MouseButtons.Left, 700, 600, c);
			if(c == 2) Mouse(p, "MouseDoubleClick", MouseButtons.Left, 700, 600, 2);
			Mouse(p, "MouseUp", MouseButtons.Left, 700, 600, c);
		}
		var f = p.myModuleList.ModuleList.OfType<FuncIns>().Single();
		Assert.Equal("?void @MFUNC 模块类 功能指令", f.MyEXP.Get());
		Near(700, SX(p, f.MidX));
		Call(p, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Z));
		Assert.Empty(p.myModuleList.ModuleList.OfType<FuncIns>());
		Assert.NotNull(Get(p, "led1"));
	}
}
