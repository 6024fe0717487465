/*
 * Turns one hardware module or one UI control of a MyObjectList into lines of generated source
 * text, returns that text, and appends initialisation statements to the caller's VarInit string.
 * ConvertOneModule reads a hardware module's ports, wires, configuration rows, interface links and
 * resource claims, and reports problems through the shared ExistError, ErrorMessage and
 * ErrorObject fields, through FlashBox popups and through the Warning buffers. Both methods claim
 * entries in the list's ResourceList with SetUser, so whichever module is converted first keeps a
 * contested resource. ConvertOneModule also adds to class-wide state that lasts between calls:
 * UsedMasterPort, UsedCommonRefCode, CommonRefLoad, the two CommonRefFunc buffers and SYS_ServoID.
 * Both methods end with a language define, a public declaration and a load line for the module's
 * package file.
 */
using System;
using System.Windows.Forms;
using n_OS;

using n_Config;
using n_HardModule;
using n_UIModule;
using n_MyObject;
using n_MyObjectList;

namespace n_GUIcoder
{
     public static partial class GUIcoder
    {
        /// <summary>
        /// ret starts as null. C# string concatenation treats null as empty, so the += steps work
        /// from the first one, and the trailer lines at the end always make the result non-null.
        /// </summary>
        static string ConvertOneModule(MyObjectList ml, int Index, ref string VarInit)
        {
            HardModule a = (HardModule)ml.ModuleList[Index];
            ResourceList rl = ml.myResourceList;
            string ret = null;
            // Ground, supply, PULL and MASTER ports are skipped before any connection check, so
            // they never produce an assignment or an error.
            for (int i = 0; i < a.PORTList.Length; i++)
            {
                n_HardModule.Port p = a.PORTList[i];
                if (p.FuncName == ",GND,") continue;
                if (p.FuncName == ",VCC,") continue;
                if (p.FuncName == ",VCC3.3V,") continue;
                if (p.FuncName == ",VCC6V-9V,") continue;
                if (p.FuncName == ",PULL,") continue;
                if (p.ClientType == "MASTER") continue;//master
                // An unconnected port is an error unless the module image is "mbb" or the port
                // function is LINE or UNUSED. In every case the port is then skipped.
                if ((p.TargetPort == null) && (p.TargetModule == null))
                {
                    if ((a.ImageName != "mbb") && (p.FuncName != ",LINE,") && (p.FuncName != ",PULL,") && (p.FuncName != ",UNUSED,"))
                    {
                        ExistError = true;
                        ErrorMessage = "模块 [" + a.Name + "] 的这个端口 [" + p.Name + "] 需要连接到控制板的端口上.";
                        ErrorObject = a;
                        G.FlashBox.Run(ErrorMessage);
                    }

                    continue;
                }

                string PortName = p.Name;
                // An INTERFACE port binds to a whole module, so only TargetModule's name is used
                // here and TargetPort is not read. Unlike the other function names, this one is
                // compared without surrounding commas.
                if (p.FuncName == "INTERFACE")
                {
                    ret = ret + a.Name + "." + PortName + " = " + p.TargetModule.Name + ";\n";
                    continue;
                }
                string ToPortName = p.TargetPort.Owner.Name + "." + p.TargetPort.Name;
                HardModule upperModule = p.TargetPort.Owner;
                // Each board port used is appended to UsedMasterPort. The search string wraps the
                // name in commas on both sides so that a name which is only a substring of
                // another, such as D1 inside D10, does not match. A second claim sets the error
                // but shows no popup, and the assignment below is still emitted.
                if (upperModule.isControlModule)
                {
                    string TargetPortName = p.TargetPort.Name;
                    if (UsedMasterPort.IndexOf("," + TargetPortName + ",") != -1)
                    {
                        ExistError = true;
                        ErrorMessage = "模块 [" + a.Name + "] 的这个端口 [" + p.Name + "] 所连接到的主板端口 [" + TargetPortName + "] 已经被占用, 请更换为其他空闲的端口.";
                        ErrorObject = a;
                    }
                    else
                    {
                        UsedMasterPort += TargetPortName + ",";
                    }
                }

                // For example, port P of module led1 wired to port D3 of a board named board gives
                // "led1.driver.P = board.D3;".
                ret = ret + a.Name + ".driver." + PortName + " = " + ToPortName + ";\n";
                // This check runs only in isAuto mode and only for fixed ports (!CanChange) that
                // land on a pin whose function list contains TxD or RxD. In debug mode it is an
                // error. Otherwise a warning about the clash with the serial program download is
                // appended.
                if (isAuto && (!p.CanChange) && (p.TargetPort.FuncName.IndexOf(",TxD,") != -1 || p.TargetPort.FuncName.IndexOf(",RxD,") != -1))
                {
                    if (G.DebugMode)
                    {
                        ExistError = true;
                        ErrorMessage = "串口通信已被模块" + a.Name + "占用, 无法启动调试模式. 如需启动调试模式, 请删除此模块";
                        ErrorObject = a;
                        G.FlashBox.Run(ErrorMessage);
                    }
                    else
                    {
                        n_Debug.Warning.WarningMessage += "请注意, 此硬件模块：" + a.Name + "占用了arduino的D0或者D1端口（串口）, 由于arduino下载程序也是通过串口通信, 两者会冲突. \n因此您在点击下载按钮前尽量先断开此硬件模块, 等下载完成后, 再把它连接到主控板上. \n";
                    }
                }
            }//scan port



            // ZWireList entries are emitted in the same Module.driver.Port form. Here every
            // unconnected entry except POWER and MASTER is an error, with none of the mbb, LINE or
            // UNUSED exemptions used above.
            for (int i = 0; i < a.ZWireList.Length; i++)
            {
                n_HardModule.Port p = a.ZWireList[i];
                if (p.ClientType == "MASTER") continue;//master
                if (p.FuncName == ",POWER,") continue;
                if ((p.TargetPort == null) && (p.TargetModule == null))
                {
                    ExistError = true;
                    ErrorMessage = "模块 [" + a.Name + "] 的这个端口 [" + p.Name + "] 需要连接到控制板的端口上.";
                    ErrorObject = a;
                    G.FlashBox.Run(ErrorMessage);
                    continue;
                }

                if (p.FuncName == ",POWER,") continue;
                string PortName = p.Name;
                string ToPortName = p.TargetPort.Owner.Name + "." + p.TargetPort.Name;

                ret = ret + a.Name + ".driver." + PortName + " = " + ToPortName + ";\n";
            }//scan port

            // In each VarList row, column 0 is the value and column 1 is an underscore-separated
            // descriptor. The descriptor's first field chooses the handling, its second field is
            // the emitted type, and a fourth field, if present, may request scaling. An empty
            // value only prompts the user, and that row emits nothing.
            for (int i = 0; i < a.VarList.Length; i++)
            {

                if (a.VarList[i][0] != "")
                {
                    string[] tmpS = a.VarList[i][1].Split('_');
                    // In the linkconst case, the member is bound to a const named Name_member,
                    // which is declared right after. For example, descriptor "linkconst_int16_x_秒"
                    // with value "1.5" on module m with member T gives "m.T = m_T;" and "const
                    // int16 m_T = 1500;".
                    if (tmpS[0] + "_" == "linkconst_")
                    {
                        ret += a.Name + "." + a.VarList[i][a.GetLC()] + " = " + a.Name + "_" + a.VarList[i][a.GetLC()] + ";\n";
                        if (tmpS.Length >= 4)
                        {
                            if (tmpS[3] == "秒")
                            {
                                // float.Parse uses the current culture. Casting to int truncates
                                // toward zero, so "0.0015" becomes 1.
                                string vartxt = (((int)(float.Parse(a.VarList[i][0]) * 1000)).ToString());
                                ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + vartxt + ";\n";
                            }
                            else
                            {
                                ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                            }
                        }
                        else
                        {
                            ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                        }
                    }
                    else if (tmpS[0] + "_" == "linkvar_")
                    {
                        if (tmpS.Length >= 4)
                        {
                            if (tmpS[3] == "秒")
                            {
                                string vartxt = (((int)(float.Parse(a.VarList[i][0]) * 1000)).ToString());
                                VarInit = VarInit + "\t" + a.Name + "." + a.VarList[i][a.GetLC()] + " = " + vartxt + ";\n";
                            }
                            else
                            {
                                VarInit = VarInit + "\t" + a.Name + "." + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                            }
                        }
                        else
                        {
                            VarInit = VarInit + "\t" + a.Name + "." + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                        }

                    }
                    else
                    {
                        // Any other descriptor prefix shows a modal message box, and the row adds
                        // nothing.
                        MessageBox.Show("未知的配置参数类型：" + tmpS[0]);
                    }

                }
                else
                {
                    G.FlashBox.Run("这个组件需要您设置参数: " + a.Name);
                }
            }//config

            // Column 0 of each LinkInterfaceList row names the target, and the member name comes
            // from the GetLC() column. Hardware modules bind it with "=".
            for (int i = 0; i < a.LinkInterfaceList.Length; i++)
            {
                string Target = a.LinkInterfaceList[i][0];
                if (Target != "")
                {
                    ret = ret + a.Name + "." + a.LinkInterfaceList[i][a.GetLC()] + " = " + Target + ";\n";
                }
                else
                {
                    G.FlashBox.Run("这个组件需要您设置接口: " + a.Name);
                }
            }

            // A ResourceList holding one empty string counts as no resources. Modules whose image
            // is "servo" skip the whole claiming loop.
            if ((a.ImageName != "servo") && (a.ResourceList != null) && ((a.ResourceList.Length != 1) || (a.ResourceList[0] != "")))
            {
                for (int k = 0; k < a.ResourceList.Length; k++)
                {

                    string resname = a.ResourceList[k];
                    // GetIndex returns -1 for a name that rl does not list. That name is reported
                    // and skipped without being claimed.
                    int ri = rl.GetIndex(resname);
                    if (ri == -1)
                    {
                        G.FlashBox.Run("未知的资源名称: " + resname);
                        continue;
                    }

                    // EA is never tested for an existing user, so it is always claimed. In isAuto
                    // mode, when rl reports a holder in ExistResUser, a warning naming that holder
                    // and ExistRes is appended.
                    if (resname == "EA")
                    {//check
                        if (isAuto && rl.ExistResUser != null)
                        {
                            n_Debug.Warning.WarningMessage += "[" + a.Name + "] 读取传感器数值的时候会反复关闭中断, 可能会影响 [" + rl.ExistResUser + "] 使用的资源 <" + rl.ExistRes + ">, \n" +
                                                            "所以您应该降低传感器参数读取频率, 例如十秒钟读取一次. \n";
                        }
                    }
                    else
                    {
                        // The warning is added only in isAuto mode, when ExistEAUser is set, the
                        // resource is not TIMER0 and this module's image is "NOT_EA".
                        if (isAuto && rl.ExistEAUser != null)
                        {
                            if ((resname != "TIMER0") && (a.ImageName == "NOT_EA"))
                            {
                                n_Debug.Warning.WarningMessage += "[" + rl.ExistEAUser + "] 读取传感器数值的时候会反复关闭中断, 可能会影响 [" + a.Name + "] 使用的资源 <" + resname + ">, \n" +
                                                                "所以您应该降低传感器参数读取频率, 例如十秒钟读取一次. \n";
                            }
                        }

                        // A resource that already has a user adds a line to Warning.ErrorMessage,
                        // and the claim is skipped. The earlier module keeps the resource.
                        string tmpUser = rl.GetUser(ri);
                        if (tmpUser != null)
                        {//error
                            n_Debug.Warning.ErrorMessage += "[" + a.Name + "] 和 [" + tmpUser + "] 不能同时使用, 因为它们需要相同的资源 <" + resname + "> \n";
                            continue;
                        }
                    }

                    if (resname != "EA")
                    {
                        string tmpUser = rl.GetUser(ri);
                        if (tmpUser != null)
                        {//error
                            n_Debug.Warning.ErrorMessage += "[" + a.Name + "] 和 [" + tmpUser + "] 不能同时使用, 因为它们需要相同的资源 <" + resname + "> \n";
                            continue;
                        }
                    }

                    // The claim stores both the module name and its image name. A later GetUser on
                    // this index returns this module's name.
                    rl.SetUser(ri, a.Name, a.ImageName);
                }
            }//res

            // A non-empty ExtendValue becomes a driver.Mem assignment. A non-empty ExtendValue1
            // becomes a call placed in VarInit.
            if (a.ExtendValue != "")
            {
                ret += a.Name + ".driver.Mem = " + a.ExtendValue + ";\n";
            }

            if (a.ExtendValue1 != "")
            {
                VarInit += "\t" + a.Name + ".设置时间为_( " + a.ExtendValue1 + " );\n";
            }


            // Config is split on commas and needs at least two fields. For example, "A,B" gives
            // "#define $A$ B".
            if ((a.Config != null) && (a.Config != ""))
            {
                string[] ts = a.Config.Split(',');
                ret += "#define $" + ts[0] + "$ " + ts[1] + "\n";
            }

            ret = ret + "#define " + GetSysDefine("language") + " " + a.Language + "\n";
            ret = ret + "public " + a.Name + " =\n";
            // Everything up to and including the first space of IncPackFilePath is dropped. If
            // there is no space, IndexOf returns -1 and nothing is removed.
            ret = ret + Config.LOAD + " <" + a.IncPackFilePath.Remove(0, a.IncPackFilePath.IndexOf(' ') + 1) + ">\n";
            // In simulation, each module's ID const is its Index in ModuleList, so IDs follow list
            // order.
            if (SimulateMode)
            {
                ret = ret + "const uint16 " + a.Name + "_simsurport_ID = " + Index + ";\n";
                ret = ret + a.Name + ".driver.ID = " + a.Name + "_simsurport_ID;\n";
                // SimulateType 2 adds a companion object Name_simsurport that shares the ID and
                // the driver. It is loaded from driver\<name>_surport.txt under IncBasePath, where
                // <name> is the text after the last backslash of IncPackFilePath minus its last
                // two characters. Type 1 adds nothing, and any other type shows a message.
                if (a.SimulateType == 2)
                {
                    ret = ret + a.Name + "_simsurport.ID = " + a.Name + "_simsurport_ID;\n";
                    ret = ret + a.Name + "_simsurport.driver = " + a.Name + ".driver;\n";
                    ret = ret + "public " + a.Name + "_simsurport =\n";
                    string thisRelativePath = a.IncPackFilePath.Remove(0, a.IncPackFilePath.LastIndexOf('\\') + 1);
                    thisRelativePath = thisRelativePath.Remove(thisRelativePath.Length - 2);
                    ret = ret + Config.LOAD + " <" + a.IncBasePath.Remove(0, a.IncBasePath.IndexOf(' ') + 1) + "driver\\" + thisRelativePath + "_surport.txt>\n";

                }
                else if (a.SimulateType != 1)//surport object exist
                {
                    MessageBox.Show("很抱歉的通知您, 这个模块暂时还不支持仿真: " + a.Name);

                }
            }

            // Outside simulation, each distinct CommonRefFile is added to CommonRefLoad only once.
            // UsedCommonRefCode records the files with ";" separators and is checked by substring
            // search.
            if ((!SimulateMode) && (a.CommonRefFile != null))
            {
                if (UsedCommonRefCode.IndexOf(a.CommonRefFile) == -1)
                {
                    CommonRefLoad += Config.LOAD + " <" + a.CommonRefFile + ">\n";
                    UsedCommonRefCode += a.CommonRefFile + ";";

                    // The first servo module seen sets HaseServo, adds SYS_Servo.OS_init to
                    // VarInit, and opens the headers and bodies of SYS_Servo_Clear and
                    // SYS_Servo_SetPin. No closing brace is added here.
                    if (a.CommonRefFile == "system\\CommonRef\\Servo.txt")//specail code 
                    {
                        HaseServo = true;
                        VarInit += "\tSYS_Servo.OS_init();\n";
                        CommonRefFunc1 += "#param FUNCTION_USED\n";
                        CommonRefFunc1 += "void SYS_Servo_Clear()\n";
                        CommonRefFunc1 += "{\n";

                        CommonRefFunc2 += "#param FUNCTION_USED\n";
                        CommonRefFunc2 += "void SYS_Servo_SetPin()\n";
                        CommonRefFunc2 += "{\n";
                    }
                }
                // Every servo module, including the first, adds its lines to the open bodies.
                // Clear drives its D0_OUT low. SetPin uses AVR sbrc/sbrs on bit SYS_ServoID of r31
                // to set D0_OUT high or low. For example, the third servo gets ID 2, "const uint8
                // SYS_ServoID2 = 2;", and tests bit 2.
                if (a.CommonRefFile == "system\\CommonRef\\Servo.txt")//specail code 
                {
                    CommonRefFunc1 += "\t#." + a.Name + ".driver.D.D0_OUT = 0;\n";


                    CommonRefFunc2 += "\t#asm \"sbrc r31," + SYS_ServoID + "\"\n";
                    CommonRefFunc2 += "\t#." + a.Name + ".driver.D.D0_OUT = 1;\n";
                    CommonRefFunc2 += "\t#asm \"sbrs r31," + SYS_ServoID + "\"\n";
                    CommonRefFunc2 += "\t#." + a.Name + ".driver.D.D0_OUT = 0;\n";

                    ret += a.Name + ".driver.ID = SYS_ServoID" + SYS_ServoID + ";\n";
                    ret = ret + "const uint8 SYS_ServoID" + SYS_ServoID + " = " + SYS_ServoID + ";\n";
                    SYS_ServoID++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the same kind of text for the UI control at Index. There is no port scan,
        /// simulation, extend-value or servo handling, and a linkvar value is copied as written
        /// without the 秒 scaling.
        /// </summary>
        static string ConvertOneControl(MyObjectList ml, int Index, ref string VarInit)
        {
            UIModule a = (UIModule)ml.ModuleList[Index];
            ResourceList rl = ml.myResourceList;
            string ret = null;
            for (int i = 0; i < a.VarList.Length; i++)
            {
                if (a.VarList[i][0] != "")
                {
                    string[] tmpS = a.VarList[i][1].Split('_');
                    if (tmpS[0] + "_" == "linkconst_")
                    {
                        ret += a.Name + "." + a.VarList[i][a.GetLC()] + " = " + a.Name + "_" + a.VarList[i][a.GetLC()] + ";\n";
                        if (tmpS.Length >= 4)
                        {
                            if (tmpS[3] == "秒")
                            {
                                string vartxt = (((int)(float.Parse(a.VarList[i][0]) * 1000)).ToString());
                                ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + vartxt + ";\n";
                            }
                            else
                            {
                                ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                            }
                        }
                        else
                        {
                            ret += "const " + tmpS[1] + " " + a.Name + "_" + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                        }
                    }
                    else if (tmpS[0] + "_" == "linkvar_")
                    {
                        VarInit = VarInit + "\t" + a.Name + "." + a.VarList[i][a.GetLC()] + " = " + a.VarList[i][0] + ";\n";
                    }
                    else
                    {
                        MessageBox.Show("未知的配置参数类型：" + tmpS[0]);
                    }

                }
                else
                {
                    G.FlashBox.Run("这个组件需要您设置参数: " + a.Name);
                }
            }//config

            if ((a.ResourceList != null) && ((a.ResourceList.Length != 1) || (a.ResourceList[0] != "")))
            {
                for (int k = 0; k < a.ResourceList.Length; k++)
                {

                    string resname = a.ResourceList[k];
                    int ri = rl.GetIndex(resname);
                    if (ri == -1)
                    {
                        G.FlashBox.Run("未知的资源名称: " + resname);
                        continue;
                    }

                    // A conflict is reported through a FlashBox popup rather than
                    // Warning.ErrorMessage. The claim is skipped, and the earlier holder keeps the
                    // resource.
                    string tmpUser = rl.GetUser(ri);
                    if (tmpUser != null)
                    {//error
                        G.FlashBox.Run("模块[" + a.Name + "]" + "需要的资源<" + resname + ">" + "已被<" + tmpUser + ">占用");
                        continue;
                    }

                    rl.SetUser(ri, a.Name, a.ImageName);
                }
            }//res

            for (int i = 0; i < a.LinkInterfaceList.Length; i++)
            {
                string Target = a.LinkInterfaceList[i][0];
                if (Target != "")
                {
                    // Controls bind interfaces with "->", while hardware modules use "=".
                    ret = ret + a.Name + "." + a.LinkInterfaceList[i][a.GetLC()] + " -> " + Target + ";\n";
                }
                else
                {
                    G.FlashBox.Run("这个组件需要您设置接口: " + a.Name);
                }
            }

            // The trailer matches the hardware module's: the language define, the public
            // declaration, and the package load line with the text up to the first space removed.
            ret = ret + "#define " + GetSysDefine("language") + " " + a.Language + "\n";
            ret = ret + "public " + a.Name + " =\n";
            ret = ret + Config.LOAD + " <" + a.IncPackFilePath.Remove(0, a.IncPackFilePath.IndexOf(' ') + 1) + ">\n";
            return ret;
        }


    }

}
