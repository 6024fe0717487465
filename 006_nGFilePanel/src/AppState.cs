using System.Drawing;
using n_GUIset;
using n_MainSystemData;
using n_StartForm;

//程序的启动和关闭
public static class AppState
{
	public static bool isGForm;
	public static string StartFileName;
	
	//返回要打开的文件, 为null时打开起始文件
	public static string Init(string[] Args)
	{
		SystemData.Load();
		GUIset.GUIbackColor = SystemData.isBlack ? GUIset.GetBlueColor(100) : Color.WhiteSmoke;
		
		StartForm s = new StartForm();
		//G.Init 发来: 1条提示 + 最多10个进度标记 + 1个换行
		s.SetFullMes("加载模块库  ■■■■■■■■■■", 12);
		s.Run();
		G.InitMes = s.AddMessage;
		G.Init();
		G.InitMes = null;
		s.Close();
		
		return Args.Length == 0 ? null : Args[0];
	}
	
	public static void Close()
	{
		G.Close();
	}
}
