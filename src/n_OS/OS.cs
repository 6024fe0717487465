/*
 * Derives install folder paths from the application base directory, each ending in a single
 * separator. It supplies a default user name and file extension when none is set.
 */
using System;
using System.IO;

namespace n_OS
{
	//安装目录和名称
	public static class OS
	{
		public static string PATH_S = Path.DirectorySeparatorChar.ToString();
		//程序所在的文件夹
		public static string SystemRoot = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + PATH_S;
		public static string SystemPrePath = SystemRoot;
		public static string ModuleLibPath = SystemRoot + "lib" + PATH_S;
		
		public static string DefaultUser;
		public static string DefaultUserFile;
		//用户名称和文件后缀(不带点)
		public static string USER { get { return DefaultUser ?? "Carto"; } }
		public static string LinkboyFile { get { return DefaultUserFile ?? "ca"; } }
	}
}
