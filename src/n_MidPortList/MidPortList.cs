/*
 * Stores each wire's middle points as a point list addressed by an integer index. Deleted indexes
 * become null and are reused by AddList.
 */
using System.Collections.Generic;

namespace n_MidPortList
{
	//导线中间点列表: 每条导线一个点表, 端口用序号引用 (Port.MidPortIndex), null 为空闲序号
	public class MidPortList
	{
		List<List<MidPort>> Lists = new List<List<MidPort>>();

		//新建一个点表, 返回它的序号
		public int AddList()
		{
			// A freed slot is reused before the list grows; for example, after Delete(1) on lists
			// 0..2, the next AddList returns 1.
			int i = Lists.IndexOf(null);
			if (i == -1) {
				i = Lists.Count;
				Lists.Add(null);
			}
			Lists[i] = new List<MidPort>();
			return i;
		}
		//载入文件时占用指定的序号
		public void SetList(int list)
		{
			while (Lists.Count <= list) Lists.Add(null);
			// The loop above pads with null slots so the index exists; a list already at that
			// index is replaced by an empty one.
			Lists[list] = new List<MidPort>();
		}
		public void AddPort(int list, float x, float y)
		{
			Lists[list].Add(new MidPort(x, y));
		}
		public int GetLength(int list)
		{
			return Lists[list].Count;
		}
		public MidPort GetPoint(int list, int i)
		{
			return Lists[list][i];
		}
		public void Delete(int list)
		{
			Lists[list] = null;
		}
		//导线主从两端交换后, 中间点要倒过来
		public void Swap(int list)
		{
			Lists[list].Reverse();
		}
	}
}
