using System.Windows.Forms;
using n_SimPanel;

namespace n_SimForm
{
	//数字化样品窗口, 其面板 SPanel 也可放到主窗体中
	public class SimForm : Form
	{
		public SimPanel SPanel;
		
		public SimForm()
		{
			Text = "数字化样品";
			SPanel = new SimPanel();
			Controls.Add(SPanel);
		}
	}
}
