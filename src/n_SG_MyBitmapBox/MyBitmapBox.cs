using n_SG_MyControl;

namespace n_SG_MyBitmapBox
{
	// 点阵显示框: LineNumber 列, AreaNumber 个8行的区
	public class MyBitmapBox : MyControl
	{
		public int LineNumber=128;
		public int AreaNumber=8;
	}
}
