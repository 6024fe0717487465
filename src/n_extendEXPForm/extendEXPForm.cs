namespace n_extendEXPForm
{
	/// <summary>
	/// Chooser for a music, bitmap, font or time variable ("@VAR name"), or for a storage place
	/// ("?memory": "@WORD 默认" or "@WORD #.code", the program memory).
	/// </summary>
	public class extendEXPForm : n_scommonEXPForm.scommonEXPForm
	{
		public string Run(string NeedType)
		{
			Clear(null);
			if (NeedType == "?memory") {
				Add("@WORD 默认", "默认");
				Add("@WORD #.code", "程序存储区 #.code");
			}
			else AddVars(NeedType.Substring(1), false);
			return Choose();
		}
	}
}
