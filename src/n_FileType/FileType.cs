using Microsoft.Win32;

namespace n_FileType
{
	//文件后缀关联 (HKEY_CLASSES_ROOT; Mono 把注册表存在文件里)
	public static class FileType
	{
		static string Command(string exe)
		{
			return "\"" + exe + "\" \"%1\"";
		}
		
		static string Read(string key)
		{
			using(RegistryKey k = Registry.ClassesRoot.OpenSubKey(key)) {
				return k == null ? null : k.GetValue("") as string;
			}
		}
		
		//后缀是否已经关联到此程序
		public static bool isSaveRegFileType(string exe, string ext)
		{
			string id = Read(ext);
			return id != null && Read(id + "\\shell\\open\\command") == Command(exe);
		}
		
		public static bool SaveRegFileType(string exe, string ext)
		{
			try {
				string id = ext.TrimStart('.') + "file";
				using(RegistryKey k = Registry.ClassesRoot.CreateSubKey(ext)) k.SetValue("", id);
				using(RegistryKey k = Registry.ClassesRoot.CreateSubKey(id + "\\shell\\open\\command")) k.SetValue("", Command(exe));
				return true;
			}
			catch {
				return false;
			}
		}
	}
}
