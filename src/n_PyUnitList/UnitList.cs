/*
 * Unit list behind static accessors, and Init must run before the others. GetIndex returns the
 * first unit with that name or -1. Get throws on an index outside 0 to length - 1.
 */
using System;
using System.Collections.Generic;
using n_PyUnit;

namespace n_PyUnitList
{
	public static class UnitList
	{
		static List<Unit> NodeSet;

		public static int length { get { return NodeSet.Count; } }

		public static void Init()
		{
			NodeSet = new List<Unit>();
		}
		public static void Clear()
		{
			NodeSet.Clear();
		}
		public static void Add(Unit u)
		{
			NodeSet.Add(u);
		}
		public static int GetIndex(string Name)
		{
			return NodeSet.FindIndex(u => u.UnitName == Name);
		}
		public static Unit Get(int Index)
		{
			return NodeSet[Index];
		}
	}
}
