/*
 * Checks startup: the command-line file opened in a GForm, SystemData surviving a save and load,
 * and the recent-files list.
 */
using System.Linq;
using System.Drawing;
using System.IO;
using Xunit;
using n_GUIset;
using n_LaterFilesManager;
using n_MainSystemData;
using n_OS;

// 启动: 命令行给出的文件, 系统设置, 最近文件
public class StartupTests
{
	[Fact]
	public void StartOpensTheFileGivenOnTheCommandLine()
	{
		Start.Init();
		var f = new v_GForm.GForm(Start.File);
		f.Show();
		// Null slots are skipped; lamp1 present and led1 absent show that the renamed copy was
		// opened.
		var names = G.CGPanel.myModuleList.ModuleList.Where(m => m != null).Select(m => m.Name).ToList();
		f.Close();
		Assert.Contains("board1", names);
		Assert.Contains("lamp1", names);
		Assert.DoesNotContain("led1", names);
	}

	[Fact]
	public void SystemData_SaveThenLoad_KeepsValues()
	{
		Directory.CreateDirectory(OS.SystemPrePath);
		SystemData.isBlack = true; SystemData.FormColor = Color.FromArgb(1, 2, 3); SystemData.ExtMes = "a b";
		SystemData.Save();
		// Set different values so that Load must bring back the saved ones.
		SystemData.isBlack = false; SystemData.FormColor = Color.Red; SystemData.ExtMes = "";
		SystemData.Load();
		File.Delete(SystemData.FileName);
		Assert.True(SystemData.isBlack);
		Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), SystemData.FormColor.ToArgb());
		Assert.Equal("a b", SystemData.ExtMes);
		// Reset the shared settings for later tests.
		SystemData.isBlack = false; SystemData.ExtMes = "";
	}

	[Fact]
	public void LaterFiles_MovesReopenedFileToFront_AndKeepsTen()
	{
		Directory.CreateDirectory(OS.SystemPrePath);
		// Start with no saved list.
		File.Delete(LaterFilesManager.ListFile);
		// Twelve adds keep f11..f2; re-adding f5 moves it to the front and the list stays at ten.
		for(int i = 0; i < 12; i++) LaterFilesManager.AddFile("f" + i);
		LaterFilesManager.AddFile("f5");
		Assert.Equal(new[] { "f5", "f11", "f10", "f9", "f8", "f7", "f6", "f4", "f3", "f2" }, LaterFilesManager.GetFiles());
	}
}
