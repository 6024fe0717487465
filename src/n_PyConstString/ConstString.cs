/*
 * Recognizes literal words and converts them to a type name and decimal text, or reports an error.
 */
using System;
using System.Globalization;
using n_PyET;

namespace n_PyConstString
{
	//常量: 整数 (可带图形界面的后缀 s) 和真假值
	public static class ConstString
	{
		public static bool isValue(string w)
		{
			return w[0] >= '0' && w[0] <= '9' || w == "True" || w == "False" || w == "true" || w == "false";
		}
		//返回常量值; 非法数值报错并返回 null
		public static string GetValue(ref string Type, string w, int WordIndex)
		{
			if (w[0] > '9')
			{
				Type = "bool";
				return w == "True" || w == "true" ? "1" : "0";
			}
			Type = "int32";
			int v;
			// A trailing s is stripped and NumberStyles.None rejects signs and spaces, so 12s
			// gives int32 12, while 99999999999 overflows and reports an error.
			if (!int.TryParse(w.EndsWith("s") ? w.Remove(w.Length - 1) : w, NumberStyles.None, CultureInfo.InvariantCulture, out v))
			{
				ET.WriteParseError(WordIndex, "非法数值: " + w);
				return null;
			}
			return v.ToString();
		}
	}
}
