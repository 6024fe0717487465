/*
 * Panel that shows a bitmap copy of G.CGPanel, taken when ResetCal is called, scaled to fit and
 * centered. It fills its parent, paints double-buffered and repaints on resize.
 */
using System.Drawing;
using System.Windows.Forms;

namespace n_SimPanel
{
	//数字化样品: 显示当前设计画面的快照, 按比例缩放到面板中
	public class SimPanel : Panel
	{
		Bitmap Shot;
		
		public SimPanel()
		{
			Dock = DockStyle.Fill;
			DoubleBuffered = true;
			Resize += (s, e) => Invalidate();
		}
		
		//重新截取设计画面
		public void ResetCal()
		{
			// A Bitmap needs positive dimensions, so a missing or zero-sized panel is skipped and
			// the previous shot stays.
			if(G.CGPanel == null || G.CGPanel.Width == 0 || G.CGPanel.Height == 0) return;
			Shot = new Bitmap(G.CGPanel.Width, G.CGPanel.Height);
			G.CGPanel.DrawToBitmap(Shot, new Rectangle(0, 0, Shot.Width, Shot.Height));
			Invalidate();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if(Shot == null) return;
			// One scale for both axes keeps the aspect ratio, so a 400x200 shot in a 200x200 panel
			// uses k 0.5 and draws 200x100 at y 50.
			float k = System.Math.Min((float)Width / Shot.Width, (float)Height / Shot.Height);
			float w = Shot.Width * k;
			float h = Shot.Height * k;
			e.Graphics.DrawImage(Shot, (Width - w) / 2, (Height - h) / 2, w, h);
		}
	}
}
