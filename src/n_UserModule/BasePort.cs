/*
 * A plain data holder whose constructor copies its nine arguments, in order, into the matching
 * public fields, and X and Y are floats.
 */
namespace n_UserModule
{
	// 从模块文件读出的端口数据, HardModule 据此创建 Port
	public class BasePort
	{
		public string Name;
		public string FuncType;
		public string FuncName;
		public string Style;
		public string SubPortConfig;
		public E_DirType DirType;
		public float X;
		public float Y;
		public string ExtValue;

		public BasePort(string vName,string vFuncType,string vFuncName,string vStyle,string vSubPortConfig,E_DirType vDirType,float vX,float vY,string vExtValue)
		{
			Name=vName;
			FuncType=vFuncType;
			FuncName=vFuncName;
			Style=vStyle;
			SubPortConfig=vSubPortConfig;
			DirType=vDirType;
			X=vX;
			Y=vY;
			ExtValue=vExtValue;
		}
	}
}
