using System.Text.RegularExpressions;

namespace n_protocolEXPForm
{
	/// <summary>
	/// Edits a protocol value: a list of numbers, returned as one word "@WORD [1,2,3]", which the
	/// code generator emits as a uint32 table.
	/// </summary>
	public class protocolEXPForm : n_TextForm.TextForm
	{
		public protocolEXPForm()
		{
			Text = "协议数据 (用逗号分隔的数值)";
		}

		public new string Run(string Value)
		{
			string s = base.Run(Value == null ? "" : Value.Trim('[', ']'));
			if (s == null) return null;
			return "@WORD [" + Regex.Replace(s, @"\s", "") + "]";
		}
	}
}
