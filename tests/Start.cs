/*
 * Runs startup once: done makes repeat calls return at once, and a temp copy of Carto.ca with led1
 * renamed to lamp1 is passed to AppState.Init as the command line.
 */
using System.IO;
using n_OS;

// 程序的启动 (Launcher2.Main 的前半), 所有测试共用一次; 命令行给出的是起始文件的改写 (led1 改名为 lamp1)
static class Start
{
	public static string File;
	static bool done;
	public static void Init()
	{
		if(done) return;
		done = true;
		OS.DefaultUser = "Carto";
		OS.DefaultUserFile = "ca";
		string f = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ca");
		System.IO.File.WriteAllText(f, VIO.OpenTextFile(OS.SystemRoot + "Resource" + OS.PATH_S + "startfile" + OS.PATH_S + "Carto.ca").Replace("led1", "lamp1"));
		File = AppState.Init(new[] { f });
	}
}
