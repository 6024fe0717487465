/*
 * Turns the parse tree in ParseNet.NodeSet into C-like code text. Each node is a string array:
 * entry 0 is a tag such as "@函数", and the later entries hold child node or word indexes as text,
 * with "-1" for an absent child. TurnToSupperASM resets the shared state and passes 成员列表 as a
 * callback to Parse.DealWith. Each statement kind has its own method, and all of them emit text
 * through AddCode. AddCode writes to MainResult while AddMain is true and to Result otherwise; at
 * the end the two are joined, together with declarations for static variables and a begin()
 * wrapper.
 */
using System;
using System.Collections.Generic;

namespace n_PyDeploy
{
    public static class Deploy
    {
        //汇编结果
        public static string Result;
        //主函数汇编结果
        public static string MainResult;
        //添加代码到主函数汇编
        public static bool AddMain;

        //变量层次数
        public static int VarLevel;
        //场景层次数
        public static int SenceNumber;
        //函数编号
        public static int FunctionIndex;
        //当前元件名
        public static string UnitName;
        //芯片编号
        public static int ChipIndex;
        //表达式层次
        public static int ExpLevel;

        public static void TurnToSupperASM()
        {
            // FunctionIndex counts "@函数" nodes in the order they are visited, and 函数 uses it with
            // FunctionList.Get, so that order must match the order in which FunctionList was
            // filled.
            FunctionIndex = 0;
            SenceNumber = 0;

            Result = "";
            MainResult = "";
            AddMain = false;
            ChipIndex = 0;
            n_PyConfig.Config.SetChipIndex(ChipIndex);
            n_PyLabelList.LabelList.Clear();
            n_PyFunctionCodeList.FunctionCodeList.Clear();
            // These clears size their tables from FunctionList.length, so expansion must come
            // after RecordOK has recorded the functions.
            n_PyCallList.CallList.Clear();
            //查找元件名
            n_PyParse.Parse.DealWith(ref UnitName, 成员列表);
            //开始合成代码
            //declare *
            string DeclareCode = "";
            // Only Static variables get a global declaration; for example, static x and y give
            // "int32 x;\nint32 y;\n".
            for (int i = 0; i < n_PyVarList.VarList.length; i++)
            {
                if (n_PyVarList.VarList.Get(i).Static)
                {
                    DeclareCode += "int32 " + n_PyVarList.VarList.Get(i).Name + ";\n";
                }
            }
            // With declarations "int32 x;\n", MainResult "a=1;\n" and Result "int32 f()\n{\n}\n",
            // the final text is "int32 x;\nint32 _;\nvoid begin()\n{\na=1;\n}\nint32 f()\n{\n}\n".
            Result = DeclareCode + "int32 _;\nvoid begin()\n{\n" + MainResult + "}\n" + Result;
        }

