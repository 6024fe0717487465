using System;
using System.Drawing;
using System.Windows.Forms;

namespace n_timeEXPForm
{
	/// <summary>
	/// Picks a time. Run(true) is for an expression and gives a time of day as "@WORD H,m,s";
	/// Run(false) gives a date and time "yyyy,M,d,H,m,s" for a clock module's start time.
	/// </summary>
	public class timeEXPForm : Form
	{
		DateTimePicker P;

		public timeEXPForm()
		{
			Text = "时间设置";
			StartPosition = FormStartPosition.CenterScreen;
			P = new DateTimePicker();
			P.Format = DateTimePickerFormat.Custom;
			P.ShowUpDown = true;
			P.Dock = DockStyle.Top;
			Controls.Add(P);
			Button b = new Button();
			b.Text = "确定";
			b.Dock = DockStyle.Bottom;
			b.DialogResult = DialogResult.OK;
			Controls.Add(b);
			ClientSize = new Size(260, 60);
		}

		public string Run(bool isEXP)
		{
			P.CustomFormat = isEXP ? "HH:mm:ss" : "yyyy-MM-dd HH:mm:ss";
			if (ShowDialog() != DialogResult.OK) return null;
			return isEXP ? "@WORD " + P.Value.ToString("H,m,s") : P.Value.ToString("yyyy,M,d,H,m,s");
		}
	}
}
