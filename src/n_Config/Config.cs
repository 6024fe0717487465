namespace n_Config
{
	public static class Config
	{
		// 生成代码中载入模块驱动的指令
		public const string LOAD="#include";
		// 保存路径中模块库的前缀记号 (一个不含空格的词), 读入时忽略
		public const string PathPre_ModuleLib="LIB";
	}
}