        private static void 成员列表(int Index)
        {
            // VarLevel 1 makes AddCode add no tabs, because it indents by varleval minus one.
            VarLevel = 1;
            // The loop starts at 1 because entry 0 holds the node's tag; each later entry is the
            // index of a child member node, stored as text.
            for (int j = 1; j < n_PyParseNet.ParseNet.NodeSet[Index].Length; j++)
            {
                int StartIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][j]);
                //判断这个词的类型
                //元件，直接进入元件
                if (n_PyParseNet.ParseNet.NodeSet[StartIndex][0] == "@元件")
                {
                    元件(StartIndex);
                }
                else
                {
                    //编译成员函数
                    if (n_PyParseNet.ParseNet.NodeSet[StartIndex][0] == "@函数")
                    {
                        // The function's code buffer is selected before its body is compiled, and
                        // FunctionIndex moves on only after the body is compiled.
                        n_PyFunctionCodeList.FunctionCodeList.SetFunctionIndex(FunctionIndex);
                        函数(StartIndex);
                        FunctionIndex++;
                    }
                    else
                    {
                        //语句
                        //添加这条语句到主函数
                        AddMain = true;
                        语句(StartIndex, -1);
                        AddMain = false;
                    }
                }
            }
        }
        //元件
        private static void 元件(int Index)
        {
            //标号当前元件
            n_PyParse.Parse.Unit(ref UnitName, Index, 成员列表);
        }
        //函数
        private static void 函数(int Index)
        {

            //只记本函数体里的调用
            n_PyParam.Param.function_used = false;

            //第4位是形参列表标签
            //第8位是语句标号
            ExpLevel = 1;
            string Params = "";
            //编译形参列表
            int paramIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][4]);
            // Entry 4 is the parameter list node, and -1 means the function takes no parameters.
            if (paramIndex != -1)
            {
                // Reads entries 1, 3, 5 and so on as word indexes. The last-entry test puts ", "
                // after every name except the final one, so a node of length 4 with words a and b
                // gives "int32 a, int32 b".
                for (int i = 1; i < n_PyParseNet.ParseNet.NodeSet[paramIndex].Length; i += 2)
                {
                    int WordIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[paramIndex][i]);
                    string FullWord = n_PyWordList.WordList.GetWord(WordIndex);
                    if (i == (n_PyParseNet.ParseNet.NodeSet[paramIndex].Length - 1))
                    {
                        Params += "int32 " + FullWord;
                    }
                    else
                    {
                        Params += "int32 " + FullWord + ", ";
                    }
                }
            }

            // The stored FunctionName loses its first two characters. The header always declares
            // int32, whatever ReturnType holds.
            AddCode("int32 " + n_PyFunctionList.FunctionList.Get(FunctionIndex).FunctionName.Remove(0, 2)
                + "(" + Params + ")\n", VarLevel);

            //添加函数结构定义
            AddCode("{\n", VarLevel);
            // Entry 8 is the statement list node, compiled with no enclosing control, so
            // ControlIndex is -1.
            int statementSetIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][8]);
            语句列表(statementSetIndex, -1);
            //如果当前处理的函数里边使用了其他的函数
            //那么当前函数的标识符id也是要使用的
            if (n_PyParam.Param.function_used)
            {
                n_PyParam.Param.function_used = false;
                n_PyFunctionList.FunctionList.Get(FunctionIndex).isUsed = true;
            }
            AddCode("}\n", VarLevel);

        }
        //语句列表
        public static void 语句列表(int Index, int ControlIndex)
        {
            // Entry 0 is the tag, and every later entry is the index of one statement node.
            for (int i = 1; i < n_PyParseNet.ParseNet.NodeSet[Index].Length; i++)
            {
                语句(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][i]), ControlIndex);
            }
        }
        //复合语句
        public static void 复合语句(int Index, int ControlIndex)
        {
            // Entry 2 is the inner statement list, and -1 means an empty block, which emits
            // nothing.
            int statementsListIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2]);
            if (statementsListIndex != -1)
            {
                语句列表(statementsListIndex, ControlIndex);
            }
        }
        //语句
        public static void 语句(int Index, int ControlIndex)
        {
            // Any tag not listed here, including the loop and branch forms, goes to the
            // control-statement handler.
            string Type = n_PyParseNet.ParseNet.NodeSet[Index][0];
            switch (Type)
            {
                case "@标号语句":
                    标号语句(Index);
                    break;
                case "@表达式语句":
                    表达式语句(Index);
                    break;
                case "@复合语句":
                    复合语句(Index, ControlIndex);
                    break;
                case "@流程语句":
                    流程语句(Index, ControlIndex);
                    break;
                default:
                    控制语句(Index, ControlIndex);
                    break;
            }
        }
        //流程语句
        public static void 流程语句(int Index, int ControlIndex)
        {
            // Entry 1 is the content node; its tag picks the handler, and any other tag is
            // compiled as an expression with no value.
            int ContentIndex = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]);
            switch (n_PyParseNet.ParseNet.NodeSet[ContentIndex][0])
            {
                case "@跳至控制":
                    goto语句(ContentIndex);
                    break;
                case "@跳至开始控制":
                    start语句(ContentIndex, ControlIndex);
                    break;
                case "@跳至结尾控制":
                    continue语句(ContentIndex, ControlIndex);
                    break;
                case "@中断控制":
                    break语句(ContentIndex, ControlIndex);
                    break;
                case "@空语句控制":
                    空语句控制(ContentIndex, ControlIndex);
                    break;
                case "@返回控制":
                    return语句(ContentIndex);
                    break;
                default:
                    无值表达式(ContentIndex);
                    break;
            }
        }

        private static void continue语句(int Index, int ControlIndex)
        {
            // ControlIndex -1 means there is no enclosing control statement. The error is recorded
            // in ET but the text is still emitted, and the run then fails at the next ET test.
            if (ControlIndex == -1)
            {
                n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "continue语句不能独立出现");
            }
            AddCode("continue;\n", VarLevel);
        }
        private static void start语句(int Index, int ControlIndex)
        {
            if (ControlIndex == -1)
            {
                n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "start语句不能独立出现");
            }
            跳转("head_" + ControlIndex);
        }
        private static void break语句(int Index, int ControlIndex)
        {
            if (ControlIndex == -1)
            {
                n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "break语句不能独立出现");
            }
            AddCode("break;\n", VarLevel);
        }
        private static void 空语句控制(int Index, int ControlIndex)
        {
            AddCode("\n", VarLevel);
        }
        //跳转语句
        private static void goto语句(int Index)
        {
            跳转("label_" + n_PyParseNet.ParseNet.NodeSet[Index][2]);

        }
        //返回
        private static void return语句(int Index)
        {
            //未指定返回值
            if (n_PyParseNet.ParseNet.NodeSet[Index][2] == "-1")
            {
                //检查当前函数是否有返回值
                if (n_PyFunctionList.FunctionList.Get(FunctionIndex).ReturnType != "void")
                {
                    n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "return 语句缺少返回值");
                }
                AddCode("return;\n", VarLevel);
            }
            else
            {
                //已经指定了返回值表达式
                //检查当前函数是否有返回值
                string ret_type = n_PyFunctionList.FunctionList.Get(FunctionIndex).ReturnType;
                if (ret_type == "void")
                {
                    n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "return 语句所在的函数未定义返回值");
                }
                // When 表达式 returns null, nothing is emitted for this return.
                string expcode = n_PyExpression.Expression.表达式(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][2]));
                if (expcode == null)
                {
                    return;
                }
                AddCode("return " + expcode + ";\n", VarLevel);
            }
        }

        //标号语句
        private static void 标号语句(int Index)
        {
            //查找这个词
            //检查是否已经存在这个标号
            string word = n_PyWordList.WordList.GetWord(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]));
            // For FunctionIndex 2 and the word L, LabelName is "f_goto_2_L". The existence check
            // uses the word and the function index, so the same label may appear once in each
            // function.
            string LabelName = "f_goto_" + FunctionIndex + "_" + word;
            if (n_PyLabelList.LabelList.isExist(word, FunctionIndex))
            {
                n_PyET.ET.WriteParseError(int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]), "标号已经定义: " + word);
            }
            else
            {
                n_PyLabelNode.LabelNode LN = new n_PyLabelNode.LabelNode(word, LabelName, VarLevel, FunctionIndex);
                n_PyLabelList.LabelList.Add(LN);
                // The stored LabelNode carries LabelName and VarLevel, but the emitted label uses
                // the bare word.
                AddCode(word + ":" + "\n", VarLevel);
            }

        }
        //表达式语句
        private static void 表达式语句(int Index)
        {
            int EXP_index = int.Parse(n_PyParseNet.ParseNet.NodeSet[Index][1]);
            // ExpLevel is reset to 0 before each top-level expression. A statement expression gets
            // ";" added, and a valueless expression under 流程语句 gets only a newline.
            ExpLevel = 0;
            string code = n_PyExpression.Expression.表达式(EXP_index);
            AddCode(code + ";\n", VarLevel);
        }
        //无值表达式
        public static void 无值表达式(int Index)
        {
            ExpLevel = 0;
            string code = n_PyExpression.Expression.表达式(Index);
            AddCode(code + "\n", VarLevel);
        }
        //控制语句
        private static void 控制语句(int Index, int ControlIndex)
        {
            //运行相应控制状态机
            n_PyControlSence.ControlSence.控制语句(Index, ControlIndex);
        }
        //机器指令跳转
        public static void 跳转(string Label)
        {
        }

        //添加代码
        //code:代码
        //varleval:缩进层次
        public static void AddCode(string code, int varleval)
        {

            //没汇编的高级语言代码
            string CodeSen = "";
            // The indent is varleval minus one tabs, so 3 gives two tabs and 1 or less gives none.
            for (int i = 0; i < varleval - 1; i++)
            {
                CodeSen += "\t";
            }
            CodeSen += code;
            // AddMain picks the target, so top-level statements collect in MainResult while
            // function text collects in Result.
            if (AddMain == true)
            {
                MainResult = MainResult + CodeSen;
            }
            else
            {
                Result = Result + CodeSen;
            }
        }
    }
}
