using System.IO;
using n_MyFileObject;

namespace n_ExampleForm
{
	/// <summary>
	/// Shows a module's example, the text file example_&lt;language&gt;.txt in the module's folder.
	/// </summary>
	public class ExampleForm : n_TextForm.TextForm
	{
		public ExampleForm()
		{
			Text = "组件示例";
			T.ReadOnly = true;
		}

		public void Run(MyFileObject owner)
		{
			string f = owner.BasePath + "example_" + owner.Language + ".txt";
			Run(File.Exists(f) ? n_OS.VIO.OpenTextFile(f).Replace("\n", "\r\n") : "此组件没有示例");
		}
	}
}
