namespace n_KeyboardForm
{
	/// <summary>
	/// Edits the key list of a keyboard module, e.g. "123A456B789C*0#D".
	/// </summary>
	public class KeyboardForm : n_TextForm.TextForm
	{
		public KeyboardForm()
		{
			Text = "按键列表";
		}
	}
}
