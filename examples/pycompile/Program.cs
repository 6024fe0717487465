using System;
using n_PyCompiler;
using n_PyDeploy;
using n_PyET;

//编译命令行给出的源文件, 打印生成的 C 风格程序或错误
static class Program
{
	static int Main(string[] args)
	{
		Compiler.FileLoadInit();
		if (Compiler.Compile(args[0], 0) != null)
		{
			Console.Write(Deploy.Result);
			return 0;
		}
		foreach (string e in ET.ErrorList)
		{
			Console.WriteLine(e);
		}
		return 1;
	}
}
