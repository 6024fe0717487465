using n_OS;

// 程序的启动 (Launcher2.Main 的前半), 所有测试共用一次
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
		File = AppState.Init(new[] { OS.SystemRoot + "Resource" + OS.PATH_S + "startfile" + OS.PATH_S + "Carto.ca" });
	}
}
