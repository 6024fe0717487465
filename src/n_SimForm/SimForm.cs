/*
 * A form that creates one public SimPanel along with itself.
 */
using System.Windows.Forms;
using n_SimPanel;

namespace n_SimForm
{
	//数字化样品窗口, 主窗体只取用它的面板 SPanel
	public class SimForm : Form
	{
		public SimPanel SPanel = new SimPanel();
	}
}
