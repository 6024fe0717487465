using System.Drawing;
using System.Windows.Forms;

namespace n_YSelectForm
{
	/// <summary>
	/// Chooses the MIDI instruments (0-127) of channels 1 and 2; returns "n1 音色*n2 音色", of which
	/// the code generator reads the number before each space.
	/// </summary>
	public class YSelectForm : Form
	{
		NumericUpDown[] N = new NumericUpDown[2];

		public YSelectForm()
		{
			Text = "音色选择";
			StartPosition = FormStartPosition.CenterScreen;
			FlowLayoutPanel p = new FlowLayoutPanel();
			p.Dock = DockStyle.Fill;
			for (int i = 0; i < 2; i++) {
				Label l = new Label();
				l.Text = "通道" + (i + 1) + " 音色:";
				l.AutoSize = true;
				N[i] = new NumericUpDown();
				N[i].Maximum = 127;
				p.Controls.Add(l);
				p.Controls.Add(N[i]);
			}
			Button b = new Button();
			b.Text = "确定";
			b.DialogResult = DialogResult.OK;
			p.Controls.Add(b);
			Controls.Add(p);
			ClientSize = new Size(420, 70);
		}

		public string Run()
		{
			if (ShowDialog() != DialogResult.OK) return null;
			return N[0].Value + " 音色*" + N[1].Value + " 音色";
		}
	}
}
