/*
 * Trash-can drop target with a fixed 44 by 54 pixel box. SetLocation puts it 20 pixels in from the
 * bottom-right corner, so an 800 by 600 panel gives X 736 and Y 526. isInside includes the edges.
 */
using System.Drawing;

namespace n_Recycler
{
	//回收站: 对象拖到这里松开就被删除, 坐标为屏幕像素
	public class Recycler
	{
		public int X, Y;
		public const int Width = 44;
		public const int Height = 54;
		Pen LinePen = new Pen(Color.DimGray, 2);

		public void SetLocation(int PanelWidth, int PanelHeight)
		{
			X = PanelWidth - Width - 20;
			Y = PanelHeight - Height - 20;
		}
		public bool isInside(int x, int y)
		{
			return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
		}
		public void Draw(Graphics g, bool isMouseOn)
		{
			g.FillRectangle(isMouseOn ? Brushes.OrangeRed : Brushes.Gainsboro, X + 5, Y + 12, Width - 10, Height - 12);
			g.DrawRectangle(LinePen, X + 5, Y + 12, Width - 10, Height - 12);
			g.DrawLine(LinePen, X, Y + 8, X + Width, Y + 8);
			g.DrawRectangle(LinePen, X + Width / 2 - 6, Y + 2, 12, 6);
			// The stripes fall at quarter points of the 34-pixel body using integer division:
			// offsets 8, 17 and 25 from X + 5.
			for (int i = 1; i < 4; i++)
				g.DrawLine(LinePen, X + 5 + i * (Width - 10) / 4, Y + 18, X + 5 + i * (Width - 10) / 4, Y + Height - 6);
		}
	}
}
