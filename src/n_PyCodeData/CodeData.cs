/*
 * Keeps one StringBuilder of code text per chip, plus a current chip index that picks the buffer
 * Add appends to and GetSeg reads. Show joins every buffer, each followed by a dashed separator
 * line. Reset must run first to allocate the buffers, and SetChipIndex must follow it, because
 * Reset leaves no chip selected.
 */
using System;
using System.Linq;
using System.Text;

namespace n_PyCodeData
{
    /// <summary>
    /// 代码段管理器
    /// </summary>
    public static class CodeData
    {
        /// <summary>
        /// 每个芯片对应一个代码段缓冲
        /// </summary>
        static System.Text.StringBuilder[] CodeDataSet;
        static int ChipIndex;
        /// <summary>
        /// 记录是否进行过插入操作
        /// </summary>
        public static bool isChanged = false;
        /// <summary>
        /// 这个总大小
        /// </summary>
        public static int TotalByteNumber = 0;
        /// <summary>
        /// 复位代码段节点
        /// </summary>
        public static void Reset(int ChipNumber)
        {
            CodeDataSet = new StringBuilder[ChipNumber];
            for (int i = 0; i < CodeDataSet.Length; i++)
            {
                CodeDataSet[i] = new System.Text.StringBuilder("");
            }
            // -1 means no chip is selected; calling Add or GetSeg before SetChipIndex indexes the
            // array at -1 and throws IndexOutOfRangeException.
            ChipIndex = -1;
            isChanged = false;
        }

        public static void SetChipIndex(int Index)
        {
            ChipIndex = Index;
        }

        public static string GetSeg()
        {
            return CodeDataSet[ChipIndex].ToString();
        }

        public static void Add(string Data)
        {
            // Each entry gets its own newline, so Add("a") then Add("b") leaves "a\nb\n" in the
            // selected buffer.
            CodeDataSet[ChipIndex].Append(Data + "\n");
        }

        public static string Show()
        {
            string Data = "";
            for (int i = 0; i < CodeDataSet.Length; i++)
            {
                Data += CodeDataSet[i] + "\n" + "---------------------------------------------\n";
            }
            return Data;
        }
    }
}
