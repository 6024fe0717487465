using n_SG_MySprite;

namespace n_SpriteSetForm
{
	/// <summary>
	/// Chooses the picture of a sprite.
	/// </summary>
	public class SpriteSetForm : n_ImagePanelSetForm.ImagePanelSetForm
	{
		public string Run(MySprite s, string FileName)
		{
			return Run(FileName);
		}
	}
}
