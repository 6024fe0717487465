namespace n_CharType
{
	public static class CharType
	{
		// 名称可用的字符: 字母(含汉字), 数字, 下划线
		public static bool isLetterOrNumber(char c)
		{
			return char.IsLetterOrDigit(c) || c=='_';
		}
	}
}
