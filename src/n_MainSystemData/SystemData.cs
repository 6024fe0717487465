/*
 * Holds global settings as public static fields and stores them by reflection in a name=value text
 * file. Save writes every public field, and Load sets each field whose name matches the text
 * before the first '='. Colors are stored as ARGB integers, and other values go through
 * Convert.ChangeType.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using n_OS;

namespace n_MainSystemData
{
	//系统设置, 每行一项: 名称=值 (颜色存为ARGB整数)
	public static class SystemData
	{
		public static Color HeadMessageBackColor = Color.FromArgb(255, 255, 225);
		public static Color FormColor = Color.FromArgb(230, 232, 235);
		public static bool isBlack;
		public static bool ModuleLibClick;
		public static bool ShowOldModule;
		public static bool SwitchOldFile = true;
		public static bool isTouchMode;
		public static bool ShowNewVersion;
		public static int StartMode;
		public static int ColorType;
		public static string ModuleLanguage = "c";
		//不为空时为比赛版本
		public static string ExtMes = "";
		
		public static string FileName { get { return OS.SystemPrePath + "setting.txt"; } }
		
		public static void Load()
		{
			if(!File.Exists(FileName)) return;
			foreach(string line in VIO.OpenTextFile(FileName).Split('\n')) {
				// Lines without '=' (including the empty last line) and lines with unknown names
				// are skipped.
				int i = line.IndexOf('=');
				FieldInfo f = i < 0 ? null : typeof(SystemData).GetField(line.Remove(i));
				if(f == null) continue;
				string v = line.Substring(i + 1);
				// A value that does not parse, for example "abc" for an int field, throws and ends
				// the load there.
				f.SetValue(null, f.FieldType == typeof(Color) ? Color.FromArgb(int.Parse(v)) : Convert.ChangeType(v, f.FieldType));
			}
		}
		
		public static void Save()
		{
			string s = "";
			// GetFields returns only fields, so the FileName property is not written.
			foreach(FieldInfo f in typeof(SystemData).GetFields()) {
				object v = f.GetValue(null);
				s += f.Name + "=" + (v is Color ? ((Color)v).ToArgb() : v) + "\n";
			}
			VIO.SaveTextFile(FileName, s);
		}
	}
}
