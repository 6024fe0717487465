using System.Drawing;
using System.Globalization;

namespace c_MyObjectSet
{
	public static class Common
	{
		// 字体文本格式: "名称,字号,样式值", 例如 "宋体,12,1"
		public static string GetStringFromFont(Font f)
		{
			return f.Name+","+f.Size.ToString(CultureInfo.InvariantCulture)+","+(int)f.Style;
		}
		public static Font GetFontFromString(string s)
		{
			string[] v=s.Split(',');
			return new Font(v[0],float.Parse(v[1],CultureInfo.InvariantCulture),(FontStyle)int.Parse(v[2]));
		}
	}
}
