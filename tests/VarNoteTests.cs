/*
 * Tests variables and notes on a panel subclass that feeds world coordinates to ImagePanel's
 * protected handlers. Each test gets a fresh panel loaded with the start file. Header buttons are
 * clicked by index, new objects are dropped in place and panel buttons are tapped. VarToText
 * output is loaded back to prove it round-trips. Answer fills a dialog once it is visible, so it
 * is queued before the press that opens it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using n_GNote;
using n_GVar;
using n_ImagePanel;
using n_MyButton;
using n_MyObject;
using n_NotePanel;
using n_OS;
using n_StartFile;
using n_VarPanel;
using Xunit;

// 变量和描述: 从画布顶部的 变量/描述 按钮添加, 跟随鼠标放下, 在面板里编辑, 保存再打开
public class VarNoteTests
{
	class TP : ImagePanel
	{
		public TP() : base(1200, 800) {}
		/// <summary>
		/// World to screen: add StartX/StartY, then scale by AScale/1024.
		/// </summary>
		MouseEventArgs E(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, (x + StartX) * AScale / 1024, (y + StartY) * AScale / 1024, 0);
		// 世界坐标
		public void M(int x, int y) { OnMouseMove(E(x, y)); }
		public void D(int x, int y) { OnMouseDown(E(x, y)); }
		public void U(int x, int y) { OnMouseUp(E(x, y)); }
		public void Tap(int x, int y) { M(x, y); D(x, y); U(x, y); }
		public void Key(string s) { foreach (char c in s) OnKeyPress(new KeyPressEventArgs(c)); }
		// 顶部第 i 个按钮
		public void Head(int i)
		{
			// These are screen points, not world points: x = 40 + 72*i and y = 15, so index 10 is
			// at x = 760.
			var e = new MouseEventArgs(MouseButtons.Left, 1, 40 + i * 72, 15, 0);
			OnMouseMove(e);
			OnMouseDown(e);
			OnMouseUp(e);
		}
		// 新对象跟随鼠标, 点击后放在 (x, y)
		public T Place<T>(int x, int y) where T : MyObject
		{
			// The newest object of type T is the one following the mouse.
			T o = myModuleList.ModuleList.OfType<T>().Last();
			// Four moves, stepping 10 along x, end at (x, y) before the drop.
			for (int i = 3; i >= 0; i--) M(x - i * 10, y);
			D(x, y);
			U(x, y);
			return o;
		}
		// 点面板上的按钮
		public void Press(MyObject o, MyButton b) { Tap(o.VPanel.X + b.X + 5, o.VPanel.Y + b.Y + 5); }
	}
	TP p;

	public VarNoteTests()
	{
		Start.Init();
		p = new TP();
		p.LoadModule(VIO.OpenTextFile(StartFile.SFile));
	}

	// 窗口显示后填写并关闭 (NoteForm 不是模态窗口, 靠 DoEvents 等待)
	internal static void Answer(Form f, Action<Form> a)
	{
		var t = new Timer { Interval = 50 };
		t.Tick += (o, e) => {
			// Disposing the timer first makes the action run only once.
			if (!f.Visible) return;
			t.Dispose();
			a(f);
		};
		t.Start();
	}

	[Fact]
	public void ConstantFromHeaderMenuTakesValueIsDeclaredSavedReopenedAndBinned()
	{
		p.Head(10);
		// VarMenu is private, so it is read by reflection.
		var menu = (ContextMenuStrip)p.GHead.GetType().GetField("VarMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p.GHead);
		menu.Items.Cast<ToolStripItem>().First(i => i.Text == "数值常量").PerformClick();
		menu.Close();
		var v = p.Place<GVar>(700, 120);
		Assert.Equal((700, 120, "var1", "int32", true), (v.MidX, v.MidY, v.Name, v.VarType, v.isConst));
		Assert.True(v.isHighLight);
		Answer(G.TextBox, f => {
			f.Controls.OfType<TextBox>().First().Text = "5";
			f.DialogResult = DialogResult.OK;
		});
		p.Press(v, ((VarPanel)v.VPanel).EditButton);
		string s = p.VarToText();
		Assert.Contains("\nconst int32 var1 = 5;\n", s);
		// The stored X/Y (635, 103) differ from the centre the variable was placed at (700, 120).
		Assert.Contains("//[变量],\n//[名称] var1,\n//[常量] True,\n//[类型] int32,\n//[存储] ,\n//[参数],\n//5,\n//[参数结束],\n//[坐标] X = 635,\n//[坐标] Y = 103,\n//[变量结束],\n", s);
		p.LoadModule(s);
		v = (GVar)p.myModuleList.GetModuleFromName("var1");
		Assert.Equal(("5", true), (v.Value, v.isConst));
		Assert.Equal(s, p.VarToText());
		p.D(v.MidX, v.MidY);
		for (int i = 1; i <= 6; i++) p.M(v.MidX + i, v.MidY);
		// Recycler screen position back to world: scale by 1024/AScale, subtract the offset, then
		// add 10 to land inside it.
		int rx = p.myRecycler.X * 1024 / ImagePanel.AScale - p.StartX + 10, ry = p.myRecycler.Y * 1024 / ImagePanel.AScale - p.StartY + 10;
		p.M(rx, ry);
		p.U(rx, ry);
		Assert.DoesNotContain(v, p.myModuleList.ModuleList);
		Assert.DoesNotContain("var1", p.VarToText());
	}

	[Fact]
	public void NoteFromHeaderIsEditedResizedSavedAndReopened()
	{
		p.Head(11);
		var n = p.Place<GNote>(700, 300);
		// The name is note2 because the start file already holds note1, which a later test uses.
		Assert.Equal(("note2", "请在此输入您的注释信息", 200), (n.Name, n.Value, n.Width));
		int h = n.Height;
		Answer(G.NoteBox, f => {
			f.Controls.OfType<RichTextBox>().First().Text = "第一行\n第二行\n第三行";
			f.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
		});
		p.Press(n, ((NotePanel)n.VPanel).EditButton);
		Assert.Equal("第一行\n第二行\n第三行", n.Value);
		Assert.True(n.Height > h);
		// 右边的把手 (3) 向右拖 60
		int x = n.SX + n.Width + 4, y = n.MidY;
		p.M(x, y);
		p.D(x, y);
		p.M(x + 30, y);
		p.M(x + 60, y);
		p.U(x + 60, y);
		Assert.Equal(260, n.Width);
		string s = p.VarToText();
		// X = 600 is the drop centre 700 less 200/2; the right-handle drag leaves it there.
		Assert.Contains("//[描述],\n//[名称] note2,\n//[坐标] X = 600,\n//[坐标] Y = " + n.SY + ",\n//[尺寸] Width = 260,\n//[参数],\n//第一行,\n//第二行,\n//第三行,\n//[参数结束],\n//[描述结束],\n", s);
		p.LoadModule(s);
		n = (GNote)p.myModuleList.GetModuleFromName("note2");
		Assert.Equal(("第一行\n第二行\n第三行", 260), (n.Value, n.Width));
		Assert.Equal(s, p.VarToText());
	}

	// 左边的把手 (7) 拖过最小宽度后继续拖: 右边缘不动, 宽度停在最后一次可取的值
	[Fact]
	public void NoteLeftHandleDraggedPastMinimumWidthKeepsItsRightEdge()
	{
		var n = (GNote)p.myModuleList.GetModuleFromName("note1");
		// x is 4 units left of SX, on the left handle; right is the edge that must not move.
		int right = n.SX + n.Width, x = n.SX - 4, y = n.MidY;
		p.M(x, y);
		p.D(x, y);
		foreach (int d in new[] { 100, 180, 250, 300 }) p.M(x + d, y);
		p.U(x + 300, y);
		Assert.Equal((20, right), (n.Width, n.SX + n.Width));
	}

	[Fact]
	public void RenameInVarPanelReachesTheExpressionUsingIt()
	{
		// Adds a loop instruction whose parameter names count, so the rename can be seen in its
		// text.
		p.LoadModule(VIO.OpenTextFile(StartFile.SFile).Replace("//[配置信息结束],", "//[LoopIns],\n//[名称] Ins0,\n//[参数] ?int32 @VAR count,\n//[坐标] X = 540,\n//[坐标] Y = 165,\n//[角度] 0,\n//[/LoopIns],\n//[CondiEndIns],\n//[名称] Ins1,\n//[坐标] X = 540,\n//[坐标] Y = 193,\n//[角度] 0,\n//[/CondiEndIns],\n//[指令链接] Ins0 NextIns -> Ins1,\n//[Loop结构链接] Ins0 CondiEnd -> Ins1,\n//[指令链接] Ins1 PreIns -> Ins0,\n//[配置信息结束],"));
		var v = (GVar)p.myModuleList.GetModuleFromName("count");
		p.Tap(v.MidX, v.MidY);
		var box = ((VarPanel)v.VPanel).NameTextBox;
		p.Tap(v.VPanel.X + box.X + 5, v.VPanel.Y + box.Y + 5);
		// Enter commits the typed name.
		p.Key("num\r");
		Assert.Equal("num", v.Name);
		Assert.Contains("//[参数] ?int32 @VAR num,", p.VarToText());
	}
}
