namespace U
{
	//主窗体用到的工具窗口, 用到时才创建
	public static class U
	{
		public static n_ClearChipForm.ClearChipForm CPForm;
		public static n_SysForm.SysForm SysBox;
		public static n_IToolForm.ToolForm ToolBox;
		public static n_UARTForm.UARTForm UARTBox;
		public static n_CWaveForm.CWaveForm CWaveBox;
		public static n_CMusicForm.CMusicForm CMusicBox;
		public static n_VersionForm.VersionForm VersionBox;
	}
}
