/*
 * Turns expression nodes of the parse tree into C-style text. 表达式 reads the tag in child 0 of a
 * node and hands it to a handler; handlers call back into 表达式 for their sub-expressions and join
 * the parts with single spaces. A null from an operand makes the binary, unary and call handlers
 * return null at once. Handlers share Deploy's static state: they raise ExpLevel, and an "="
 * assignment reads AddMain and FunctionIndex to decide whether its target becomes a new static or
 * local entry in VarList. A call sets Param.function_used, which lets Deploy mark the enclosing
 * function as used.
 */
using System;
using System.Collections.Generic;
namespace n_PyExpression
{
    /// <summary>
    /// Turns expression nodes into C-style text; null means an error was reported and must travel
    /// upward unchanged.
    /// </summary>
    public static class Expression
    {
        /// <summary>
        /// 返回当前节点推导的表达式
        /// </summary>
        /// <param name="Index">语法树</param>
        /// <returns>推导式</returns>
        public static string 表达式(int Index)
        {
            // Every node handler raises ExpLevel, and nothing lowers it, so it measures how deep
            // and how far the walk has gone from the statement start.
            n_PyDeploy.Deploy.ExpLevel++;
            // Starting at null means an unknown tag, reported through ShowError, hands null to the
            // caller.
            string ret_exp = null;
            // Child 0 of each node is its tag; the other children are node or word indexes stored
            // as strings, so they pass through int.Parse.
            switch (n_PyParseNet.ParseNet.NodeSet[Index][0])
            {
                case "@括号运算":
                    ret_exp = 括号运算(Index);
                    break;
                case "@双目运算符":
                    ret_exp = 双目运算(Index);
                    break;
                case "@单目运算":
                    ret_exp = 单目运算(Index);
                    break;
                case "@函数调用":
                    ret_exp = 函数调用(Index);
                    break;
                case "@变量":
                    ret_exp = 变量(Index);
                    break;
                case "@表达式":
                    //分析表达式
                    ret_exp = 表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]));
                    break;
                default:
                    n_PyET.ET.ShowError("<Expression.cs表达式> 未定义的运算项: " + n_PyParseNet.ParseNet.NodeSet[Index][0]);
                    break;
            }
            return ret_exp;
        }
        /// <summary>
        /// 一对括号推导
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 括号运算(int Index)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            return "(" + 表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2])) + ")";
        }
        /// <summary>
        /// 双目运算表达式
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 双目运算(int Index)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            string OPT_Op;
            // Child 1 is the left operand, child 2 the operator word and child 3 the right
            // operand.
            int OPT_index = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2]);
            OPT_Op = n_PyWordList.WordList.GetWord(OPT_index);
            // The left side is built first, so the ExpLevel it adds is already counted when the
            // right side, a call for example, is handled.
            string left_exp = 表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]));
            string right_exp = 表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][3]));
            // Both sides are walked before this check, so errors in either side are reported
            // before null is returned.
            if (left_exp == null || right_exp == null)
            {
                return null;
            }
            string var_type = "";

            //申请空间
            if (n_PyParseNet_inside.WordType.isIdentifier(left_exp) && OPT_Op == "=")
            {
                // A bare identifier on the left of "=" may declare a variable. CanDefineStatic
                // must pass in every case. In top-level code (AddMain) the name becomes a static;
                // inside a function it becomes a local only if CanDefineLocal also allows it for
                // the current function index.
                if (n_PyVarList.VarList.CanDefineStatic(left_exp) && (n_PyDeploy.Deploy.AddMain || n_PyVarList.VarList.CanDefineLocal(n_PyDeploy.Deploy.FunctionIndex, left_exp)))
                {
                    //赋值就是申请l为变量，r为值
                    //申请空间
                    if (n_PyDeploy.Deploy.AddMain)
                    {
                        //申请静态空间
                        n_PyVarList.VarList.Add(new n_PyVarNode.VarNode(left_exp, -1, int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), true));
                    }
                    else
                    {
                        //申请栈空间
                        n_PyVarList.VarList.Add(new n_PyVarNode.VarNode(left_exp, n_PyDeploy.Deploy.FunctionIndex, int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), false));
                        // Statics are declared up front by Deploy, so only a local gets the
                        // prefix, e.g. "y = 1" inside a function is written as "int32 y = 1".
                        var_type = "int32 ";
                    }
                }
            }

            // Script words for logic become C operators, for example "a and b" becomes "a && b".
            if (OPT_Op == "and")
            {
                OPT_Op = "&&";
            }
            if (OPT_Op == "or")
            {
                OPT_Op = "||";
            }
            // The type prefix appears only on a declaring assignment; other operators give "left
            // op right".
            return var_type + left_exp + " " + OPT_Op + " " + right_exp;
        }
        /// <summary>
        /// 单目运算表达式
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 单目运算(int Index)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            string OPT_Op;

            // Child 1 is the operator node and child 2 the operand.
            int OPT_index = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]);
            // A leading parenthesised type is a cast; basic types are mapped through
            // Parse.GetType.
            if (n_PyParseNet.ParseNet.NodeSet[OPT_index][0] == "@前括号运算")
            {
                //强制类型转换
                string type1;
                // In a cast node, child 2 is the node of the type.
                int quoinidex = int.Parse(n_PyParseNet.ParseNet.NodeSet[OPT_index][2]);
                if (n_PyParseNet.ParseNet.NodeSet[quoinidex][0] == "@基本变量类型")
                {
                    // A basic type is resolved relative to the current unit; a null here drops the
                    // whole unary expression before its operand is walked.
                    type1 = n_PyParse.Parse.GetType(n_PyDeploy.Deploy.UnitName, quoinidex);
                    if (type1 == null)
                    {
                        return null;
                    }
                    OPT_Op = "(" + type1 + ")";
                }
                else
                {
                    OPT_Op = "(" + n_PyWordList.WordList.GetWord(quoinidex) + ")";
                }
            }
            else
            {
                OPT_Op = n_PyWordList.WordList.GetWord(OPT_index);
            }
            // The operand is built only after the operator, so a failed cast type never walks it.
            string exp = 表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2]));
            if (exp == null)
            {
                return null;
            }
            // For example "not x" becomes "! x".
            if (OPT_Op == "not")
            {
                OPT_Op = "!";
            }
            // A cast to type T on operand x gives "(T) x"; "-" on y gives "- y".
            return OPT_Op + " " + exp;
        }
        /// <summary>
        /// 变量右向表达式
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 变量(int Index)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            // Child 1 is the base-unit word, or -1 when none is given; child 2 is the variable
            // word.
            int BaseUnitWordID = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]);
            int VarWordID = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2]);
            int VarListIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][3]);
            string[] VarList = n_PyParseNet.ParseNet.NodeSet[VarListIndex];
            //保存查找结果
            string Value = null;

            //获取表达式中的可能常量表达式
            string Text = n_PyWordList.WordList.GetWord(VarWordID);
            string varName = null;
            //变量使用元件引用符指定基名称表名
            if (BaseUnitWordID != -1)
            {
                // An explicit base-unit reference uses the "#." prefix instead of the current
                // unit's name.
                varName = "#." + Text;
            }
            else
            {
                // Without a base unit the word is qualified by the current unit, so unit "m" and
                // word "led" give "m.led".
                varName = n_PyDeploy.Deploy.UnitName + "." + Text;
            }
            //尝试当作元件名获取
            if (n_PyUnitList.UnitList.GetIndex(varName) != -1)
            {
                return varName;
            }
            else
            {
                //尝试当作终结词获取
                Value = 终结词(VarWordID, BaseUnitWordID);
                //尝试不成功
                if (Value == null)
                {
                    return null;
                }
                else
                {
                    //针对bit的映射
                    if (Text == "True")
                    {
                        // Script booleans become lowercase C literals, e.g. "True" becomes "true".
                        Text = "true";
                    }
                    if (Text == "False")
                    {
                        Text = "false";
                    }
                    return Text;
                }
            }
        }
        /// <summary>
        /// 元件引用
        /// </summary>
        /// <param name="BaseUnitName"></param>
        /// <param name="VarIndex"></param>
        /// <returns></returns>
        private static string 元件引用(string BaseUnitName, int VarIndex)
        {

            n_PyDeploy.Deploy.ExpLevel++;
            //构造合法的静态数据名称
            string VarName = BaseUnitName + "." + 获取表达式中的单名称(VarIndex);
            int index;

            index = n_PyVarList.VarList.GetStaticIndex(VarName);
            if (index != -1)
            {
                //设置表达式定位
                n_PyVarList.VarList.Get(index).Location = VarIndex;
            }
            //错误
            n_PyET.ET.WriteParseError(VarIndex, "<元件引用> 未知操作数: " + BaseUnitName + " : " + VarName);
            return null;
        }
        /// <summary>
        /// 终结词
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 终结词(int Index, int AIndex)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            string Complex = n_PyWordList.WordList.GetWord(Index);
            //处理常量
            if (n_PyConstString.ConstString.isValue(Complex))
            {
                string WordValueType = null;
                return n_PyConstString.ConstString.GetValue(ref WordValueType, Complex, Index);
            }
            else
                return Complex;
        }
        /// <summary>
        /// 函数调用
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 函数调用(int Index)
        {
            n_PyDeploy.Deploy.ExpLevel++;
            //实参的推导会提高层次, 先记下调用本身的层次
            int CallLevel = n_PyDeploy.Deploy.ExpLevel;

            //函数被调用了
            n_PyParam.Param.function_used = true;

            //分析函数调用
            int NameListIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]);
            //保存查找结果
            string Value = null;
            //已知function_name是一个函数名组表达式
            int NameWordIndex = -1;
            // GetMemberNames resolves the call's name list relative to the current unit and fills
            // Value with the recorded function name.
            n_PyParse.Parse.GetMemberNames(n_PyDeploy.Deploy.UnitName, NameListIndex, ref Value, ref NameWordIndex);

            //分析实参列表
            //编写表达式
            //写实参
            int ParamListIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][3]);
            string ParamSet = "";

            // A list index of -1 means no arguments, giving text such as "f()".
            if (ParamListIndex != -1)
            {
                string[] NodeStrings = n_PyParseNet.ParseNet.NodeSet[ParamListIndex];
                // Arguments sit at odd positions with separators between them, so the step is 2.
                for (int i = 1; i < NodeStrings.Length; i += 2)
                {
                    string exp = 表达式(int.Parse(NodeStrings[i]));
                    if (exp == null)
                    {
                        // The first failing argument drops the whole call, and later arguments are
                        // not walked.
                        return null;
                    }


                    // With arguments a and b the node has length 4: i = 1 appends "a, ", and i = 3
                    // is the last, which appends "b", giving "a, b".
                    if (i == NodeStrings.Length - 1)
                    {
                        ParamSet += exp;
                    }
                    else
                    {
                        ParamSet += exp + ", ";
                    }
                }
            }
            //合成调用表达式
            string exp_out;
            //去掉调用名的前缀
            Value = Value.Remove(0, 2);
            exp_out = Value + "(" + ParamSet + ")";
            //语句层的调用把返回值赋给占位变量
            // A call met directly under an expression statement gives ExpLevel 3: one from the
            // statement, one from the expression and one from the call. Its result is then
            // assigned to "_".
            if (CallLevel == 3)
            {
                return "_ = " + exp_out;
            }
            else
            {
                // A nested call returns the same text as exp_out, without the assignment.
                return Value + "(" + ParamSet + ")";
            }
        }
        /// <summary>
        /// 获取分满表达式的单词
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        private static string 获取表达式中的单名称(int Index)
        {
            string type = n_PyParseNet.ParseNet.NodeSet[Index][0];
            //表达式已经分满
            if (type == "@终结词")
            {
                // The word is read with the node's own index.
                return n_PyWordList.WordList.GetWord(Index);
            }
            else
            {
                // Any non-terminal node is reported through ShowError and gives null.
                n_PyET.ET.ShowError("<获取表达式中的单名称> 发现非终结词");
                return null;
            }
        }
    }
}
