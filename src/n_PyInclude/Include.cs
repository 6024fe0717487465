/*
 * Reads the single source file as text through VIO.OpenTextFile. A missing path is reported to ET
 * and yields null.
 */
using System;
using System.IO;
using n_OS;
using n_PyET;

namespace n_PyInclude
{
	//源文件读入; 本语言没有 import, 只有一个文件, 不占用文件资源
	public static class Include
	{
		public static void Init()
		{
		}
		public static void Close()
		{
		}
		public static string IncludeAllFile(string Path)
		{
			if (!File.Exists(Path))
			{
				ET.ShowError("文件不存在: " + Path);
				return null;
			}
			return VIO.OpenTextFile(Path);
		}
	}
}
