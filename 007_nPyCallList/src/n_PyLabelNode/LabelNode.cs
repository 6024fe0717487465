namespace n_PyLabelNode
{
	public class LabelNode
	{
		public string Word;
		public string LabelName;
		public int VarLevel;
		public int FunctionIndex;

		public LabelNode(string vWord, string vLabelName, int vVarLevel, int vFunctionIndex)
		{
			Word = vWord;
			LabelName = vLabelName;
			VarLevel = vVarLevel;
			FunctionIndex = vFunctionIndex;
		}
	}
}
