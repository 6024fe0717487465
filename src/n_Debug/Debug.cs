namespace n_Debug
{
	// 内部检查记录的信息
	public static class Debug
	{
		public static string Message;
	}
	// 生成代码和载入文件时收集的错误与警告
	public static class Warning
	{
		public static string ErrorMessage;
		public static string WarningMessage;
		public static string ErrorLoadMessage;
	}
}
