using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using n_ControlCenter;
using n_HardModule;
using n_ImagePanel;
using n_OS;
using n_SimulateObj;
using n_StartFile;
using Xunit;

// 下载, 仿真, 串口终端: 主窗体打开项目, 像头部按钮那样调用 ControlCenter
public class ControlTests
{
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
		File.WriteAllText(FileName, VIO.OpenTextFile(StartFile.SFile).Replace(from, to));
		var f = new v_GForm.GForm(FileName);
		f.Show();
		return f;
	}

	[Fact]
	public void Auto_SavesProjectAndHandsGeneratedProgramToProgrammer()
	{
		var f = Open();
		ControlCenter.Auto();
		f.Close();
		string[] w = Directory.GetFiles(Dir, "p.*.txt");
		Assert.Contains("led1.driver.D = board1.D2;", File.ReadAllText(w.Single()));
		Assert.Equal(File.ReadAllText(FileName), File.ReadAllText(w[0]));
	}

	[Fact]
	public void Auto_OnUnwiredModule_ShowsErrorAndWritesNothing()
	{
		var f = Open(LedD, "");
		string before = File.ReadAllText(FileName);
		ControlCenter.Auto();
		f.Close();
		Assert.Contains("[led1]", G.FlashBox.Controls[0].Text);
		Assert.Single(Directory.GetFiles(Dir));
		Assert.Equal(before, File.ReadAllText(FileName));
	}

	// 画布上按下和松开按键模块的仿真部件 (key.M: #101,0,-18,-34,36,36, 中心在模块中心上方16)
	static int Press(ImagePanel p, HardModule k, string on)
	{
		int x = (k.MidX + p.StartX) * ImagePanel.AScale / 1024, y = (k.MidY - (int)(16 * k.CScale) + p.StartY) * ImagePanel.AScale / 1024;
		typeof(ImagePanel).GetMethod("On" + on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(p, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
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
		ControlCenter.Simulate();
		Assert.False(G.SimulateMode || n_GUIcoder.GUIcoder.SimulateMode);
		Assert.Equal(0, Press(p, k, "MouseDown"));
		Press(p, k, "MouseUp");
		ControlCenter.Simulate();
		f.Close();
		Assert.False(G.SimulateMode);
	}

	// 仿真中画出条件变量 (bool) 和数值变量: 编译后的变量表为空, 两者都不读内存
	[Fact]
	public void Simulate_PaintsBoolAndInt32Variables()
	{
		const string Var = "//[变量结束],\n";
		var f = Open(Var, Var + "//[变量],\n//[名称] flag,\n//[常量] False,\n//[类型] bool,\n//[存储] ,\n//[参数],\n//,\n//[参数结束],\n//[坐标] X = 40,\n//[坐标] Y = 300,\n" + Var);
		ImagePanel p = G.CGPanel;
		Assert.Equal("bool", ((n_GVar.GVar)p.myModuleList.GetModuleFromName("flag")).VarType);
		ControlCenter.Simulate();
		using(var b = new Bitmap(p.Width, p.Height))
		using(var g = Graphics.FromImage(b))
			typeof(ImagePanel).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(p, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, p.Width, p.Height)) });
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
		SimulateObj.deleOpenUart();
		var u = U.U.UARTBox;
		var boxes = u.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).OfType<TextBox>().ToList();
		foreach(string t in new[] { new string('a', 400), "0123456789" + new string('b', 190) }) {
			boxes.First(b => !b.ReadOnly).Text = t;
			u.AcceptButton.PerformClick();
			string got = "";
			for(int b = SimulateObj.delePortRead(); b >= 0; b = SimulateObj.delePortRead()) got += (char)b;
			Assert.Equal(t, got);
		}
		SimulateObj.delePortValue('o');
		ControlCenter.StopSim();
		f.Close();
		Assert.EndsWith("o", boxes.First(b => b.ReadOnly).Text);
	}
}
