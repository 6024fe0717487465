/*
 * An intermediate point of a wire, held as float X and Y.
 */
namespace n_MidPortList
{
	//导线中间点, 世界坐标
	public class MidPort
	{
		public float X;
		public float Y;

		public MidPort(float x, float y)
		{
			X = x;
			Y = y;
		}
	}
}
