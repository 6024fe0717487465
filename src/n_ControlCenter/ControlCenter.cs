using n_GUIcoder;
using n_AVRdude;
using n_SimTarget;

namespace n_ControlCenter
{
	//编译下载和仿真
	public static class ControlCenter
	{
		public delegate void D_UseSerialPort();
		//下载前释放串口
		public static D_UseSerialPort deleUseSerialPort;
		
		//生成代码 (GUIcoder 不清除上次的警告)
		static string Generate()
		{
			n_Debug.Warning.WarningMessage = null;
			return G.CGPanel.VarToText();
		}
		
		//生成代码后检查错误, 有错误时返回false; 警告要用户确认后再继续
		static bool NoError()
		{
			if(n_Debug.Warning.WarningMessage != null) System.Windows.Forms.MessageBox.Show(n_Debug.Warning.WarningMessage, "注意");
			if(!GUIcoder.ExistError && n_Debug.Warning.ErrorMessage == null) return true;
			G.FlashBox.Run(GUIcoder.ErrorMessage ?? n_Debug.Warning.ErrorMessage ?? "程序中有错误");
			return false;
		}
		
		public static void Auto()
		{
			if(G.SimulateMode) StopSim();
			GUIcoder.isAuto = true;
			Generate();
			//保存时生成的代码和下载的相同, 下载的是整个文件 (用户代码和生成的代码)
			bool ok = NoError() && G.ccode.Save();
			GUIcoder.isAuto = false;
			if(!ok) return;
			if(deleUseSerialPort != null) deleUseSerialPort();
			G.FlashBox.Run("程序已交给下载器: " + AVRdude.Download(G.ccode.GetCode(), G.ccode.PathAndName));
		}
		
		//头部只有这一个仿真按钮, 仿真时再次点击停止仿真
		public static void Simulate()
		{
			if(G.SimulateMode) {
				StopSim();
				return;
			}
			GUIcoder.SimulateMode = true;
			string code = Generate();
			GUIcoder.SimulateMode = false;
			if(!NoError()) return;
			G.CGPanel.myModuleList.ResetSim();
			G.SimulateMode = true;
			SimTarget.Run(G.ccode.UserText + code);
			G.CGPanel.Invalidate();
		}
		
		public static void StopSim()
		{
			SimTarget.Stop();
			G.CGPanel.myModuleList.StopSim();
			G.SimulateMode = false;
			G.CGPanel.Invalidate();
		}
	}
}
