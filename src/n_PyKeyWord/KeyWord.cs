/*
 * Reserved-word set filled by Init, which must run before isKeyWord. Lookup is case-sensitive, so
 * both True and true are listed.
 */
using System;
using System.Collections.Generic;

namespace n_PyKeyWord
{
	//关键字, 不能作名称; true/false 是图形界面生成的常量
	public static class KeyWord
	{
		static HashSet<string> Set;

		public static void Init()
		{
			Set = new HashSet<string>("def return if elif else while for in break continue pass and or not True False true false".Split(' '));
		}
		public static bool isKeyWord(string w)
		{
			return Set.Contains(w);
		}
	}
}
