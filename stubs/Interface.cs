// Stand-in for the host's native interface table (n_Interface.Interface), which the VM calls
// through its CALL instruction. The first commit defines no interface numbers, so a call has
// nothing to reach and returns at once.
using System;

namespace n_Interface
{
	public static class Interface
	{
		public static void Deal(UInt32 n)
		{
		}
	}
}
