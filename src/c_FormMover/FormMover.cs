using System.Drawing;
using System.Windows.Forms;

namespace c_FormMover
{
	//按住窗体空白处拖动无边框窗体
	public class FormMover
	{
		Form f;
		Point Last;
		bool isDown;
		
		public FormMover(Form vf)
		{
			f = vf;
			f.MouseDown += (s, e) => { isDown = e.Button == MouseButtons.Left; Last = Control.MousePosition; };
			f.MouseUp += (s, e) => isDown = false;
			f.MouseMove += (s, e) => {
				if(!isDown) return;
				Point p = Control.MousePosition;
				f.Location = new Point(f.Left + p.X - Last.X, f.Top + p.Y - Last.Y);
				Last = p;
			};
		}
	}
}
