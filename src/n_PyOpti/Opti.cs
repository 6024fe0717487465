/*
 * Marks every function reachable from the start function as used. Run sets the start function's
 * isUsed, then scans FunctionList by index and, for each used function, calls SetSubUsed.
 * SetSubUsed reads the callee indexes from CallList, marks each one and recurses into it.
 * Functions already marked by Deploy also count as roots. FunctionList and CallList must be filled
 * before Run.
 */
using System;

namespace n_PyOpti
{
    //优化器
    public static class Opti
    {
        public static void Init()
        {
        }
        /// <summary>
        /// Reset clears nothing, since the optimizer keeps no state of its own.
        /// </summary>
        public static void Reset()
        {
        }
        //开始优化
        public static void Run()
        {
            //从起始函数开始优化
            //检查函数在调用树中的引用情况
            int StartFunctionIndex = n_PyConfig.Config.GetStartFunction();
            //设置起始子函数为使用
            n_PyFunctionList.FunctionList.Get(StartFunctionIndex).isUsed = true;
            //设置使用的函数下的调用为使用
            for (int i = 0; i < n_PyFunctionList.FunctionList.length; i++)
            {
                // A function marked later in the scan with a lower index than the current one is
                // still covered, because SetSubUsed has already recursed into it.
                if (n_PyFunctionList.FunctionList.Get(i).isUsed == true)
                {
                    SetSubUsed(i);
                }
            }
            for (int i = 0; i < n_PyFunctionList.FunctionList.length; i++)
            {
                if (n_PyFunctionList.FunctionList.Get(i).isUsed == false)
                {
                }
            }
        }
        //设置子函数被使用
        public static void SetSubUsed(int FuncIndex)
        {
            string FuncSet = n_PyCallList.CallList.GetSubFunction(FuncIndex);
            string TrimSet;
            string[] FuncIndexstring;
            int i, FuncIndex_Value;
            TrimSet = FuncSet.Trim(' ');
            if (TrimSet != "")
            {
                // The callees form a space-separated list of indexes, so "3 7" marks functions 3
                // and 7.
                FuncIndexstring = TrimSet.Split(' ');
                for (i = 0; i < FuncIndexstring.Length; i++)
                {
                    FuncIndex_Value = int.Parse(FuncIndexstring[i]);
                    //已标为使用的函数已经或将要检查, 递归调用不再进入
                    if (n_PyFunctionList.FunctionList.Get(FuncIndex_Value).isUsed)
                    {
                        continue;
                    }
                    n_PyFunctionList.FunctionList.Get(FuncIndex_Value).isUsed = true;
                    //检查这个子函数下是否有使用到的函数
                    SetSubUsed(FuncIndex_Value);
                }
            }
        }
    }
}
