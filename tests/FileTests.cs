/*
 * Edits copies of the start file through a GFilePanel, then checks what reaches disk and what
 * reloads. Mouse calls ImagePanel's protected On* handlers by reflection, so only the Save As test
 * shows a window. The static constructor runs Start.Init before any test. The value
 * DecodeVMTests.Dialogs returns is expected to be 0 when closing saved work and 1 for the prompt
 * on unsaved work.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using n_CCode;
using n_GFilePanel;
using n_GVar;
using n_ImagePanel;
using n_OS;
using n_StartFile;
using n_VarPanel;
using Xunit;

// 项目文件: 保存后再打开, 关闭前提示的取消, 对话框之后的单击, 另存为, CRLF 文件
public class FileTests
{
	static FileTests()
	{
		Start.Init();
	}
	// 起始文件的一份拷贝, 用文件面板打开
	static GFilePanel Open()
	{
		// Copy with overwrite fills the empty temp file, so each test edits its own copy and the
		// start file is left as it was.
		string f = Path.GetTempFileName();
		File.Copy(StartFile.SFile, f, true);
		return new GFilePanel(f, 1000, 700);
	}
	/// <summary>
	/// The name "MouseDown" becomes OnMouseDown; the event is a single click at screen point (x,
	/// y).
	/// </summary>
	static void Mouse(ImagePanel p, string on, MouseButtons b, int x, int y) =>
		typeof(ImagePanel).GetMethod("On" + on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] { new MouseEventArgs(b, 1, x, y, 0) });
	// 用鼠标把 led1 拖动 100 像素
	static void MoveLed(ImagePanel p)
	{
		var m = p.myModuleList.GetModuleFromName("led1");
		// World centre to screen pixel: add the view offset, then scale by AScale/1024; with
		// offset 0 and AScale 2048, a centre at 300 becomes 600.
		int x = (m.MidX + p.StartX) * ImagePanel.AScale / 1024, y = (m.MidY + p.StartY) * ImagePanel.AScale / 1024;
		// Hover first so the press lands on led1, then drag 100 screen pixels to the right and
		// release.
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
		// 100 screen pixels are 100*1024/AScale world units, integer-divided; with AScale 2048, SX
		// grows by 50.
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
		// closed starts true, so the check fails unless TryClose both ran and returned false.
		Assert.Equal(1, DecodeVMTests.Dialogs(() => closed = a.TryClose()));
		Assert.False(closed);
		Assert.True(a.ccode.isChanged);
		Assert.False(a.IsDisposed);
		Assert.Equal(disk, File.ReadAllText(a.ccode.PathAndName));
	}

	// 编辑按钮打开的对话框拿走了松开的消息; 鼠标移到 保存 上, 第一次单击就保存, 之后不算修改
	[Fact]
	public void ClickWhoseReleaseADialogTook_IsFinishedBeforeTheNextHeaderClick()
	{
		string f = Path.GetTempFileName();
		// Sets the 常量 flag to True so count opens as a constant, as the const declaration checked
		// below shows.
		File.WriteAllText(f, VIO.OpenTextFile(StartFile.SFile).Replace("//[常量] False,", "//[常量] True,"));
		ImagePanel p = new GFilePanel(f, 1000, 700).GPanel;
		var v = (GVar)p.myModuleList.GetModuleFromName("count");
		Func<int, int, int> S = (w, s) => (w + s) * ImagePanel.AScale / 1024;
		foreach(string on in new[] { "MouseMove", "MouseDown", "MouseUp" }) Mouse(p, on, MouseButtons.Left, S(v.MidX, p.StartX), S(v.MidY, p.StartY));
		var b = ((VarPanel)v.VPanel).EditButton;
		// Queued before the press, because the press opens the dialog that the timer then fills
		// with 5 and accepts.
		VarNoteTests.Answer(G.TextBox, d => {
			d.Controls.OfType<TextBox>().First().Text = "5";
			d.DialogResult = DialogResult.OK;
		});
		// Only a press here: the dialog takes the release, so no MouseUp follows.
		Mouse(p, "MouseDown", MouseButtons.Left, S(v.VPanel.X + b.X + 5, p.StartX), S(v.VPanel.Y + b.Y + 5, p.StartY));
		// Header button index 2 sits at x = 40 + 2*72 = 184, which is where the save click goes.
		Mouse(p, "MouseMove", MouseButtons.None, 40 + 2 * 72, 15);
		Mouse(p, "MouseDown", MouseButtons.Left, 40 + 2 * 72, 15);
		Mouse(p, "MouseUp", MouseButtons.Left, 40 + 2 * 72, 15);
		Assert.Contains("const int32 count = 5;", File.ReadAllText(f));
		Assert.False(G.ccode.isChanged);
	}

	// 另存为: 对话框填入新文件名并确定, 之后的提示框关闭; 被替换的画布随之关闭
	[Fact]
	public void SaveAs_OpensTheNewFileAndClosesTheReplacedPanel()
	{
		string f = Path.GetTempFileName(), to = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ca");
		File.Copy(StartFile.SFile, f, true);
		var form = new v_GForm.GForm(f);
		form.Show();
		ImagePanel old = G.CGPanel;
		MoveLed(old);
		// Save As below is modal; this timer answers it by typing the new name into the dialog
		// that has an editable combo box and closing any other modal form.
		var t = new Timer { Interval = 100 };
		t.Tick += (s, e) => { foreach(Form d in Application.OpenForms.Cast<Form>().Where(d => d.Modal).ToList()) {
			var name = d.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
			if(name == null) d.Close(); else { name.Text = to; ((Button)d.AcceptButton).PerformClick(); } } };
		t.Start();
		old.GHead.DeleSaveAsFile();
		t.Dispose();
		Assert.True(old.IsDisposed);
		Assert.NotSame(old, G.CGPanel);
		Assert.Equal(to, G.ccode.PathAndName);
		Assert.Equal(G.CGPanel.VarToText(), G.ccode.GUItext);
		Assert.Equal(0, DecodeVMTests.Dialogs(form.Close));
	}

	[Fact]
	public void CCode_LoadsCrlf_AndSaveRaisesSavedBeforeWriting()
	{
		string f = Path.GetTempFileName();
		// CRLF input; the two asserts show LF line ends and a split at the //[图形界面] line.
		File.WriteAllText(f, "int a;\r\n//[图形界面],\r\nOLD");
		CCode c = new CCode(f);
		Assert.Equal("int a;\n", c.UserText);
		Assert.Equal("//[图形界面],\nOLD", c.GUItext);
		c.isChanged = true;
		// Saved swaps OLD for NEW, so finding NEW on disk shows Saved ran before the write.
		c.Saved += (s, e) => c.SetCode(c.UserText + "//[图形界面],\nNEW");
		Assert.True(c.Save());
		Assert.False(c.isChanged);
		Assert.Equal("int a;\n//[图形界面],\nNEW", File.ReadAllText(f));
	}
}
