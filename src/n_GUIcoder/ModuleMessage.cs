namespace n_GUIcoder
{
	// 模块说明文件 extend_<语言>.txt 的内容
	public class ModuleMessage
	{
		public string Language;
		public string InnerName;
		public string UserName;
		public string ModuleMes;
		public MemberMes[] MemberMesList;
	}
	public class MemberMes
	{
		public string InnerName;
		public string UserName;
		public string Type;
		public string Mes;
	}
}
