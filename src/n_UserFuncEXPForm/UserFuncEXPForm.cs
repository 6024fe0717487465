using System.Windows.Forms;

namespace n_UserFuncEXPForm
{
	/// <summary>
	/// Edits the signature of a user function: return type, then name words, where "?int32 A" or
	/// "?bool B" is a parameter.
	/// </summary>
	public class UserFuncEXPForm : n_TextForm.TextForm
	{
		public UserFuncEXPForm()
		{
			Text = "自定义指令";
			T.Multiline = false;
			Label l = new Label();
			l.Text = "格式: ?返回类型(?void ?int32 ?bool) 名称 ?参数类型 参数名 ..., 例如: ?void 闪烁 ?int32 A 次";
			l.Dock = DockStyle.Top;
			l.Height = 40;
			Controls.Add(l);
			ClientSize = new System.Drawing.Size(420, 100);
		}
	}
}
