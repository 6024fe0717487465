/*
 * Declares an empty form with no added controls or behavior.
 */
using System.Windows.Forms;

namespace n_USetForm
{
	public class USetForm : Form
	{
	}
}
