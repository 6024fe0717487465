/*
 * Record clears UnitList and adds one unit, so index 0 is its only entry.
 */
using n_PyUnitList;

namespace n_PyUnit
{
	//元件; 本语言只有源文件这一个元件, 名为 #
	public class Unit
	{
		public string UnitName;

		public static void Record()
		{
			UnitList.Clear();
			UnitList.Add(new Unit { UnitName = "#" });
		}
	}
}
