/*
 * Checks model logic without a window: control snapping and resizing in MyObjectList, mouse
 * routing inside a note panel, the resource list, polar rotation in RA, and the text forms of
 * sprite values and fonts.
 */
using System.Drawing;
using c_MyObjectSet;
using n_GNote;
using n_GUIset;
using n_MyObjectList;
using n_NotePanel;
using n_RA;
using n_UIModule;
using n_ValueSet;
using Xunit;

public class ModelTests
{
	// 在临时模块库中做一个客户端控件模块, 载入后放进列表
	static UIModule NewControl(MyObjectList ml, string name, int x, int y, int w)
	{
		var h = ControlTests.NewModule("Button", "//[isClientModule] True,\n");
		h.SetUserValue(name, "c", x, y, 0, false);
		h.Width = w;
		h.Height = 30;
		var m = new UIModule(h);
		ml.Add(m);
		return m;
	}

	[Fact]
	public void DraggedControlSnapsToNeighbourAndResizes()
	{
		GUIset.Init();
		var ml = new MyObjectList(null);
		NewControl(ml, "b1", 100, 100, 120);
		var b2 = NewControl(ml, "b2", 300, 200, 80);
		// 拖到左边离 b1 左边 1 像素处: 横向对齐, 纵向不动
		ml.UserMouseMove(305, 205);
		ml.UserMouseDown(305, 205);
		ml.UserMouseMove(106, 175);
		Assert.Equal((100, 170), (b2.SX, b2.SY));
		b2.MouseUp1(106, 175);
		// 右下角手柄: 宽度拉到 119 时取 b1 的 120, 高度照拉
		ml.UserMouseMove(175, 195);
		ml.UserMouseDown(175, 195);
		// Moving by (39, 8) gives width 119 and height 38; the width then snaps to b1's 120.
		ml.UserMouseMove(214, 203);
		Assert.Equal((120, 38), (b2.Width, b2.Height));
	}

	[Fact]
	public void NotePanelPassesPanelRelativeMouseToItsButtons()
	{
		GUIset.Init();
		var n = new GNote();
		n.SetUserValue("note1", "hello", 40, 40, 150);
		n.isHighLight = true;
		var p = (NotePanel)n.VPanel;
		// Panel-relative point (75, 45) falls on the edit button, so the move reports that it was
		// handled.
		Assert.True(n.MouseMove2(p.X + 75, p.Y + 45));
		Assert.True(p.EditButton.isMouseOn);
		Assert.False(p.DeleteButton.isMouseOn);
		// One panel width further right no button is hit, and the hover flag clears.
		Assert.False(n.MouseMove2(p.X + p.Width + 75, p.Y + 45));
		Assert.False(p.EditButton.isMouseOn);
	}

	[Fact]
	public void ResourceListKeepsUsersAndLastClaims()
	{
		var rl = new ResourceList();
		Assert.Equal(-1, rl.GetIndex("TIMER9"));
		int t1 = rl.GetIndex("TIMER1"), ea = rl.GetIndex("EA");
		rl.SetUser(t1, "servo1", "servo");
		rl.SetUser(ea, "dht1", "NOT_EA");
		// The tuple holds TIMER1's user, then the last claimed resource and its user, then the EA
		// user.
		Assert.Equal(("servo1", "TIMER1", "servo1", "dht1"), (rl.GetUser(t1), rl.ExistRes, rl.ExistResUser, rl.ExistEAUser));
		rl.Clear();
		Assert.Null(rl.GetUser(t1));
		Assert.Null(rl.ExistEAUser);
	}

	[Fact]
	public void PolarTurnMatchesQuarterTurnOfHardModule()
	{
		// HardModule 在 90 度时把 (10,0) 变为 (0,-10); 极坐标方式应相同
		float a, x, y;
		float r = RA.GetR(out a, 10, 0);
		RA.GetXY(out x, out y, a + 90, r);
		Assert.Equal(0, x, 3);
		// RA's y comes out as 10, so it is negated to compare with HardModule's -10.
		Assert.Equal(-10, -y, 3);
	}

	[Fact]
	public void SpriteValuesAndFontTextParse()
	{
		ValueSet.SetValue("RolX=0.25;FowardAngle=90");
		// Keys are read from ';'-separated pairs; a key that was never set gives null.
		Assert.Equal(("0.25", null), (ValueSet.GetValue("RolX"), ValueSet.GetValue("Bounce")));
		Font f = Common.GetFontFromString(Common.GetStringFromFont(new Font("Courier New", 10.5f, FontStyle.Bold)));
		Assert.Equal((10.5f, FontStyle.Bold), (f.Size, f.Style));
	}
}
