using System.Windows.Forms;

namespace n_ImagePanelSetForm
{
	/// <summary>
	/// Chooses the picture file of a picture control; returns its path, or null when cancelled.
	/// </summary>
	public class ImagePanelSetForm
	{
		public string Run(string FileName)
		{
			OpenFileDialog d = new OpenFileDialog();
			d.Filter = "图片文件|*.png;*.jpg;*.jpeg;*.bmp;*.gif|所有文件|*.*";
			d.FileName = FileName;
			return d.ShowDialog() == DialogResult.OK ? d.FileName : null;
		}
	}
}
