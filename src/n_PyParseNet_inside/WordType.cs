/*
 * Name test used by the parser and the name checker. It consults KeyWord, so KeyWord.Init must run
 * first. char.IsLetter accepts any Unicode letter, so Chinese names pass.
 */
using System;
using System.Linq;
using n_PyKeyWord;

namespace n_PyParseNet_inside
{
	public static class WordType
	{
		//字母或 _ 开头, 由字母数字 _ 组成, 且不是关键字
		public static bool isIdentifier(string w)
		{
			return w.Length > 0 && (char.IsLetter(w[0]) || w[0] == '_')
				&& w.All(c => char.IsLetterOrDigit(c) || c == '_') && !KeyWord.isKeyWord(w);
		}
	}
}
