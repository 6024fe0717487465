/*
 * Stores function nodes in a fixed array of 1000 entries, with a dictionary that maps each
 * FunctionName to its array index. Init allocates both, and Clear empties the dictionary and sets
 * length back to zero. GetIndex resolves a name by direct lookup first, then by rebuilding
 * "unit.name" with the unit's recorded name. It then follows TargetMemberName links until it
 * reaches a node whose RealRefType is "real".
 */
using System;
using System.Collections.Generic;
using n_PyUnitList;
using n_PyFunctionNode;

namespace n_PyFunctionList
{
    /// <summary>
    /// 函数表链
    /// </summary>
    public static class FunctionList
    {
        static Dictionary<string, int> NodeDic;
        static FunctionNode[] NodeSet;
        public static int length;

        public static void Init()
        {
            // Capacity is fixed at 1000, and Add throws IndexOutOfRangeException once length
            // reaches it.
            NodeSet = new FunctionNode[1000];
            NodeDic = new Dictionary<string, int>();
        }

        public static void Clear()
        {
            length = 0;
            NodeDic.Clear();
        }

        public static string Show()
        {
            string info = "";
            for (int i = 0; i < length; i++)
            {
                info += i + " " + NodeSet[i] + "\n";
            }
            return info;
        }

        public static void Add(FunctionNode f)
        {
            // Dictionary.Add throws ArgumentException for a name already present; this happens
            // before the node is stored, so length is unchanged.
            NodeDic.Add(f.FunctionName, length);
            NodeSet[length] = f;
            length++;
        }
        /// <summary>
        /// 获取函数索引
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static int GetDirectIndex(string Name)
        {
            if (NodeDic.ContainsKey(Name))
            {
                return NodeDic[Name];
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取表面索引
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static int GetSurfaceIndex(string Name)
        {
            //直接找
            int Index = GetDirectIndex(Name);
            //如果没找到
            if (Index == -1)
            {
                //检查是否在另外的文件中
                //分离文件名
                int rangeIndex = Name.LastIndexOf(".");
                // Splits "unit.name" at the last dot; SudName keeps the dot, for example "a.b.f"
                // gives "a.b" and ".f". A name with no dot names no other file.
                if (rangeIndex == -1)
                {
                    return -1;
                }
                string UnitName = Name.Remove(rangeIndex);
                string SudName = Name.Remove(0, rangeIndex);
                //查找基文件
                int BaseUnitIndex = n_PyUnitList.UnitList.GetIndex(UnitName);
                if (BaseUnitIndex == -1)
                {
                    return BaseUnitIndex;
                }
                //查找这个文件下有没有这个函数
                string CalName = n_PyUnitList.UnitList.Get(BaseUnitIndex).UnitName + SudName;
                Index = GetDirectIndex(CalName);
            }
            //返回为索引
            return Index;
        }

        public static int GetIndex(string Name)
        {
            //如果名空
            if (Name == null)
            {
                return -1;
            }

            int RealIndex = GetSurfaceIndex(Name);

            //如果没找到
            if (RealIndex == -1)
            {
                return RealIndex;
            }
            else if (NodeSet[RealIndex].RealRefType == "real")
            {
                return RealIndex;
            }
            //基成员不是本名
            else
            {
                //一层一层找
                return GetIndex(NodeSet[RealIndex].TargetMemberName);
            }
        }

        public static FunctionNode Get(int Index)
        {
            return NodeSet[Index];
        }
    }
}
