using System.Drawing;
using System.Windows.Forms;

namespace c_BufferPanel_old
{
	//双缓冲: 用 g 画到位图上, 重绘时把位图贴到控件上
	public class BufferPanel : Control
	{
		Bitmap Buffer;
		public Graphics g;
		
		public BufferPanel(int w, int h)
		{
			Size = new Size(w, h);
			Buffer = new Bitmap(w, h);
			g = Graphics.FromImage(Buffer);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(Buffer, 0, 0);
		}
	}
}
