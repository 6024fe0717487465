using System.Drawing;
using System.Windows.Forms;

namespace n_HardModule
{
	// 导线颜色按色环编号 0-9: 黑 棕 红 橙 黄 绿 蓝 紫 灰 白
	public static class PortPenList
	{
		static readonly Color[] ColorList={
			Color.Black,Color.SaddleBrown,Color.Red,Color.DarkOrange,Color.Gold,
			Color.Green,Color.RoyalBlue,Color.DarkViolet,Color.Gray,Color.WhiteSmoke
		};
		public static readonly Pen[] BackLinePen=new Pen[10];
		public static readonly Pen[] ForeLinePen=new Pen[10];

		static PortPenList()
		{
			for(int i=0;i<10;i++)
			{
				BackLinePen[i]=new Pen(ColorList[i],3);
				ForeLinePen[i]=new Pen(ControlPaint.Light(ColorList[i]),1);
			}
		}
	}
}
