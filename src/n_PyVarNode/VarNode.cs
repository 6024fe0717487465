/*
 * Plain record set once by its constructor; FunctionIndex and Static are passed separately, so
 * callers keep them consistent.
 */
namespace n_PyVarNode
{
	//变量: 静态变量的函数序号为 -1
	public class VarNode
	{
		public string Name;
		public int FunctionIndex;
		//定义处的节点
		public int Location;
		public bool Static;

		public VarNode(string vName, int vFunctionIndex, int vLocation, bool vStatic)
		{
			Name = vName;
			FunctionIndex = vFunctionIndex;
			Location = vLocation;
			Static = vStatic;
		}
	}
}
