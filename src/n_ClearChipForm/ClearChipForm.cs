using System.Windows.Forms;

namespace n_ClearChipForm
{
	public class ClearChipForm : Form
	{
	}
}
