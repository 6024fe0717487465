using System.Drawing;
using System.Windows.Forms;

namespace n_TextForm
{
	/// <summary>
	/// Modal text editor: Run shows the value and returns the edited text on OK, null when the
	/// window is closed. Line ends come back as "\n".
	/// </summary>
	public class TextForm : Form
	{
		protected TextBox T;

		public TextForm()
		{
			Text = "编辑";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 260);
			T = new TextBox();
			T.Multiline = true;
			T.ScrollBars = ScrollBars.Both;
			T.Dock = DockStyle.Fill;
			Controls.Add(T);
			Button b = new Button();
			b.Text = "确定";
			b.Dock = DockStyle.Bottom;
			b.DialogResult = DialogResult.OK;
			Controls.Add(b);
		}

		public string Run(string Value)
		{
			T.Text = Value;
			if (ShowDialog() != DialogResult.OK) return null;
			return T.Text.Replace("\r", "");
		}
	}
}
