// Stand-in for the board programmer (n_AVRdude.AVRdude), which drives a chip programmer on a
// device. It receives the generated program from ControlCenter.Auto and writes it to a file
// beside the project instead: <project>.<BoardType>.txt. It returns that file's path.
using System.IO;
using n_OS;

namespace n_AVRdude
{
	public static class AVRdude
	{
		// set by GUIcoder while it generates the program
		public static string BoardType;

		public static string Download(string code, string ProjectFile)
		{
			string f = Path.ChangeExtension(ProjectFile, (BoardType ?? "board") + ".txt");
			VIO.SaveTextFile(f, code);
			return f;
		}
	}
}
