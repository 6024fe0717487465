/*
 * Shows message boxes and reads and writes UTF-8 text files.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace n_OS
{
	//文本文件和提示信息
	public static class VIO
	{
		public static void Show(string mes)
		{
			MessageBox.Show(mes);
		}
		//读出的文本统一为 \n 换行
		public static string OpenTextFile(string path)
		{
			// Turning CRLF into LF lets callers split on '\n' alone.
			return File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\n");
		}
		public static void SaveTextFile(string path, string text)
		{
			// Writes UTF-8 without a byte-order mark.
			File.WriteAllText(path, text, new UTF8Encoding(false));
		}
	}
}
