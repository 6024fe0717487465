/*
 * Draws a rounded message bubble 300 px wide to the right of its owner object, tinted by message
 * kind. It hit-tests clicks against the area computed at the last draw.
 */
using System.Drawing;
using n_MyObject;
using n_ImagePanel;
using n_Shape;

namespace n_MesPanel
{
	//挂在对象右边的提示气泡, 点击后关闭
	public class MesPanel
	{
		public static Font extendFont = new Font("微软雅黑", 10);
		public static Font extendHeadFont = new Font("微软雅黑", 11, FontStyle.Bold);

		const int W = 300;
		public MyObject Owner;
		string Mes;
		Brush BackBrush;
		Rectangle r;

		public MesPanel(string mes, int kind, MyObject owner)
		{
			Mes = mes;
			Owner = owner;
			Color c = Color.FromArgb(230, 200, 225, 255);
			// Any kind other than UPDATE_MSG or COMMON_MSG keeps the default blue tint; every tint
			// has alpha 230.
			if (kind == PAFeedBack.UPDATE_MSG) c = Color.FromArgb(230, 210, 245, 200);
			if (kind == PAFeedBack.COMMON_MSG) c = Color.FromArgb(230, 255, 215, 150);
			BackBrush = new SolidBrush(c);
		}
		public void Draw(Graphics g, int StartX, int StartY)
		{
			SizeF s = g.MeasureString(Mes, extendFont, W - 20);
			// The area is recomputed on each Draw, without StartX and StartY, so MouseIsInside
			// works in the owner's coordinates and matches nothing before the first Draw.
			r = new Rectangle(Owner.SX + Owner.Width + 15, Owner.SY, W, (int)s.Height + 20);
			g.FillPath(BackBrush, Shape.CreateRoundedRectanglePath(new Rectangle(StartX + r.X, StartY + r.Y, r.Width, r.Height)));
			g.DrawString(Mes, extendFont, Brushes.Black, new RectangleF(StartX + r.X + 10, StartY + r.Y + 10, W - 20, s.Height));
		}
		public bool MouseIsInside(int x, int y)
		{
			return r.Contains(x, y);
		}
	}
}
