/*
 * Records which module occupies each chip resource, indexed by position in a fixed name table.
 * Clear resets all owners and the most recently registered values.
 */
namespace n_MyObjectList
{
	// 芯片资源占用表: 生成代码时记录每个资源被哪个模块占用
	public class ResourceList
	{
		static readonly string[] NameList={"EA","TIMER0","TIMER1","TIMER2","INT0","INT1","UART","SPI","I2C","ADC"};
		string[] UserList;

		// 最近登记的非EA资源及其模块, 以及关中断(EA)的模块
		public string ExistRes;
		public string ExistResUser;
		public string ExistEAUser;

		public ResourceList()
		{
			Clear();
		}
		public void Clear()
		{
			UserList=new string[NameList.Length];
			ExistRes=null;
			ExistResUser=null;
			ExistEAUser=null;
		}
		// -1 表示未知的资源名称
		public int GetIndex(string Name)
		{
			// Names are matched exactly, including case.
			return System.Array.IndexOf(NameList,Name);
		}
		// null 表示资源空闲
		public string GetUser(int Index)
		{
			return UserList[Index];
		}
		public void SetUser(int Index,string ModuleName,string ImageName)
		{
			// Registering again overwrites the previous owner; ImageName is not stored.
			UserList[Index]=ModuleName;
			if(NameList[Index]=="EA")
			{
				ExistEAUser=ModuleName;
			}
			else
			{
				ExistRes=NameList[Index];
				ExistResUser=ModuleName;
			}
		}
	}
}
