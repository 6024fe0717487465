// Stand-in for the compiled-variable table (n_VarList.VarList), which the compiler from the
// C-like program fills with each static variable and its address in the simulated memory.
// That compiler is not in the first commit (see SimTarget.cs), so no variable has an address:
// every lookup answers -1, and GVar then reads no value in simulation.
namespace n_VarList
{
	public static class VarList
	{
		public static int GetStaticIndex(string Name)
		{
			return -1;
		}
		public static string GetAddr(int Index)
		{
			return "-1";
		}
	}
}
