/*
 * Keeps one shared static table of name=value pairs, which each SetValue call refills.
 */
using System.Collections.Generic;

namespace n_ValueSet
{
	// 参数集合, 文本格式为 "名称=值;名称=值"; SetValue 载入后用 GetValue 逐项读取
	public static class ValueSet
	{
		static Dictionary<string,string> Table=new Dictionary<string,string>();

		public static void SetValue(string Text)
		{
			Table.Clear();
			foreach(string s in Text.Split(';'))
			{
				int i=s.IndexOf('=');
				// Both sides are trimmed, a repeated name keeps the last value, and a piece with
				// nothing before '=' is dropped.
				if(i>0)Table[s.Remove(i).Trim()]=s.Substring(i+1).Trim();
			}
		}
		// null 表示没有这一项
		public static string GetValue(string Name)
		{
			string v;
			return Table.TryGetValue(Name,out v)?v:null;
		}
	}
}
