using System.Windows.Forms;

namespace n_CodeViewForm
{
	public class CodeViewForm : Form
	{
	}
}
