/*
 * Drives an ImagePanel subclass with synthetic mouse events to drag blocks from the logic palette
 * into an event chain that the constructor builds. Each test then reads the generated code, the
 * block links, or the text after a save and reload. Dialogs opened by a click are filled in by an
 * Application.Idle handler that must be registered before the click. The last two tests check the
 * music and lattice forms directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using n_CCode;
using n_EventIns;
using n_CondiEndIns;
using n_ElseIns;
using n_FuncIns;
using n_IfElseIns;
using n_ImagePanel;
using n_LatticeForm;
using n_LoopIns;
using n_MyIns;
using n_StartFile;
using Xunit;

// 指令块: 从指令面板拖进事件链, 生成代码, 保存再打开
public class BlockTests
{
	/// <summary>
	/// Coordinates passed to D, M and U have StartX/StartY added before they reach the handlers, so
	/// callers subtract StartX/StartY to hit a fixed screen point such as the palette.
	/// </summary>
	class TP : ImagePanel
	{
		public TP() : base(1200, 800) {}
		/// <summary>
		/// The move comes first so hover state is set before the press.
		/// </summary>
		public new void Click(int x, int y) { M(x, y); D(x, y); U(x, y); }
		/// <summary>
		/// Carries the held button into move events: D sets it to Left so moves count as a drag,
		/// and U clears it.
		/// </summary>
		MouseButtons b;
		public void D(int x, int y) { b = MouseButtons.Left; OnMouseDown(new MouseEventArgs(b, 1, x + StartX, y + StartY, 0)); }
		public void M(int x, int y) { OnMouseMove(new MouseEventArgs(b, 0, x + StartX, y + StartY, 0)); }
		/// <summary>
		/// The up event still reports Left even though b is cleared, so the handler sees which
		/// button was released.
		/// </summary>
		public void U(int x, int y) { b = MouseButtons.None; OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x + StartX, y + StartY, 0)); }
	}
	TP p;
	/// <summary>
	/// Each test's drop target; a new block dropped onto it is linked between ev and its end block.
	/// </summary>
	EventIns ev;

	// 起始文件加一个事件 led1_测试 (和模块面板的事件按钮做的一样)
	public BlockTests()
	{
		Start.Init();
		p = new TP();
		G.ccode = new CCode(StartFile.SFile);
		// Loads the start file's GUI text, so led1 and board1 are on the panel before the event
		// block is added.
		p.LoadModule(G.ccode.GUItext);
		ev = new EventIns();
		ev.SetUserValue("e1", "led1_测试", 500, 300, 0, true);
		var end = new CondiEndIns();
		end.SetUserValue("e2", 500, 340, 0);
		end.CanLinked = false;
		// Links both ways (start/end pair and Next/Pre), so the chain starts empty, event straight
		// to end, which is what a drop inserts into.
		end.InsStart = ev;
		ev.InsEnd = end;
		ev.NextIns = end;
		end.PreIns = ev;
		// Both blocks must be in the module list, or dragging cannot hit-test them.
		p.myModuleList.Add(ev);
		p.myModuleList.Add(end);
	}

	// 点面板上 y 处的指令, 拖到 (x, y) 后松开; target 不为空时让拖动把手落在 target 上
	MyIns Drag(int py, MyIns target, int x = 600, int y = 600)
	{
		// The palette items at screen x 20 only respond while the logic panel is shown.
		p.myInsPanel.ShowLogicPanel = true;
		p.M(20 - p.StartX, py - p.StartY);
		p.D(20 - p.StartX, py - p.StartY);
		p.M(600, 600);
		// The press creates a fresh copy of the palette item; it is the last MyIns still marked as
		// pressed.
		MyIns b = p.myModuleList.ModuleList.OfType<MyIns>().Last(i => i.isMousePress);
		if (target != null) {
			// Moves the drop point so the dragged block's handle meets the target. The term b.SX −
			// 600 is the block's offset from the cursor. Example: block at SX 590 (offset −10) and
			// target SX 500 gives x = 500 + 5 − 10 + 10 = 505.
			x = target.SX + 5 - 10 - (b.SX - 600);
			y = target.SY + 5 + 20 - (b.SY - 600);
		}
		// Six moves step from (600, 600) toward (x, y); for x = 660 they give 610, 620 … 660, so
		// the drag handler sees continuous motion.
		for (int i = 1; i <= 6; i++) p.M(600 + (x - 600) * i / 6, 600 + (y - 600) * i / 6);
		p.U(x, y);
		return b;
	}

	/// <summary>
	/// Registers a one-shot Idle handler that waits until the form is visible (shown modally),
	/// removes itself so it runs once, fills the form, and closes it with OK. It must be called
	/// before the click that opens the form, because ShowDialog blocks there.
	/// </summary>
	static void Answer(Form f, Action<Form> a)
	{
		EventHandler h = null;
		h = (o, e) => {
			if (!f.Visible) return;
			Application.Idle -= h;
			a(f);
			f.DialogResult = DialogResult.OK;
		};
		Application.Idle += h;
	}

	string Code()
	{
		string s = p.VarToText();
		// Keeps only the generated code before the config marker. If the marker is missing,
		// IndexOf gives −1 and Substring throws.
		return s.Substring(0, s.IndexOf("//[配置信息开始]"));
	}

	[Theory]
	[InlineData(175, "\tforever {\n\t\tOS0.Schedule();\n\t}\n")]
	[InlineData(235, "\tloop( @NULL  ) {\n\t}\n")]
	[InlineData(295, "\twhile( @NULL  ) {\n\t}\n")]
	[InlineData(355, "\tif( @NULL  ) {\n\t}\n")]
	[InlineData(415, "\twhile( !(@NULL ) ) { OS0.Schedule(); }\n}\n")]
	[InlineData(115, "void 闪烁_次( int32 A )\n{\n}\n")]
	public void BlockFromPaletteGivesItsCodeAndSurvivesReopen(int py, string code)
	{
		MyIns b = Drag(py, ev);
		Assert.Contains(code, Code());
		// The user function definition from row 115 stands alone, so it gets no PreIns. Every
		// other block is inserted right after ev.
		Assert.Equal(b is n_UserFunctionIns.UserFunctionIns ? null : ev, b.PreIns);
		string s = p.VarToText();
		// Reloading the saved text and saving again must give identical text.
		p.LoadModule(s);
		Assert.Equal(s, p.VarToText());
	}

	[Fact]
	public void ExpressionFormsSetLoopCountAndCallUserFunction()
	{
		var lo = (LoopIns)Drag(235, ev);
		Drag(115, null);
		// The function-call block is dropped onto the loop, so it becomes the loop body, indented
		// 25 to the right as the last assert checks.
		var fi = (FuncIns)Drag(450, lo);
		Answer(G.commonEXPBox, f => f.Controls.OfType<TextBox>().First().Text = "3");
		// Clicking the loop's expression area opens the expression box, which Answer fills with
		// the count 3.
		p.Click(lo.SX + 60, lo.SY + 8);
		Answer(G.commonEXPBox, f => {
			var l = f.Controls.OfType<ListBox>().First();
			l.SelectedItem = l.Items.Cast<string>().First(i => i.StartsWith("闪烁"));
		});
		p.Click(fi.SX + 10, fi.SY + 8);
		// A second call block dropped onto the first follows it inside the loop; its box selects
		// led1.点亮.
		var f2 = (FuncIns)Drag(450, fi);
		Answer(G.commonEXPBox, f => f.Controls.OfType<ListBox>().First().SelectedItem = "led1.点亮");
		p.Click(f2.SX + 10, f2.SY + 8);
		Assert.Contains("\tloop( 3s ) {\n\t\t闪烁_次((@NULL ));\n\t\tled1.点亮();\n\t}\n", Code());
		Assert.Equal(lo.SX + 25, fi.SX);
	}

	[Fact]
	public void ElseIsAddedBeforeTheEndAndRemovedKeepingItsBody()
	{
		var ifi = (IfElseIns)Drag(355, ev);
		// Clicking the if's end block adds an else block just before that end.
		p.Click(ifi.InsEnd.SX + 5, ifi.InsEnd.SY + 5);
		var el = ifi.ElseIns;
		Assert.Same(ifi.InsEnd, el.NextIns);
		var fi = Drag(450, el);
		Assert.Contains("\tif( @NULL  ) {\n\t}\n\telse {\n\t\treturn;\n\t}\n", Code());
		// Clicking the else block again removes it. The block that was in its body is relinked
		// directly after the if.
		p.Click(el.SX + 5, el.SY + 5);
		Assert.Null(ifi.ElseIns);
		Assert.DoesNotContain(el, p.myModuleList.ModuleList);
		Assert.Same(fi, ifi.NextIns);
		Assert.DoesNotContain("else", Code());
	}

	[Fact]
	public void DropOnRecyclerDeletesBlockWithItsBody()
	{
		var lo = (LoopIns)Drag(235, ev);
		Drag(415, lo);
		// Press on the loop, then nudge it down one pixel per move, so the drag starts before the
		// pointer jumps to the recycler.
		p.D(lo.SX + 20, lo.SY + 5);
		for (int i = 1; i <= 6; i++) p.M(lo.SX + 20, lo.SY + 5 + i);
		p.M(p.myRecycler.X + 10 - p.StartX, p.myRecycler.Y + 10 - p.StartY);
		p.U(p.myRecycler.X + 10 - p.StartX, p.myRecycler.Y + 10 - p.StartY);
		// Deleting the loop also deleted the wait block inside it; only ev and its end block
		// remain.
		Assert.DoesNotContain(p.myModuleList.ModuleList.OfType<MyIns>(), i => !(i is EventIns) && !(i.PreIns == ev && i is CondiEndIns));
		Assert.Same(ev.InsEnd, ev.NextIns);
	}

	[Fact]
	public void MusicFormWritesNameAndCommaEndedRows()
	{
		Answer(G.MusicBox, f => {
			var t = f.Controls[0].Controls.OfType<TextBox>().ToArray();
			t[1].Text = "60, 62 64";
			t[2].Text = "4,4,8";
		});
		// The filled-in rows come back with spaces and commas both read as separators and a comma
		// after every row: "60, 62 64" becomes "60,62,64,".
		Assert.Equal("音乐 小星星\n60,62,64,\n4,4,8,", G.MusicBox.Run("音乐 小星星\n1,\n1,"));
	}

	[Fact]
	public void LatticeValueKeepsDotsByColumnBytesPerBandOfEightRows()
	{
		var d = new bool[3, 10];
		// Dots at (0,0), (2,7) and (1,9) in a grid 3 wide and 10 high.
		d[0, 0] = d[2, 7] = d[1, 9] = true;
		string v = LatticeForm.Encode(d);
		// Rows 0–7 give one byte per column, with row r as bit value 2^r: column 0 → 1, column 2 →
		// 128. Rows 8–9 give the next line: column 1, row 9 → 2.
		Assert.Equal("V1_RightDown,0,0,3,0,10,0,0,0,0,\n1,0,128,\n0,2,0,", v);
		Assert.Equal(d, LatticeForm.Decode(3, 10, v));
		// The bitmap is one Zoom-sized cell per column wide.
		Assert.Equal(3 * LatticeForm.Zoom, G.LatticeBox.GetBitmap(3, 10, "").Width);
	}
}
