// Stand-in for the host's native interface table (n_Interface.Interface), which the VM calls
// through its CALL instruction. The first commit defines no interface numbers, so each call
// is only recorded: its number and the first argument the program passed at BASE[DP].
using System;
using System.Collections.Generic;
using n_VM;

namespace n_Interface
{
	public static class Interface
	{
		public static List<UInt32> CallList = new List<UInt32>();
		public static List<Int64> ArgList = new List<Int64>();

		public static void Deal(UInt32 n)
		{
			CallList.Add(n);
			ArgList.Add(VM.Mem.Get_sint32(VM.DP));
		}
	}
}
