using System.Windows.Forms;

namespace n_ClearChipForm
{
	public class ClearChipForm : Form
	{
		public ClearChipForm()
		{
			Text = "清除芯片";
		}
	}
}
