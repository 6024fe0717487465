namespace n_ControlSetForm
{
	/// <summary>
	/// Chooses the background picture of the control pad.
	/// </summary>
	public class ControlSetForm : n_ImagePanelSetForm.ImagePanelSetForm
	{
	}
}
