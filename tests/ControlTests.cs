/*
 * Writes the start file, with one line swapped, as p.ca in a fresh temp folder and opens it in the
 * main form. Tests then call ControlCenter as the header buttons do: download, simulate (each call
 * toggles) and the serial terminal. Others read the generated code from VarToText or GUIcoder. Dir
 * and FileName are static and reset by every Open, and each test closes its form before or after
 * its asserts.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using n_ControlCenter;
using n_GUIcoder;
using n_HardModule;
using n_ImagePanel;
using n_OS;
using n_SimulateObj;
using n_StartFile;
using Xunit;

// 下载, 仿真, 串口终端: 主窗体打开项目, 像头部按钮那样调用 ControlCenter
public class ControlTests
{
	/// <summary>
	/// led1 D wired to board1 D2. It is the anchor that Open replaces, so replacing it with ""
	/// leaves led1 unwired.
	/// </summary>
	const string LedD = "//[链接] led1 D ->#5 board1 D2,\n";
	const string Key = "//[组件],\n//[组件路径] LIB base\\key\\key.B,\n//[名称] key1,\n//[语言] c,\n//[坐标] X = 180,\n//[坐标] Y = 300,\n//[角度] 0,\n//[翻转] False,\n//[组件结束],\n//[链接] key1 K ->#5 board1 D3,\n";
	static string Dir, FileName;

	// 起始文件改写后存为临时目录中的项目, 由主窗体打开
	static v_GForm.GForm Open(string from = LedD, string to = LedD)
	{
		Start.Init();
		Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Dir);
		FileName = Path.Combine(Dir, "p.ca");
		// With the defaults, LedD is replaced by itself and the start file is unchanged.
		File.WriteAllText(FileName, VIO.OpenTextFile(StartFile.SFile).Replace(from, to));
		var f = new v_GForm.GForm(FileName);
		f.Show();
		return f;
	}

	// 事件块 e1 (事件名 ev) 接到结束块 e2, mid 为夹在中间的指令块 w1
	static string Event(string ev, string mid = "")
	{
		string s = "//[EventIns],\n//[名称] e1,\n//[参数] " + ev + ",\n//[坐标] X = 500,\n//[坐标] Y = 300,\n//[角度] 0,\n//[展开] True,\n//[/EventIns],\n" + mid
			+ "//[CondiEndIns],\n//[名称] e2,\n//[坐标] X = 500,\n//[坐标] Y = 340,\n//[角度] 0,\n//[/CondiEndIns],\n";
		// e2 follows the middle block if there is one, otherwise the event block.
		string p = mid == "" ? "e1" : "w1";
		if(mid != "") s += "//[指令链接] e1 NextIns -> w1,\n//[指令链接] w1 PreIns -> e1,\n";
		return s + "//[指令链接] " + p + " NextIns -> e2,\n//[指令链接] e2 PreIns -> " + p + ",\n//[Event结构链接] e1 CondiEnd -> e2,\n";
	}

	static void Paint(ImagePanel p)
	{
		using(var b = new Bitmap(p.Width, p.Height))
		using(var g = Graphics.FromImage(b))
			typeof(ImagePanel).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(p, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, p.Width, p.Height)) });
	}

	// 模块文件已不存在的组件连同其事件设置一起略去并提示; 它的事件块留下, 画布照常绘制
	[Fact]
	public void Open_ComponentWithMissingModuleFile_IsDroppedAndCanvasPaints()
	{
		string gone = "//[组件],\n//[组件路径] LIB base\\gone\\gone.B,\n//[名称] gone1,\n//[语言] c,\n//[坐标] X = 180,\n//[坐标] Y = 300,\n//[事件] pressed -> gone1_按下时,\n//[组件结束],\n";
		var f = Open(LedD, gone + Event("gone1_按下时") + LedD);
		ImagePanel p = G.CGPanel;
		Assert.Null(p.myModuleList.GetModuleFromName("gone1"));
		Assert.NotNull(p.myModuleList.GetModuleFromName("led1"));
		Paint(p);
		Assert.NotNull(p.myModuleList.GetModuleFromName("e1"));
		f.Close();
		Assert.Contains("不存在的文件", n_Debug.Warning.ErrorLoadMessage);
		// ErrorLoadMessage is static, so it is cleared to keep the warning from reaching later
		// tests.
		n_Debug.Warning.ErrorLoadMessage = null;
	}

	// 接在另一个非主控模块上的模块, 其代码归入那个模块所在的主控板 (board2, 第二段程序)
	[Fact]
	public void Code_ModuleChainedThroughLaterModule_GoesToThatModulesBoard()
	{
		string board2 = "//[组件],\n//[组件路径] LIB base\\board\\board.B,\n//[名称] board2,\n//[语言] c,\n//[坐标] X = 700,\n//[坐标] Y = 260,\n//[组件结束],\n";
		// key1 is wired to board2, and led1 is wired to key1.
		var f = Open(LedD, board2 + Key.Replace("board1 D3", "board2 D3") + "//[链接] led1 D ->#5 key1 K,\n");
		string code = G.CGPanel.VarToText();
		f.Close();
		// led1's assignment appears after the last $run$ define, so it is in board2's program.
		Assert.True(code.IndexOf("led1.driver.D = key1.K;") > code.LastIndexOf("#define $run$"));
	}

	// 转为 Python 时, 等待块写成 while not (...)
	[Fact]
	public void Python_WaitBlockUsesNot()
	{
		var f = Open(LedD, LedD + Event("led1_测试", "//[WaitIns],\n//[名称] w1,\n//[参数] ?bool,\n//[坐标] X = 500,\n//[坐标] Y = 320,\n//[角度] 0,\n//[/WaitIns],\n"));
		GUIcoder.CodePython = true;
		string code = GUIcoder.GetUserCode(true, 0, G.CGPanel.myModuleList);
		// CodePython is static; it is reset right away so other tests generate C.
		GUIcoder.CodePython = false;
		f.Close();
		Assert.Contains("\twhile not (", code);
	}

	// 临时模块库中的一个模块文件 (type.M, type.B), flags 为附加的配置行
	internal static HardModule NewModule(string type, string flags)
	{
		string d = OS.ModuleLibPath + "uitest" + OS.PATH_S;
		Directory.CreateDirectory(d);
		using(FileStream fs = File.Create(d + type + ".M"))
		{
			// The .M file holds two serialized objects in order: the config text, then an 8×8
			// bitmap.
			new BinaryFormatter().Serialize(fs, "//[配置信息开始],\n//[Version] 1,\n//[基本名称] " + type + ",\n//[Size] 80 60,\n" + flags + "//[DriverFilePath] uitest" + OS.PATH_S + type + ".B,\n//[配置信息结束],\n");
			new BinaryFormatter().Serialize(fs, new Bitmap(8, 8));
		}
		File.WriteAllText(d + type + ".B", "//[配置信息开始],\n//[语言列表] c,\n//[组件名称] " + type + " " + type + ",\n//[配置信息结束],\n");
		return GUIcoder.GetModuleFromMacroFile(d + type + ".M");
	}

	// 控制面板上的摄像头 (模块放缩 0.5: 高 30): Y 轴向下时中心在顶边下方半个高度处
	[Fact]
	public void Code_CameraCentreIsHalfItsHeightBelowItsTop()
	{
		var f = Open();
		var ml = G.CGPanel.myModuleList;
		var ch = NewModule("Chan", "//[isClientChannel] True,\n");
		ch.SetUserValue("ch1", "c", 40, 400, 0, false);
		ml.Add(ch);
		foreach(var (type, name, y) in new[] { ("ControlPad", "pad1", 100), ("Camera", "cam1", 200) }) {
			var h = NewModule(type, "//[isClientModule] True,\n" + (type == "ControlPad" ? "//[isClientControlPad] True,\n" : ""));
			h.SetUserValue(name, "c", 100, y, 0, false);
			ml.Add(new n_UIModule.UIModule(h));
		}
		string code = G.CGPanel.VarToText();
		f.Close();
		// 115 places the camera's centre half of its scaled height of 30 below its top.
		Assert.Contains("\tcam1.Y = 115;\n", code);
	}

	[Fact]
	public void Auto_SavesProjectAndHandsGeneratedProgramToProgrammer()
	{
		var f = Open();
		ControlCenter.Auto();
		f.Close();
		string[] w = Directory.GetFiles(Dir, "p.*.txt");
		// Download writes the program beside the project as p.<board>.txt; exactly one such file
		// exists.
		Assert.Contains("led1.driver.D = board1.D2;", File.ReadAllText(w.Single()));
		// The saved project text equals the text sent to the programmer.
		Assert.Equal(File.ReadAllText(FileName), File.ReadAllText(w[0]));
	}

	[Fact]
	public void Auto_OnUnwiredModule_ShowsErrorAndWritesNothing()
	{
		var f = Open(LedD, "");
		string before = File.ReadAllText(FileName);
		ControlCenter.Auto();
		f.Close();
		// An unwired led1 is named in the flash message. The folder still holds only p.ca, and the
		// project was not saved.
		Assert.Contains("[led1]", G.FlashBox.Controls[0].Text);
		Assert.Single(Directory.GetFiles(Dir));
		Assert.Equal(before, File.ReadAllText(FileName));
	}

	// 画布上按下和松开按键模块的仿真部件 (key.M: #101,0,-18,-34,36,36, 中心在模块中心上方16)
	static int Press(ImagePanel p, HardModule k, string on)
	{
		// The key part's centre is 16 above the module centre scaled by CScale, then mapped to
		// screen coordinates.
		int x = (k.MidX + p.StartX) * ImagePanel.AScale / 1024, y = (k.MidY - (int)(16 * k.CScale) + p.StartY) * ImagePanel.AScale / 1024;
		typeof(ImagePanel).GetMethod("On" + on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(p, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		// DataList[0] is the key state: 1 while pressed, 0 when released.
		return k.DataList[0];
	}

	[Fact]
	public void Simulate_KeyPartAnswersMouse_SecondClickAndCloseStop()
	{
		var f = Open(LedD, LedD + Key);
		ImagePanel p = G.CGPanel;
		var k = (HardModule)p.myModuleList.GetModuleFromName("key1");
		ControlCenter.Simulate();
		Assert.True(G.SimulateMode);
		Assert.Contains("#define $run$ sim", n_SimTarget.SimTarget.Code);
		Press(p, k, "MouseMove");
		Assert.Equal(1, Press(p, k, "MouseDown"));
		Assert.Equal(0, Press(p, k, "MouseUp"));
		// A second Simulate call stops simulation, after which the key part ignores presses.
		ControlCenter.Simulate();
		Assert.False(G.SimulateMode || n_GUIcoder.GUIcoder.SimulateMode);
		Assert.Equal(0, Press(p, k, "MouseDown"));
		Press(p, k, "MouseUp");
		// A third call starts it again, so closing the form is what stops it here.
		ControlCenter.Simulate();
		f.Close();
		Assert.False(G.SimulateMode);
	}

	// 仿真中画出条件变量 (bool) 和数值变量: 编译后的变量表为空, 两者都不读内存
	[Fact]
	public void Simulate_PaintsBoolAndInt32Variables()
	{
		const string Var = "//[变量结束],\n";
		// Adds a bool variable named flag before the variable end marker.
		var f = Open(Var, Var + "//[变量],\n//[名称] flag,\n//[常量] False,\n//[类型] bool,\n//[存储] ,\n//[参数],\n//,\n//[参数结束],\n//[坐标] X = 40,\n//[坐标] Y = 300,\n" + Var);
		ImagePanel p = G.CGPanel;
		Assert.Equal("bool", ((n_GVar.GVar)p.myModuleList.GetModuleFromName("flag")).VarType);
		ControlCenter.Simulate();
		// VarList answers −1 for every name, so painting in simulation reads no memory for either
		// variable.
		Paint(p);
		Assert.True(G.SimulateMode);
		ControlCenter.Simulate();
		f.Close();
	}

	// 终端发送的字节进入主窗体的环形缓冲区 (500字节, 下标回绕), 部件写出的字节显示在终端
	[Fact]
	public void Terminal_WhileSimulating_SendsThroughRingBuffer_AndShowsPortValue()
	{
		var f = Open();
		ControlCenter.Simulate();
		// Opens the terminal window used in simulation.
		SimulateObj.deleOpenUart();
		var u = U.U.UARTBox;
		// Collects every TextBox, including those one level inside containers. The writable one is
		// the send box and the read-only one is the display.
		var boxes = u.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).OfType<TextBox>().ToList();
		// 400 bytes followed by 200 more pass the 500-byte buffer size, so the second send wraps
		// the index.
		foreach(string t in new[] { new string('a', 400), "0123456789" + new string('b', 190) }) {
			boxes.First(b => !b.ReadOnly).Text = t;
			u.AcceptButton.PerformClick();
			string got = "";
			// Reads byte by byte until the read delegate returns a negative value.
			for(int b = SimulateObj.delePortRead(); b >= 0; b = SimulateObj.delePortRead()) got += (char)b;
			Assert.Equal(t, got);
		}
		// A byte written by the part shows up at the end of the terminal display.
		SimulateObj.delePortValue('o');
		ControlCenter.StopSim();
		f.Close();
		Assert.EndsWith("o", boxes.First(b => b.ReadOnly).Text);
	}
}
