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
		
		//生成代码后检查错误, 有错误时返回false
		static bool NoError()
		{
			if(n_Debug.Warning.WarningMessage != null) {
				G.FlashBox.Run(n_Debug.Warning.WarningMessage);
				n_Debug.Warning.WarningMessage = null;
			}
			if(!GUIcoder.ExistError && n_Debug.Warning.ErrorMessage == null) return true;
			G.FlashBox.Run(GUIcoder.ErrorMessage ?? n_Debug.Warning.ErrorMessage ?? "程序中有错误");
			return false;
		}
		
		public static void Auto()
		{
			if(G.SimulateMode) StopSim();
			GUIcoder.isAuto = true;
			string code = G.CGPanel.VarToText();
			//保存时生成的代码和下载的相同
			bool ok = NoError() && G.ccode.Save();
			GUIcoder.isAuto = false;
			if(!ok) return;
			if(deleUseSerialPort != null) deleUseSerialPort();
			G.FlashBox.Run("程序已交给下载器: " + AVRdude.Download(code, G.ccode.PathAndName));
		}
		
		//再次点击时停止仿真
		public static void Simulate()
		{
			if(G.SimulateMode) {
				StopSim();
				return;
			}
			GUIcoder.SimulateMode = true;
			string code = G.CGPanel.VarToText();
			if(!NoError()) {
				GUIcoder.SimulateMode = false;
				return;
			}
			G.CGPanel.myModuleList.ResetSim();
			G.SimulateMode = true;
			SimTarget.Run(code);
			G.CGPanel.Invalidate();
		}
		
		public static void StopSim()
		{
			SimTarget.Stop();
			G.CGPanel.myModuleList.StopSim();
			G.SimulateMode = false;
			GUIcoder.SimulateMode = false;
			G.CGPanel.Invalidate();
		}
	}
}
