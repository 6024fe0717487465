using System.Drawing;
using System.Windows.Forms;

namespace n_FlashForm
{
	/// <summary>
	/// A short notice: Run shows the message for three seconds without blocking. While isShowMes
	/// is false (during code generation) messages are dropped.
	/// </summary>
	public class FlashForm : Form
	{
		public bool isShowMes = true;
		Label L;
		Timer T;

		public FlashForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = Color.LightYellow;
			L = new Label();
			L.AutoSize = true;
			L.MaximumSize = new Size(500, 0);
			L.Padding = new Padding(12);
			Controls.Add(L);
			T = new Timer();
			T.Interval = 3000;
			T.Tick += delegate { T.Stop(); Hide(); };
		}

		public void Run(string Mes)
		{
			if (!isShowMes) return;
			L.Text = Mes;
			Show();
			T.Stop();
			T.Start();
		}
	}
}
