/*
 * Keeps one StringBuilder of instructions per recorded function and writes each instruction one
 * call late. AddCode holds the newest instruction in LastIns and appends the previous one, with a
 * newline, to the buffer of the function currently selected by SetFunctionIndex. Clear sizes the
 * buffers from FunctionList.length, so it must run after functions are recorded.
 */
using System;
using System.Text;

namespace n_PyFunctionCodeList
{
    /// <summary>
    /// 代码链的管理类
    /// </summary>
    public static class FunctionCodeList
    {
        public static string LastIns;
        static int FunctionIndex = 0; 
        static StringBuilder[] NodeSet;

        public static void Clear()
        {
            LastIns = null;
            NodeSet = new StringBuilder[n_PyFunctionList.FunctionList.length];
            for (int i = 0; i < NodeSet.Length; i++)
            {
                NodeSet[i] = new StringBuilder("");
            }
        }
        /// <summary>
        /// 设置对哪个函数写代码
        /// </summary>
        /// <param name="FuncIndex"></param>
        public static void SetFunctionIndex(int FuncIndex)
        {
            FunctionIndex = FuncIndex;
        }

        public static void AddCode(string instruction)
        {
            // AddCode("a") then AddCode("b") leaves "a\n" in the buffer with "b" still pending. A
            // pending instruction lands in whichever function is selected when the next call
            // arrives.
            if (LastIns != null)
            {
                NodeSet[FunctionIndex].Append(LastIns);
                NodeSet[FunctionIndex].Append("\n");
            }
            LastIns = instruction;
        }
    
        public static string GetCode(int FuncIndex)
        {
            // TrimEnd removes every trailing newline, so the result does not end with one.
            return NodeSet[FuncIndex].ToString().TrimEnd('\n');
        }

        public static string ShowCode()
        {
            StringBuilder AllCode = new StringBuilder("");
            for (int i = 0; i < NodeSet.Length; i++)
            {
                AllCode.Append(NodeSet[i]);
            }
            return AllCode.ToString();
        }
    }
}
