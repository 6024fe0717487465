using System.Drawing;
using System.Windows.Forms;

namespace n_FontForm
{
	/// <summary>
	/// Font variable editor: the dot-matrix editor plus a text line that is drawn into the dots
	/// in a fixed font.
	/// </summary>
	public class FontForm : n_LatticeForm.LatticeForm
	{
		static readonly Font F = new Font("微软雅黑", 12);

		public FontForm()
		{
			Text = "文字点阵";
			TextBox t = new TextBox();
			Bar.Controls.Add(t);
			Button b = new Button();
			b.Text = "生成";
			b.Click += delegate { MPanel.Set(TextDots(t.Text, F, MPanel.P.GetLength(0), MPanel.P.GetLength(1))); };
			Bar.Controls.Add(b);
		}

		// Dots of the text drawn black on white at the top left; dark pixels are set.
		public static bool[,] TextDots(string s, Font f, int w, int h)
		{
			Bitmap b = new Bitmap(w, h);
			Graphics g = Graphics.FromImage(b);
			g.Clear(Color.White);
			g.DrawString(s, f, Brushes.Black, 0, 0);
			g.Dispose();
			bool[,] p = new bool[w, h];
			for (int x = 0; x < w; x++)
				for (int y = 0; y < h; y++) p[x, y] = b.GetPixel(x, y).GetBrightness() < 0.5f;
			return p;
		}
	}
}
