/*
 * Describes one alignment guide used while a control is dragged or resized. It holds its kind (one
 * of the constants below), an offset, the controls involved and whether it is in use.
 */
using n_UIModule;

namespace n_MyObjectList
{
	// 控件拖动或缩放时的一条对齐参考
	public class AutoLocation
	{
		public const int LEFT=0;
		public const int RIGHT=1;
		public const int TOP=2;
		public const int BOTTOM=3;
		public const int ZWIRE=4;
		public const int ZWIRE2=5;
		public const int HSAME=6;
		public const int VSAME=7;
		public const int HHEIGHT=8;
		public const int VWIDTH=9;

		public int NearType;
		public int Offset;
		public bool isUsed;
		public UIModule UIModule0;
		public UIModule UIModule1;
		public UIModule TargetUIModule;

		public AutoLocation(int vNearType)
		{
			NearType=vNearType;
		}
	}
}
