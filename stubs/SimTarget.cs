// Stand-in for the compiler and target that would execute the simulation program. Neither is
// in the first commit. ControlCenter.Simulate hands the generated program here; it is only
// kept (Code) until ControlCenter.StopSim.
namespace n_SimTarget
{
	public static class SimTarget
	{
		public static string Code;

		public static void Run(string code)
		{
			Code = code;
		}

		public static void Stop()
		{
			Code = null;
		}
	}
}
