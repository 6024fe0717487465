/*
 * Turns the chip's module list and its chain of graphical instructions into source text for the
 * build. ConvertCode is the entry point: it resets the shared static accumulators, then lets each
 * hardware and UI module add its declarations. It then appends the shared resource blocks, the
 * client GUI and the OS code, in that order. AddBoxCode builds the header of defines from the
 * control module's image name. ConvertOneMyInsForPython walks a linked instruction chain and
 * writes it out as indented Python, with AddInsSim adding a trace line before each instruction
 * when SimulateMode is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using n_MyObjectList;
using n_EXP;
using n_HardModule;
using n_UIModule;
using n_MyIns;
using n_AVRdude;
using n_FuncIns;
using n_WaitIns;
using n_ForeverIns;
using n_LoopIns;
using n_WhileIns;
using n_MyFileObject;
using n_EventIns;
using n_IfElseIns;
using n_ElseIns;
using n_CondiEndIns;
using n_UserFunctionIns;
using n_OS;

namespace n_GUIcoder
{
    //----------单芯片GUI{0}工程生成使用
    public static partial class GUIcoder
	{
        //-----------------转换所有带线编程指令----------------
        static String ConvertOneMyInsForPython(int ChipIndex, MyIns m)
        {
            // Stays null if the chain is empty, so an empty chain returns null rather than an
            // empty string.
            string code = null;
            var Tab = "\t";


            //	a.1. 如果是用户指令，只可能时函数定义
            //  a.2. 如果是事件,
            //	b. 递归添加一行指令，到达函数完毕为止
            //	c. 进入下一行

            for (; m != null; )
            {
                // The chain is followed through NextIns. Block openers add one tab to Tab,
                // CondiEndIns removes one, and ElseIns removes one and then adds it back, so
                // Python indentation tracks the block nesting.
                if ( m is UserFunctionIns)
                {
                    var n = (UserFunctionIns)m;
                    code += n.GetFuncDefinePython() + "\n";
                    // Indentation is reset to one tab at a function definition, whatever nesting
                    // was left from earlier instructions.
                    Tab = "\t";
                    //用户指令，挪到主函数起始
                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if (m is EventIns)
                {
                    var n = (EventIns)m;
                    // The event text goes into the comment as it is, while the def name is the
                    // event entry passed through GetPinYin.
                    code += "# 当事件：" + n.EventEntry + " 成立则执行以下代码\n";
                    code += "def ";
                    code += GetPinYin(n.EventEntry);



                    code += "():\n";
                    Tab = "\t";

                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }

                //a.不算表达式的函数
                else if ( m is FuncIns)
                {
                    var myFunc = (FuncIns)m;

                    // The simulation trace line comes before the expression line, at the same
                    // indentation.
                    code += AddInsSim(Tab, ChipIndex, m);

                    code += Tab + myFunc.MyEXP.GetExpCode() + "\n";

                    m = m.NextIns;
                }
                //代表循环测试的指令
                else if (m is WaitIns)
                {
                    var n = (WaitIns)m;
                    // A wait becomes a Python busy loop that re-evaluates the expression until it
                    // is true.
                    code += AddInsSim(Tab, ChipIndex, m);

                    //根据运行方法，直接在前添加一行
                    code += Tab + "while not (" + n.MyEXP.GetExpCode() +"): pass\n";
                    m = m.NextIns;

                }
                else if (m is ForeverIns)
                {
                    ForeverIns n = (ForeverIns)m;

                    // The header uses the current indentation and only the body gets the extra
                    // tab, so the trace line lands inside the loop.
                    code += Tab + "while True:\n";
                    Tab += "\t";

                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if ( m is LoopIns)
                {
                    LoopIns n = (LoopIns)m;


                    // The expression gives the repeat count for range, and the loop variable is
                    // always named n.
                    code += Tab + "for n in range(" + n.MyEXP.GetExpCode() + "):\n";
                    Tab += "\t";



                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if (m is WhileIns)
                {
                    var n = (WhileIns)m;


                    code += Tab + "while " + n.MyEXP.GetExpCode() + ":\n";
                    Tab += "\t";


                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if (m is IfElseIns)
                {
                    var n = (IfElseIns)m;

                    //----- Tab 输出后 加大
                    code += Tab + "if " + n.MyEXP.GetExpCode() + ":\n";
                    Tab += "\t";

                    //1. 括号 -- if	(表达式) {;}

                    code += AddInsSim(Tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if (m is CondiEndIns)
                {
                    // The trace line is written at the inner indentation, before the block's
                    // indentation is removed.
                    code += AddInsSim(Tab, ChipIndex, m);


                    //Tab需要修改，然后在下次Tab时处理
                    if (Tab.Length > 0) Tab = Tab.Remove(0, 1);
                    else n_Debug.Warning.ErrorMessage = "用户您好, 刚刚捕获了一个小小的软件异常, 应该不会影响您的后续操作.";
                    // After the dedent, a line with just the new indentation is written to close
                    // off the block.
                    code += Tab + "\n";

                    //	1. 括号结束不会带着 } 末尾
                    m = m.NextIns;
                }
                else if (m is ElseIns)
                {
                    var n = (ElseIns)m;

                    //----- Tab 输出，立刻减小，接着加大
                    Tab = Tab.Remove(0, 1);
                    // The tab is removed before the header so else lines up with its if; the body
                    // then gets the tab back.
                    code += Tab + "else :\n";
                    Tab += "\t";

                    code += AddInsSim(Tab, ChipIndex, m);

                    //	1. 括号结束不会带着 } 末尾
                    m = m.NextIns;
                }
                else
                {
                    // An unknown instruction type stops conversion, and null is returned in place
                    // of the partly built code.
                    MessageBox.Show("<ConvertOneMyIns> 未知的指令: " + m.GetType());
                    return null;
                }
            }

            return code;
        }

        //在编译代码前，根据情况生成设计器 所需的 代码
        static string AddInsSim(string Tab, int ChipIndex, MyIns m)
        {
            if (SimulateMode)
            {
                // The argument is derived from the instruction index, e.g. Index 3 gives 3*65536+2
                // = 196610. Outside simulation this method returns null, and adding null to a
                // string adds nothing.
                return Tab + "OS" + ChipIndex + ".REMO_ModuleWrite( " + (m.Index * 0x10000 + 2).ToString() + ", 2 );\n";
            }
            else return null;
        }

        /// <summary>
        /// 局部变量的定义
        /// </summary>
        /// <returns></returns>
        private static string LocalVarDefine()
        {
            // Returns the same six declarations on every call, with no dependence on the project.
            string code = "";


            code += "int32 D1;\n";
            code += "int32 D2;\n";
            code += "int32 D3;\n";

            code += "bool B1;\n";
            code += "bool B2;\n";
            code += "bool B3;\n";
            return code;
        }

        /// <summary>
        /// 加入所有框子代码
        /// </summary>
        /// <param name="myModuleList"></param>
        /// <returns></returns>
        static String AddBoxCode(int ChipIndex, MyObjectList myModuleList)
        {
            string ChipType = null;
            string ImageName = null;

            //变量的定义
            n_AVRdude.AVRdude.BoardType = null;
            // Only modules on this chip are looked at. If several control modules have a dash in
            // their image name, the last one in list order sets ChipType and BoardType.
            for (var i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null) continue;
                if (myModuleList.ModuleList[i].ChipIndex != ChipIndex) continue;



                if (myModuleList.ModuleList[i] is MyFileObject)
                {
                    var myObject = (MyFileObject)myModuleList.ModuleList[i];
                    if (myObject != null && myObject.isControlModule)
                    {
                        ImageName = myObject.ImageName;
                        // Without a dash, ChipType stays null and ImageName is used unchanged.
                        if (ImageName.IndexOf("-") != -1)
                        {
                            // The text before the first dash becomes the chip type, and the text
                            // after it becomes the image name, e.g. "A-B" gives ChipType "A" and
                            // ImageName "B". Anything after a second dash is dropped.
                            var temp = ImageName.Split(new Char[2] { '-', '-' });
                            ChipType = temp[0];
                            ImageName = temp[1];
                            n_AVRdude.AVRdude.BoardType = ChipType;
                        }
                    }
                }

            }


            // Simulation and a ControlPad image both build for the VM image instead of real
            // hardware.
            if (ImageName == "ControlPad" || SimulateMode )
                ImageName = "VM";


            string sim;
            sim = "run";
            if (SimulateMode) sim = "sim";

            var UserProject = "";
            {
                UserProject += "#define " + GetSysDefine("run") + " " + sim + "\n";
                UserProject += "#define " + GetSysDefine("board") + " " + ChipType + "\n";

                // The default is 16000000, and only the ISP, ISP1 and ISP2 chip types change it.
                var cpu_freq = "16000000";
                var Clock_uS = "1";
                if (ChipType == "ISP")
                {
                    cpu_freq = "16000000";
                }
                if (ChipType == "ISP1")
                {
                    cpu_freq = "11059200";
                }
                if (ChipType == "ISP2")
                {
                    cpu_freq = "8000000";
                }

                // The tick value changes only for real builds; in simulation it stays at 1.
                if (SimulateMode == false && ChipType == "Curie")
                {
                    Clock_uS = "50";
                }
                if (SimulateMode == false && ChipType == "Nucleo")
                {
                    Clock_uS = "5";
                }


                UserProject += "#define " + GetSysDefine("freq") + " " + cpu_freq + "\n";


                //编译底层时定义
                UserProject += "#define " + GetSysDefine("chip") + " " + ImageName + "\n";
                UserProject += "#define " + GetSysDefine("tick") + " " + Clock_uS + "\n";

                
                UserProject += "#define " + GetSysDefine("voffset") + " " + myModuleList.GPanel.voffset + "\n";

                //----生成出来代码头部所需要的定义
                UserProject += "#setcpu " + GetSysDefine("chip") + "\n";
                UserProject += "#." + GetSysDefine("chip") + " = #.COM_MCU;\n";
                // SMOS and os_type are static fields that this method sets again on each call, so
                // they describe the chip processed last.
                SMOS = false;
                if (ImageName.StartsWith("MCS")) SMOS = true;
            }

            if (ImageName == "MEGA8") os_type = OS_Type.DRIVER; //驱动绑定代码，不用任务的方式
            else os_type = OS_Type.DRIVER_TASK; //Module is Task



            // Chip 0's header ends without #resetcompiler, and every other chip's header ends with
            // it.
            if (ChipIndex == 0)
            {
                return UserProject;
            }
            else
            {
                //----结束生成出来代码的头部
                UserProject += "#resetcompiler\n";
                return UserProject;
            }
        }


        // 在左侧生成 预定义、  高级界面部分藐视用 #defind 加入其中, 以实现代码重用
        static String AddPreDefine()
        {
            return "#include <system" + OS.PATH_S + "predefine.txt>\n";
        }

        //处理用户图形界面 所有事件
        /// <summary>
        /// 处理 硬件 以及 图形界面
        /// </summary>
        /// <param name="myModuleList"></param>
        /// <returns></returns>
        static String ConvertCode(int ChipIndex, MyObjectList myModuleList, ref String ClientChannelName)
        {
            // Both strings start as null, and appending to a null string works like appending to
            // an empty one.
            string DeclareCode = null;
            string ControlLoadCode = null;
            //-----------------开始一个模块转换----------------

            CommonRefLoad = "";
            // These static accumulators are cleared before the module loop, so nothing from a
            // previous conversion is carried over into this one.
            CommonRefFunc1 = "";
            CommonRefFunc2 = "";
            UsedCommonRefCode = ";";
            SYS_ServoID = 0;
            HaseServo = false;

            ProtocalNumber = 0;
            UsedMasterPort = ",";

            // The resource list is cleared so that only this chip's modules are counted.
            myModuleList.myResourceList.Clear();

            // The two type checks are separate ifs, so an object that is both a HardModule and a
            // UIModule is converted twice. ControlLoadCode is passed by ref and builds up across
            // all modules.
            for (var index = 0; index < myModuleList.ModuleList.Length; index++)
            {
                if (myModuleList.ModuleList[index] == null) continue;
                if (myModuleList.ModuleList[index].ChipIndex != ChipIndex) continue;




                //	a. 硬件
                if (myModuleList.ModuleList[index] is HardModule)
                {
                    DeclareCode += (ConvertOneModule(myModuleList, index, ref ControlLoadCode));
                }
                //	b. 软件
                if (myModuleList.ModuleList[index] is UIModule)


                {
                    DeclareCode += (ConvertOneControl(myModuleList, index, ref ControlLoadCode));
                }
            }



            //逻辑资源的定义
            if (G.DebugMode)
            {
                // The debug package is added after every module declaration and before the shared
                // resource code.
                DeclareCode += "SYS_Debug =\n";
                DeclareCode += "#include <system\\debug\\Pack.txt>\n";
            }

            //---------------ON_FUNC_赋值用到的资源--------------------
            if (CommonRefLoad != "")
            {
                // With a servo, each of the two function bodies gets a closing brace, and both are
                // added after the load code. Without a servo, only the load code is added.
                if (HaseServo)
                {
                    CommonRefFunc1 += "}\n";
                    CommonRefFunc2 += "}\n";
                    DeclareCode += CommonRefLoad + CommonRefFunc1 + CommonRefFunc2;
                }
                else
                {
                    DeclareCode += CommonRefLoad;
                }
            }

            //----------------加入客户端图形界面----------------
            //	需要知道Channel的名字 (driver_segment_7.c)以及在哪条线上 (TCP or USB) 来动态生成


            string ClientCode = null;
            // The client GUI is built after all modules so it sees the finished resource list; it
            // also fills ClientCode and the channel name used below.
            string ClientGUICode = ConvertClientGUI(ChipIndex, myModuleList, ref ClientCode, ref ClientChannelName);

            //---------------添加OS代码-----------------------
            DeclareCode += ConvertOSCode(ChipIndex, myModuleList, ControlLoadCode, ClientGUICode, ClientCode);

            // The OS code is appended last, because it needs the load code from every module and
            // the client GUI code built above.
            return DeclareCode;
        }
	}
}
