/*
 * A label entry; of the four constructor arguments, only the word and the function index are kept.
 */
namespace n_PyLabelNode
{
	public class LabelNode
	{
		public string Word;
		public int FunctionIndex;

		public LabelNode(string vWord, string vLabelName, int vVarLevel, int vFunctionIndex)
		{
			Word = vWord;
			FunctionIndex = vFunctionIndex;
		}
	}
}
