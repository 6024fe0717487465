using System;
using n_Decode;
using n_VM;

// 汇编一个指令列表文件, 在虚拟机上运行到结束, 打印写入的数据区
static class Program
{
	static void Main(string[] args)
	{
		Decode.设置指令集(n_OS.VIO.OpenTextFile(args[0]));
		VM.Init();
		Array.Copy(Decode.ByteCodeList, VM.ByteCodeList, Decode.BCLength);
		VM.复位();
		while(!VM.isQuit) {
			VM.运行();
		}
		int n = 4000;
		while(n > 0 && VM.BASE[n - 1] == 0) n--;
		for(int i = 0; i < n; i++) {
			Console.WriteLine("BASE[" + i + "] = " + VM.BASE[i]);
		}
	}
}
