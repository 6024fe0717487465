using System;
using System.Drawing;
using System.Windows.Forms;

namespace n_IToolForm
{
	//工具箱
	public class ToolForm : Form
	{
		public ToolForm()
		{
			Text = "工具箱";
			ClientSize = new Size(240, 80);
			StartPosition = FormStartPosition.CenterScreen;
			FlowLayoutPanel p = new FlowLayoutPanel();
			p.Dock = DockStyle.Fill;
			Controls.Add(p);
			AddTool(p, "串口助手", (s, e) => n_SimulateObj.SimulateObj.deleOpenUart());
			AddTool(p, "图片编辑", (s, e) => {
				Launcher.Launcher2.ImageEditBox = new n_ImageEditForm.Form1(null);
				Launcher.Launcher2.ImageEditBox.Show();
			});
			//关闭时只隐藏, 下次Run再显示
			FormClosing += (s, e) => { if(e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
		}
		
		static void AddTool(Control p, string t, EventHandler h)
		{
			Button b = new Button();
			b.Text = t;
			b.Size = new Size(100, 40);
			b.Click += h;
			p.Controls.Add(b);
		}
		
		public void Run()
		{
			Show();
			Activate();
		}
	}
}
