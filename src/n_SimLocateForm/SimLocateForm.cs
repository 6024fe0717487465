/*
 * An empty Windows Forms window class with no members of its own.
 */
using System.Windows.Forms;

namespace n_SimLocateForm
{
	public class SimLocateForm : Form
	{
	}
}
