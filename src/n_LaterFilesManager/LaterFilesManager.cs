/*
 * Keeps recently opened file paths, newest first, one per line in a text file. AddFile reads the
 * list through GetFiles, moves or inserts the path at the front and rewrites the file.
 */
using System.Collections.Generic;
using System.IO;
using n_OS;

namespace n_LaterFilesManager
{
	//最近打开的文件, 每行一个, 最新的在最前
	public static class LaterFilesManager
	{
		const int MaxNumber = 10;
		
		public static string ListFile { get { return OS.SystemPrePath + "laterfiles.txt"; } }
		
		public static List<string> GetFiles()
		{
			List<string> l = new List<string>();
			if(File.Exists(ListFile)) {
				foreach(string s in VIO.OpenTextFile(ListFile).Split('\n')) {
					if(s != "") l.Add(s);
				}
			}
			return l;
		}
		
		public static void AddFile(string FileName)
		{
			List<string> l = GetFiles();
			// Removing first means a path already listed moves to the front instead of appearing
			// twice; an eleventh entry is then cut off.
			l.Remove(FileName);
			l.Insert(0, FileName);
			if(l.Count > MaxNumber) l.RemoveRange(MaxNumber, l.Count - MaxNumber);
			VIO.SaveTextFile(ListFile, string.Join("\n", l));
		}
	}
}
