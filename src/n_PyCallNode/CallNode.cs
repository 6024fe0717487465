/*
 * A plain data record for one node: an allocation flag, a text of called function names, and one
 * used-address slot per unit. ToString renders all three as multi-line text.
 */
namespace n_PyCallNode
{
    /// <summary>
    /// 缓冲内存node数据类型
    /// </summary>
    public class CallNode
    {
        /// <summary>
        /// 是否已经分配
        /// </summary>
        public bool isMalloc;
        /// <summary>
        /// 被调用函数名
        /// </summary>
        public string CallFuncList;
        /// <summary>
        /// 使用的地址列表
        /// </summary>
        public string[] UsedAddressList;

        public CallNode()
        {
            isMalloc = false;
            CallFuncList = "";
            // The slot count is fixed from UnitList.length when the node is built and does not
            // follow later changes to that length; every slot starts as an empty string, not null.
            UsedAddressList = new string[n_PyUnitList.UnitList.length];
            for (int i = 0; i < UsedAddressList.Length; i++)
            {
                UsedAddressList[i] = "";
            }
        }

        public override string ToString()
        {
            string Show = null;
            Show = "已分配:" + isMalloc + "  子函数:<" + CallFuncList + ">\n已用空间:\n";
            for (int i = 0; i < UsedAddressList.Length; i++)
            {
                Show = Show + i + ": " + UsedAddressList[i] + "\n";
            }
            return Show;
        }
    }
}
