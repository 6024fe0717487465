/*
 * Keeps one string per recorded function, each set to empty by Clear. Clear sizes the array from
 * FunctionList.length, so it must run after functions are recorded. GetSubFunction returns the
 * entry at Index without checking the range.
 */
using System;

namespace n_PyCallList
{
    //函数调用子树
    public static class CallList
    {
        /// <summary>
        /// 各个函数依赖树状
        /// </summary>
        static string[] FunctionCallList;

        public static void Clear()
        {
            FunctionCallList = new string[n_PyFunctionList.FunctionList.length];
            for (int i = 0; i < FunctionCallList.Length; i++)
            {
                FunctionCallList[i] = "";
            }
        }

        public static string GetSubFunction(int Index)
        {
            return FunctionCallList[Index];
        }
    }
}
