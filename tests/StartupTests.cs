using System.Linq;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using n_CCode;
using n_ControlCenter;
using n_GFilePanel;
using n_GUIset;
using n_HardModule;
using n_LaterFilesManager;
using n_MainSystemData;
using n_OS;

// one class: the tests share G's static state, so they must not run in parallel
public class StartupTests
{
	[Fact]
	public void StartOpensTheFileGivenOnTheCommandLine()
	{
		Start.Init();
		var f = new v_GForm.GForm(Start.File);
		f.Show();
		var names = G.CGPanel.myModuleList.ModuleList.Where(m => m != null).Select(m => m.Name).ToList();
		f.Close();
		Assert.Contains("board1", names);
		Assert.Contains("led1", names);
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

	[Fact]
	public void SystemData_SaveThenLoad_KeepsValues()
	{
		Directory.CreateDirectory(OS.SystemPrePath);
		SystemData.isBlack = true; SystemData.FormColor = Color.FromArgb(1, 2, 3); SystemData.ExtMes = "a b";
		SystemData.Save();
		SystemData.isBlack = false; SystemData.FormColor = Color.Red; SystemData.ExtMes = "";
		SystemData.Load();
		File.Delete(SystemData.FileName);
		Assert.True(SystemData.isBlack);
		Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), SystemData.FormColor.ToArgb());
		Assert.Equal("a b", SystemData.ExtMes);
		SystemData.isBlack = false; SystemData.ExtMes = "";
	}

	[Fact]
	public void LaterFiles_MovesReopenedFileToFront_AndKeepsTen()
	{
		Directory.CreateDirectory(OS.SystemPrePath);
		File.Delete(LaterFilesManager.ListFile);
		for(int i = 0; i < 12; i++) LaterFilesManager.AddFile("f" + i);
		LaterFilesManager.AddFile("f5");
		Assert.Equal(new[] { "f5", "f11", "f10", "f9", "f8", "f7", "f6", "f4", "f3", "f2" }, LaterFilesManager.GetFiles());
	}

	static GFilePanel Open()
	{
		Start.Init();
		string f = Path.GetTempFileName();
		File.WriteAllText(f, "//[图形界面],\n//[配置信息开始],\n//[工作台],\n//[版本号] 2.8.0608,\n//[工作台结束],\n//[配置信息结束],");
		return new GFilePanel(f, 800, 600);
	}

	[Fact]
	public void Auto_HandsGeneratedProgramToProgrammer()
	{
		GFilePanel p = Open();
		ControlCenter.Auto();
		string code = File.ReadAllText(Path.ChangeExtension(G.ccode.PathAndName, (n_AVRdude.AVRdude.BoardType ?? "board") + ".txt"));
		Assert.Contains("//[图形界面],", code);
		Assert.Equal(code, File.ReadAllText(G.ccode.PathAndName));
	}

	[Fact]
	public void Simulate_ThenStopSim()
	{
		GFilePanel p = Open();
		ControlCenter.Simulate();
		Assert.True(G.SimulateMode);
		Assert.NotNull(n_SimTarget.SimTarget.Code);
		ControlCenter.Simulate();
		Assert.False(G.SimulateMode || n_GUIcoder.GUIcoder.SimulateMode);
	}

	[Fact]
	public void KeyPart_PressedWhileMouseDown()
	{
		string f = Path.GetTempFileName();
		using(FileStream s = File.Create(f)) {
			BinaryFormatter b = new BinaryFormatter();
			b.Serialize(s, "//[配置信息开始],\n//[Simulate] #101,0,-10,-10,20,20,\n//[配置信息结束],");
			b.Serialize(s, new Bitmap(40, 40));
		}
		HardModule m = new HardModule(f);
		G.SimulateMode = true;
		bool on, quit;
		m.SimMouseDown(out on, out quit, 2, 2);
		Assert.True(on && quit && m.DataList[0] == 1);
		m.SimMouseUp();
		G.SimulateMode = false;
		Assert.Equal(0, m.DataList[0]);
	}
}
