/*
 * Compiles small Python sources to the C-like text of Deploy.Result and compares the whole text.
 * Source writes the text without '\r' to one fixed temp file, and Compile returns null when
 * Compiler.Compile does. The static constructor loads the compiler's files once and stores each
 * CheckStep value in Step, which the error tests read. Head opens every output: the placeholder _
 * and begin().
 */
using System;
using System.IO;
using n_PyCompiler;
using n_PyDeploy;
using n_PyET;
using n_PyFunctionList;
using Xunit;

public class PyCompilerTests
{
	static int Step;

	static PyCompilerTests()
	{
		Compiler.FileLoadInit();
		Compiler.CheckStep += s => Step = s;
	}

	static string Source(string Text)
	{
		string f = Path.Combine(Path.GetTempPath(), "PyCompilerTests.py");
		File.WriteAllText(f, Text.Replace("\r", ""));
		return f;
	}
	static string Compile(string Text)
	{
		return Compiler.Compile(Source(Text), 0) == null ? null : Deploy.Result;
	}
	const string Head = "int32 _;\nvoid begin()\n{\n";

	[Fact]
	public void SampleProgramCompilesToCLikeText()
	{
		// Top-level code goes into begin() and functions follow it; a call used as a statement is
		// assigned to _, and pass gives an empty body.
		string src = "x = 1  # 全局\ndef add(a, b):\n    y = a + b\n    return y\nadd(x, 2)\ndef tick():\n    pass\ntick()\n";
		string c = "int32 x;\n" + Head + "x = 1;\n_ = add(x, 2);\n_ = tick();\n}\n"
			+ "int32 add(int32 a, int32 b)\n{\nint32 y = a + b;\nreturn y;\n}\nint32 tick()\n{\n\n}\n";
		Assert.Equal(c, Compile(src));
		//表在两次编译之间清空
		Assert.Equal(c, Compile(src));
	}

	[Fact]
	public void StatementCallWithArgumentsAssignsToPlaceholder()
	{
		Assert.Equal(Head + "_ = f(1, f(2, 3));\n}\nint32 f(int32 a, int32 b)\n{\n_ = f(b, a);\nreturn a;\n}\n",
			Compile("def f(a, b):\n    f(b, a)\n    return a\nf(1, f(2, 3))\n"));
	}

	[Fact]
	public void FunctionTableMarksCallersUsedAndMissesUnknownName()
	{
		Assert.NotNull(Compile("g()\ndef f():\n    return g()\ndef g():\n    return 1\n"));
		Assert.Equal(-1, FunctionList.GetIndex("h"));
		Assert.True(FunctionList.Get(0).isUsed);
		Assert.False(FunctionList.Get(1).isUsed);
	}

	[Fact]
	public void IndentationMakesNestedBlocks()
	{
		// Tabs set the nesting; a one-line else and a blank line are both accepted, and each level
		// adds one tab in the output.
		Assert.Equal(Head + "}\nint32 f(int32 a)\n{\nwhile( a > 0 ) {\n\tif( a == 3 ) {\n\t\ta = a - 2;\n\t}\n"
			+ "\telse {\n\t\ta = a - 1;\n\t}\n}\nreturn a;\n}\n",
			Compile("def f(a):\n\twhile a > 0:\n\t\tif a == 3:\n\t\t\ta = a - 2\n\t\telse: a = a - 1\n\n\treturn a\n"));
	}

	[Fact]
	public void PythonPrecedenceIsKeptInCText()
	{
		// Python binds & tighter than == while C does the reverse, so (x & 3) is bracketed; not,
		// and and or become !, && and ||.
		Assert.Equal("int32 x;\n" + Head + "x = 2 * (x + 1) - (x - 3);\nx = ! (x == 1);\nx = (x & 3) == 0;\nx = x + 1 < 4 || x && - x;\n}\n",
			Compile("x = 2 * (x + 1) - (x - 3)\nx = not x == 1\nx = x & 3 == 0\nx = x + 1 < 4 or x and -x\n"));
	}

	[Fact]
	public void AssignmentDeclaresLocalInFunctionAndGlobalAtTopLevel()
	{
		// The x assigned in f becomes a local, while g's x = 6 uses the global and gets no
		// declaration.
		Assert.Equal("int32 x;\n" + Head + "x = 5;\n}\nint32 f()\n{\nint32 x = 1;\nreturn x;\n}\nint32 g()\n{\nx = 6;\nreturn x;\n}\n",
			Compile("def f():\n    x = 1\n    return x\nx = 5\ndef g():\n    x = 6\n    return x\n"));
	}

	[Fact]
	public void ForLoopWithBreak()
	{
		// i is declared at the top of f, and range(n & 7) becomes a for loop counting from 0.
		Assert.Equal(Head + "}\nint32 f(int32 n)\n{\nint32 i;\nfor( i = 0; i < (n & 7); i = i + 1 ) {\n\tif( i == 3 ) {\n\t\tbreak;\n\t}\n}\n}\n",
			Compile("def f(n):\n    for i in range(n & 7):\n        if i == 3:\n            break\n"));
	}

	[Theory]
	[InlineData("x = (1\n", "第1行第7列: 此处应为 )", Compiler.STEP_cParsing)]
	[InlineData("if 1:\n    x = 1\n  y = 2\n", "第3行第3列: 缩进不一致", Compiler.STEP_cParsing)]
	[InlineData("x = 1\nx = y + f(x)\ndef f(a):\n    return a\n", "第2行第5列: 未定义的名称: y", Compiler.STEP_cRecording)]
	[InlineData("x = 1\nbreak\n", "第2行第1列: break语句不能独立出现", Compiler.STEP_cDeploy)]
	public void ErrorStopsAtItsStageWithPosition(string Text, string Error, int Stage)
	{
		Compiler.Check(Source(Text));
		Assert.Equal(new[] { Error }, ET.ErrorList);
		Assert.Equal(Stage, Step);
	}
}
