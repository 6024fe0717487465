// Stand-in for NPinyin.Pinyin (the pinyin package is not served here). GetPinyin keeps ASCII
// characters and writes every other character as "u" and its hex code, followed by a space,
// as the package separates syllables.
using System.Text;

namespace NPinyin
{
	public static class Pinyin
	{
		public static string GetPinyin(string text)
		{
			StringBuilder sb = new StringBuilder();
			foreach(char c in text) sb.Append(c < 128 ? c.ToString() : "u" + ((int)c).ToString("X4") + " ");
			return sb.ToString().TrimEnd();
		}
	}
}
