using System;
using System.Drawing;
using System.Windows.Forms;

namespace n_LatticeForm
{
	/// <summary>
	/// Dot-matrix bitmap editor. A value is the header line "V1_RightDown,0,0,wl,wh,h,0,0,0,0,"
	/// (width as low and high byte) and one line of bytes per band of 8 rows: byte x of a band
	/// holds column x, bit k for row 8*band+k. Images show each dot as Zoom x Zoom pixels.
	/// </summary>
	public class LatticeForm : Form
	{
		public const int Zoom = 4;
		public LPanel MPanel;
		protected FlowLayoutPanel Bar;
		NumericUpDown NW, NH;

		public LatticeForm()
		{
			Text = "点阵编辑";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(560, 420);
			MPanel = new LPanel();
			MPanel.Dock = DockStyle.Fill;
			MPanel.AutoScroll = true;
			Controls.Add(MPanel);
			Bar = new FlowLayoutPanel();
			Bar.Dock = DockStyle.Top;
			Bar.AutoSize = true;
			NW = Num("宽");
			NH = Num("高");
			EventHandler resize = delegate { MPanel.Set(Fit(MPanel.P, (int)NW.Value, (int)NH.Value)); };
			NW.ValueChanged += resize;
			NH.ValueChanged += resize;
			Button b = new Button();
			b.Text = "确定";
			b.DialogResult = DialogResult.OK;
			Bar.Controls.Add(b);
			Controls.Add(Bar);
		}

		NumericUpDown Num(string s)
		{
			Label l = new Label();
			l.Text = s;
			l.AutoSize = true;
			NumericUpDown n = new NumericUpDown();
			n.Minimum = 1;
			n.Maximum = 256;
			n.Width = 60;
			Bar.Controls.Add(l);
			Bar.Controls.Add(n);
			return n;
		}

		public Bitmap GetBitmap(int Width, int Height, string Value)
		{
			return Render(Decode(Width, Height, Value));
		}

		/// <summary>
		/// Edits Value; on OK the new size and value are written back and true is returned, and
		/// MPanel.back holds the new image.
		/// </summary>
		public bool RunBitmap(string Old, ref int Width, ref int Height, ref string Value)
		{
			MPanel.Set(Decode(Width, Height, Old));
			NW.Value = Width;
			NH.Value = Height;
			if (ShowDialog() != DialogResult.OK) return false;
			Width = (int)NW.Value;
			Height = (int)NH.Value;
			Value = Encode(MPanel.P);
			return true;
		}

		public static string Encode(bool[,] p)
		{
			int w = p.GetLength(0), h = p.GetLength(1);
			string s = "V1_RightDown,0,0," + w % 0x100 + "," + w / 0x100 + "," + h + ",0,0,0,0,";
			for (int y = 0; y < h; y += 8) {
				s += "\n";
				for (int x = 0; x < w; x++) {
					int b = 0;
					for (int k = 0; k < 8 && y + k < h; k++) if (p[x, y + k]) b |= 1 << k;
					s += b + ",";
				}
			}
			return s;
		}

		// A value without the header (an empty one) gives a blank image.
		public static bool[,] Decode(int w, int h, string Value)
		{
			bool[,] p = new bool[w, h];
			if (!Value.StartsWith("V1_RightDown")) return p;
			string[] b = Value.Substring(Value.IndexOf('\n') + 1).Split(new char[] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < b.Length; i++) {
				int x = i % w, y = i / w * 8, v = int.Parse(b[i].Trim());
				for (int k = 0; k < 8 && y + k < h; k++) p[x, y + k] = (v >> k & 1) != 0;
			}
			return p;
		}

		static bool[,] Fit(bool[,] p, int w, int h)
		{
			bool[,] r = new bool[w, h];
			for (int x = 0; x < Math.Min(w, p.GetLength(0)); x++)
				for (int y = 0; y < Math.Min(h, p.GetLength(1)); y++) r[x, y] = p[x, y];
			return r;
		}

		public static Bitmap Render(bool[,] p)
		{
			Bitmap b = new Bitmap(p.GetLength(0) * Zoom, p.GetLength(1) * Zoom);
			Graphics g = Graphics.FromImage(b);
			g.Clear(Color.White);
			for (int x = 0; x < p.GetLength(0); x++)
				for (int y = 0; y < p.GetLength(1); y++)
					if (p[x, y]) g.FillRectangle(Brushes.Black, x * Zoom, y * Zoom, Zoom, Zoom);
			g.DrawRectangle(Pens.Gray, 0, 0, b.Width - 1, b.Height - 1);
			g.Dispose();
			return b;
		}

		/// <summary>
		/// The drawing area: a click turns the dot under the mouse on or off.
		/// </summary>
		public class LPanel : Panel
		{
			public bool[,] P = new bool[1, 1];
			public Bitmap back;

			public LPanel()
			{
				DoubleBuffered = true;
			}

			public void Set(bool[,] p)
			{
				P = p;
				back = Render(P);
				AutoScrollMinSize = back.Size;
				Invalidate();
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				int x = (e.X - AutoScrollPosition.X) / Zoom, y = (e.Y - AutoScrollPosition.Y) / Zoom;
				if (x >= P.GetLength(0) || y >= P.GetLength(1)) return;
				P[x, y] = !P[x, y];
				Set(P);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.DrawImage(back, AutoScrollPosition.X, AutoScrollPosition.Y);
			}
		}
	}
}
