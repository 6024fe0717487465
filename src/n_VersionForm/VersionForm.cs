/*
 * Shows a fixed-size centered dialog with one label that joins the shown version, the version and
 * the version message from G.
 */
using System.Drawing;
using System.Windows.Forms;

namespace n_VersionForm
{
	//版本信息
	public class VersionForm : Form
	{
		public VersionForm()
		{
			Text = "版本信息";
			ClientSize = new Size(320, 120);
			StartPosition = FormStartPosition.CenterScreen;
			Label l = new Label();
			l.Dock = DockStyle.Fill;
			l.TextAlign = ContentAlignment.MiddleCenter;
			l.Text = "当前版本: " + G.VersionShow + " (" + G.Version + ", " + G.VersionMessage + ")";
			Controls.Add(l);
		}
	}
}
