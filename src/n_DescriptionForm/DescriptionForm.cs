using n_GUIcoder;
using n_GUIset;
using n_MesPanel;
using n_MyFileObject;

namespace n_DescriptionForm
{
	/// <summary>
	/// Shows a module's description (its text and each member's text) in the module's language.
	/// </summary>
	public class DescriptionForm : n_TextForm.TextForm
	{
		public DescriptionForm()
		{
			Text = "组件说明";
			T.ReadOnly = true;
		}

		public void Run(MyFileObject owner)
		{
			ModuleMessage mm = owner.mm[owner.GetLIndex()];
			if (mm == null) {
				Run("此组件没有说明");
				return;
			}
			string s = mm.UserName + ":\r\n" + mm.ModuleMes.Replace("\n", "\r\n");
			foreach (MemberMes m in mm.MemberMesList) {
				if (m.UserName.StartsWith("OS_")) continue;
				s += "\r\n\r\n" + m.UserName + ":\r\n" + m.Mes.Replace("\n", "\r\n");
			}
			Run(s);
		}

		/// <summary>
		/// Height of the description popup at the given width, laid out as the canvas draws it: a
		/// 25-pixel title row over the wrapped text for the module and for each shown member.
		/// </summary>
		public static int SearchHeight(ModuleMessage mm, int Width)
		{
			int h = 25 + (int)GUIset.mg.MeasureString(mm.ModuleMes, MesPanel.extendFont, Width - 50).Height;
			foreach (MemberMes m in mm.MemberMesList) {
				if (m.UserName.StartsWith("OS_")) continue;
				h += 25 + (int)GUIset.mg.MeasureString(m.Mes, MesPanel.extendFont, Width - 50).Height;
			}
			return h + 10;
		}
	}
}
