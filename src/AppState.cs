using System.Drawing;
using System.IO;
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
		//命令行给出的文件不存在时, 由启动处的 catch 报告
		if(Args.Length > 0 && !File.Exists(Args[0])) throw new FileNotFoundException("文件不存在: " + Args[0], Args[0]);
		SystemData.Load();
		GUIset.GUIbackColor = SystemData.isBlack ? GUIset.GetBlueColor(100) : Color.WhiteSmoke;
		
		StartForm s = new StartForm();
		//G.Init 发来: 1条提示 + 最多10个进度标记 + 1个换行
		s.SetFullMes("加载模块库  ■■■■■■■■■■", 12);
		s.Run();
		//先让窗口显示出来, 再载入模块库
		System.Windows.Forms.Application.DoEvents();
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
