/*
 * Assembles text listings with Decode.设置指令集, copies the bytecode into the VM, resets it, and steps
 * it until it quits, then checks the VM's memory. Other cases check the emitted bytes and count
 * the error dialogs raised while assembling. Decode, VM and the open forms are static and shared,
 * so tests must run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using n_Decode;
using n_VM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DecodeVMTests
{
	static void Run(string listing)
	{
		Decode.设置指令集(listing);
		VM.Init();
		// Only the first BCLength bytes are valid code.
		Array.Copy(Decode.ByteCodeList, VM.ByteCodeList, Decode.BCLength);
		VM.复位();
		while(!VM.isQuit) VM.运行();
	}

	// 关闭期间弹出的提示框, 返回其个数
	public static int Dialogs(Action a)
	{
		int n = 0;
		var t = new Timer { Interval = 100 };
		// Counts and closes modal forms while a() runs its message loop.
		t.Tick += (s, e) => { foreach(Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { n++; f.Close(); } };
		t.Start();
		a();
		t.Dispose();
		return n;
	}

	[Fact]
	public void ExampleListingCountsAndCallsAFunction()
	{
		Run(n_OS.VIO.OpenTextFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/asmrun/count.txt")));
		Assert.Equal(10, VM.BASE[0]);
		Assert.Equal(45, VM.BASE[3]);
	}

	[Fact]
	public void JumpOperandsArePatchedToByteAddressesAndCodeLinesEmitRawBytes()
	{
		Decode.设置指令集("跳转 3\n中断未用跳转\nCODE 1,2,255\n返回");
		// The jump operand 3 counts lines from zero and becomes 9, the byte offset of 返回 after the
		// raw CODE bytes 1,2,255.
		Assert.Equal(new byte[] { 3, 9, 0, 0, 0, 0, 1, 2, 255, (byte)n_OS.COM.OP.RET }, Decode.ByteCodeList.Take(Decode.BCLength).ToArray());
	}

	[Fact]
	public void LongCodeLineKeepsTheLinesAfterIt()
	{
		// The long CODE line raises no dialog, and the lines after it still run.
		Assert.Equal(0, Dialogs(() => Run("跳转 2\nCODE 1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20\n常量赋值_uint8 7\n保存_0_static_uint8 0\n返回")));
		Assert.Equal(7, VM.BASE[0]);
	}

	[Fact]
	public void InterruptHandlerTakesItsParameters()
	{
		Decode.设置指令集("跳转 2\n跳转 4\nsei\n返回\n保护现场\n转移形参 4\n加载_0_local_sint32 0\n保存_0_static_sint32 0\n恢复现场\n中断返回");
		VM.Init();
		Array.Copy(Decode.ByteCodeList, VM.ByteCodeList, Decode.BCLength);
		VM.复位();
		VM.清空系统参数();
		VM.添加系统参数_int(-5);
		// Parameter −5 is queued before interrupt event 1 fires, and the handler stores it at
		// static offset 0.
		VM.添加中断事件(1);
		while(!VM.isQuit) VM.运行();
		Assert.Equal(-5, VM.Mem.Get_sint32(0));
	}

	[Fact]
	public void SignedDivisionOfANegatedValue()
	{
		Run("常量赋值_uint8 2\n保存_0_static_sint8 1\n常量赋值_uint8 7\n-_sint8_sint8\n保存_0_static_sint8 0\n加载_0_static_sint8 0\n加载_1_static_sint8 1\n/_sint8_sint8_sint8\n保存_0_static_sint8 2\n返回");
		Assert.Equal(-7, VM.Mem.Get_sint8(0));
		// 7 is negated to −7 and divided by 2, giving −3: signed division truncates toward zero.
		Assert.Equal(-3, VM.Mem.Get_sint8(2));
	}

	[Fact]
	public void UnknownMnemonicIsReportedAndEmitsNothing()
	{
		Assert.Equal(1, Dialogs(() => Decode.设置指令集("未知指令\n返回")));
		// The unknown line emits no bytes; only 返回's single byte remains.
		Assert.Equal(1, Decode.BCLength);
	}
}
