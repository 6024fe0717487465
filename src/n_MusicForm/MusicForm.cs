using System.Drawing;
using System.Windows.Forms;

namespace n_MusicForm
{
	/// <summary>
	/// Edits a music value: a name line "音乐 &lt;name&gt;", a line of notes (MIDI numbers) and a line
	/// of note lengths, each number followed by a comma, e.g. "音乐 小星星\n60,60,67,\n4,4,4,".
	/// </summary>
	public class MusicForm : Form
	{
		TextBox[] T = new TextBox[3];

		public MusicForm(string FileName, bool isMain)
		{
			Text = "音乐编辑";
			StartPosition = FormStartPosition.CenterScreen;
			TableLayoutPanel p = new TableLayoutPanel();
			p.Dock = DockStyle.Fill;
			p.ColumnCount = 2;
			string[] n = { "名称", "音高(MIDI编号, 逗号分隔)", "时长(逗号分隔)" };
			for (int i = 0; i < 3; i++) {
				Label l = new Label();
				l.Text = n[i];
				l.AutoSize = true;
				T[i] = new TextBox();
				T[i].Width = 300;
				p.Controls.Add(l);
				p.Controls.Add(T[i]);
			}
			Button b = new Button();
			b.Text = "确定";
			b.DialogResult = DialogResult.OK;
			p.Controls.Add(b);
			Controls.Add(p);
			ClientSize = new Size(480, 130);
		}

		public string Run(string Value)
		{
			string[] s = (Value + "\n\n").Split('\n');
			T[0].Text = s[0].Substring(s[0].IndexOf(' ') + 1);
			T[1].Text = s[1];
			T[2].Text = s[2];
			if (ShowDialog() != DialogResult.OK) return null;
			return "音乐 " + T[0].Text + "\n" + Row(T[1].Text) + "\n" + Row(T[2].Text);
		}

		// "60, 62 64" becomes "60,62,64,".
		static string Row(string s)
		{
			string r = "";
			foreach (string x in s.Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) r += x + ",";
			return r;
		}

		public void Quit()
		{
			Dispose();
		}
	}
}
