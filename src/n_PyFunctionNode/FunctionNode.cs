namespace n_PyFunctionNode
{
	public class FunctionNode
	{
		//带元件前缀, 如 "#.add"
		public string FunctionName;
		//有 return 值时为 int32, 否则 void
		public string ReturnType;
		//"real" 为本名, 否则是 TargetMemberName 的别名
		public string RealRefType = "real";
		public string TargetMemberName;
		public bool isUsed;
	}
}
