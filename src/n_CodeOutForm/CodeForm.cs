using System.Windows.Forms;

namespace n_CodeOutForm
{
	public class CodeForm : Form
	{
	}
}
