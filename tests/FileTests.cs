using System.IO;
using System.Reflection;
using System.Windows.Forms;
using n_CCode;
using n_GFilePanel;
using n_ImagePanel;
using n_StartFile;
using Xunit;

// 项目文件: 保存后再打开, 关闭前提示的取消, CRLF 文件
public class FileTests
{
	static FileTests()
	{
		Start.Init();
	}
	// 起始文件的一份拷贝, 用文件面板打开
	static GFilePanel Open()
	{
		string f = Path.GetTempFileName();
		File.Copy(StartFile.SFile, f, true);
		return new GFilePanel(f, 1000, 700);
	}
	static void Mouse(ImagePanel p, string on, MouseButtons b, int x, int y) =>
		typeof(ImagePanel).GetMethod("On" + on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] { new MouseEventArgs(b, 1, x, y, 0) });
	// 用鼠标把 led1 拖动 100 像素
	static void MoveLed(ImagePanel p)
	{
		var m = p.myModuleList.GetModuleFromName("led1");
		int x = (m.MidX + p.StartX) * ImagePanel.AScale / 1024, y = (m.MidY + p.StartY) * ImagePanel.AScale / 1024;
		Mouse(p, "MouseMove", MouseButtons.None, x, y);
		Mouse(p, "MouseDown", MouseButtons.Left, x, y);
		Mouse(p, "MouseMove", MouseButtons.Left, x + 100, y);
		Mouse(p, "MouseUp", MouseButtons.Left, x + 100, y);
	}

	[Fact]
	public void EditedProjectSavedAndOpenedAgainHasTheSameModel()
	{
		GFilePanel a = Open();
		int x0 = a.GPanel.myModuleList.GetModuleFromName("led1").SX;
		MoveLed(a.GPanel);
		Assert.True(a.ccode.isChanged);
		Assert.True(a.ccode.Save());
		string saved = a.GPanel.VarToText();
		Assert.Equal(0, DecodeVMTests.Dialogs(() => Assert.True(a.TryClose())));
		GFilePanel b = new GFilePanel(G.ccode.PathAndName, 1000, 700);
		Assert.Equal(saved, b.GPanel.VarToText());
		Assert.Equal(x0 + 100 * 1024 / ImagePanel.AScale, b.GPanel.myModuleList.GetModuleFromName("led1").SX);
		Assert.False(b.ccode.isChanged);
	}

	[Fact]
	public void CloseWithUnsavedEdit_AsksAndCancelKeepsItOpen()
	{
		GFilePanel a = Open();
		string disk = File.ReadAllText(a.ccode.PathAndName);
		MoveLed(a.GPanel);
		bool closed = true;
		Assert.Equal(1, DecodeVMTests.Dialogs(() => closed = a.TryClose()));
		Assert.False(closed);
		Assert.True(a.ccode.isChanged);
		Assert.False(a.IsDisposed);
		Assert.Equal(disk, File.ReadAllText(a.ccode.PathAndName));
	}

	[Fact]
	public void CCode_LoadsCrlf_AndSaveRaisesSavedBeforeWriting()
	{
		string f = Path.GetTempFileName();
		File.WriteAllText(f, "int a;\r\n//[图形界面],\r\nOLD");
		CCode c = new CCode(f);
		Assert.Equal("int a;\n", c.UserText);
		Assert.Equal("//[图形界面],\nOLD", c.GUItext);
		c.isChanged = true;
		c.Saved += (s, e) => c.SetCode(c.UserText + "//[图形界面],\nNEW");
		Assert.True(c.Save());
		Assert.False(c.isChanged);
		Assert.Equal("int a;\n//[图形界面],\nNEW", File.ReadAllText(f));
	}
}
