/*
 * Base class for UI controls; Init makes Y_Default true and leaves EditEnable unchanged.
 */
namespace n_SG_MyControl
{
	// 客户端界面控件的基类; 静态项为整个界面的设置
	public class MyControl
	{
		// 为真时Y轴向下(从控制面板顶部量起), 否则从底部量起
		public static bool Y_Default;
		public static bool EditEnable;

		public static void Init()
		{
			Y_Default=true;
		}
	}
}
