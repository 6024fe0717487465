/*
 * Turns the saved workbench text into objects on a panel, and turns instructions back into that
 * tagged text. TextToVar and AddTextToGPanel both get rows from GetConfigFromText and pass each
 * section tag to a *Config handler. Each handler consumes its rows and returns the index of the
 * last row it read, so the dispatch loop resumes after it. TextToVar then links interface ports,
 * restores collapsed event and function blocks, and centres the view, while AddTextToGPanel
 * renames and selects pasted instructions. SaveIns and SaveInsLink write lines with the same
 * section tags, and ClearControlList fills the shared ControlList, ControlNumber and isVmProgram
 * fields by assigning each module a ChipIndex.
 */
using System;

namespace n_GUIcoder
{
    using n_ImagePanel;
    using n_Shape;
    using n_MyObject;
    using n_MyObjectList;
    using n_MyIns;
    using n_MyFileObject; 
    using n_GNote;
    using n_HardModule;
    using n_MidPortList;
    using n_EventIns;
    using n_ForeverIns;
    using n_LoopIns;
    using n_WhileIns;
    using n_IfElseIns;
    using n_ElseIns;
    using n_CondiEndIns;
    using n_WaitIns;
    using n_FuncIns;
    using n_UserFunctionIns;

    using n_GUICommon;
    using n_OS;
    using n_ModuleLibPanel;

    public static partial class GUIcoder
    {
        /// <summary>
        /// Builds the panel content from the whole saved text; the port-linking and centring passes
        /// below read vGPanel.myModuleList rather than the myModuleList argument.
        /// </summary>
        public static void TextToVar(ImagePanel vGPanel, MyObjectList myModuleList
            , MidPortList myMidPortList, string GUItext)
        {
            // 将一个很长的文本 GUItext 解析成配置项列表
            if (GUItext == null)
            {
                // A null text returns at once, so the panel keeps its current objects and
                // StartX/StartY.
                return;
            }

            // When the SwitchOldFile flag is set, old hardware file paths are rewritten to their
            // current locations before parsing, so the module handlers only ever see the new
            // paths; Replace is ordinal and case sensitive.
            if (n_MainSystemData.SystemData.SwitchOldFile)
            {
                GUItext = GUItext.Replace("Xhardware\\MEGA32\\MEGA32.B", "Xhardware\\MEGA\\MEGA.B");
                GUItext = GUItext.Replace("Xhardware\\key_1\\single_key.B", "Xhardware\\key_1\\single_key_blue.B");
                GUItext = GUItext.Replace("Xhardware\\key_1\\single_keyRED.B", "Xhardware\\key_1\\single_key_red.B");
                GUItext = GUItext.Replace("Xhardware\\LED_SEG4\\number.B", "Xhardware\\LED_SEG4\\LED_SEG4.B"); 
                GUItext = GUItext.Replace("Xhardware\\servo_driver_i2c\\servo_driver_i2c.B", "Xhardware\\servo_motor_linker\\servo_driver_i2c.B"); 
                GUItext = GUItext.Replace("Xhardware\\motor_2C\\motor.B", "Xhardware\\motor_linker\\motor_2C.B"); 
                GUItext = GUItext.Replace("Xhardware\\RF\\RF.B", "Xhardware\\RFpad_linker\\RFpad_linker.B"); 
            }

            // Each row is a string array whose element 0 is its tag, for example a section start
            // such as "[组件]" or an item such as "[坐标]".
            string[][] ConfigList = GetConfigFromText(GUItext);
            // A handler returns the index of the last row it consumed, usually its end tag, and
            // the loop's i++ steps past it; e.g. TableConfig called at row 0 with its end row at 5
            // returns 5 and parsing resumes at row 6, while a missing end tag returns
            // ConfigList.Length and ends the loop.
            for(int i=0; i<ConfigList.Length; i++)
            {
                switch (ConfigList[i][0])
                {
                    case "[工作台]": i = TableConfig(vGPanel, ConfigList, i); break;
                    case "[描述]": i = NoteConfig(myModuleList, ConfigList, i); break;
                    case "[组件]": i = ModuleConfig(vGPanel, myModuleList, ConfigList, i); break;
                    case "[变量]": i = VarConfig(myModuleList, ConfigList, i); break;
                    case "[EventIns]": i = EventInsConfig(myModuleList, ConfigList, i); break;
                    case "[ForeverIns]": i = ForeverInsConfig(myModuleList, ConfigList, i); break;
                    case "[LoopIns]": i = LoopInsConfig(myModuleList, ConfigList, i); break;
                    // "[IfIns]" rows are built by WhileInsConfig, matching SaveIns, which writes a
                    // WhileIns under the "[IfIns]" tag.
                    case "[IfIns]": i = WhileInsConfig(myModuleList, ConfigList, i); break;
                    case "[IfElseIns]": i = IfElseInsConfig(myModuleList, ConfigList, i); break;
                    case "[ElseIns]": i = ElseInsConfig(myModuleList, ConfigList, i); break;
                    case "[CondiEndIns]": i = CondiEndInsConfig(myModuleList, ConfigList, i); break;
                    case "[WaitIns]": i = WaitInsConfig(myModuleList, ConfigList, i); break;
                    case "[FuncIns]": i = FuncInsConfig(myModuleList, ConfigList, i); break;
                    case "[UserFunctionIns]": i = UserFunctionInsConfig(myModuleList, ConfigList, i); break;

                    case "[链接]": i = LinkConfig(myModuleList, myMidPortList, ConfigList, i); break;
                    case "[指令链接]": i = LinkInsConfig(myModuleList, ConfigList, i); break;
                    case "[UserFunction结构链接]": i = LinkUserFunctionConfig(myModuleList, ConfigList, i); break;
                    case "[Event结构链接]": i = LinkEventConfig(myModuleList, ConfigList, i); break;
                    case "[Loop结构链接]": i = LinkLoopConfig(myModuleList, ConfigList, i); break;
                    case "[Forever结构链接]": i = LinkForeverConfig(myModuleList, ConfigList, i); break;
                    case "[While结构链接]": i = LinkWhileConfig(myModuleList, ConfigList, i); break;
                    case "[IfElse结构链接]": i = LinkIfElseConfig(myModuleList, ConfigList, i); break;
                    case "[Else结构链接]": i = LinkElseConfig(myModuleList, ConfigList, i); break;
                    case "[IfElseEnd结构链接]": i = LinkIfElseEndConfig(myModuleList, ConfigList, i); break;

                    // An unrecognised tag is reported and only that single row is skipped, so each
                    // stray row outside a section gets its own report.
                    default:
                        ConfigError("<配置类型解析> 未知的配置项: " + ConfigList[i][0]);
                        break;
                }
            }


/////////////////////////////////////////////////////////////////////////////////////////////////////////////////
// 为接口返回值链接的 IOPort 赋值
            MyObject mo; 
            // Runs once every section is parsed, so all modules named by links are already in the
            // panel's list.
            for(int i=0; i<vGPanel.myModuleList.ModuleList.Length; i++)
            {
                mo = vGPanel.myModuleList.ModuleList[i];
                if (mo == null) 
                    continue; 


                if (mo is n_EventIns.EventIns)
                {
                    EventIns ei = (n_EventIns.EventIns)mo;
                    // Only collapsed blocks need work: SetFollowVisible is called with ShowFollow,
                    // which is false here.
                    if (!ei.ShowFollow)
                    {
                        ei.SetFollowVisible(ei.ShowFollow);
                    }
                } // if 

                if (mo is n_UserFunctionIns.UserFunctionIns)
                {
                    UserFunctionIns ufi = (n_UserFunctionIns.UserFunctionIns)mo;
                    if (!ufi.ShowFollow)
                    {
                        ufi.SetFollowVisible(ufi.ShowFollow);
                    }
                } // if 



                // For file objects, each LinkInterfaceList entry whose element 0 is not empty
                // holds a target in the form "ModuleName.InterfaceName".
                if (mo is MyFileObject)
                {
                    MyFileObject mfo = (MyFileObject)mo; 

                    for (int j = 0; j < mfo.LinkInterfaceList.Length; j++)
                    {
                        if (mfo.LinkInterfaceList[j][0] != "")
                        {
                            string Target = mfo.LinkInterfaceList[j][0]; 
                            string TargetName = Target.Split('.')[0];
                            string TargetInterface = Target.Split('.')[1];

                            // The target is the first MyFileObject in list order whose Name equals
                            // the module part and whose InterfaceList has a row with element 2
                            // equal to the interface part; a same-named module lacking that
                            // interface is passed over.
                            for (int k = 0; k < vGPanel.myModuleList.ModuleList.Length; k++)
                            {
                                MyObject tmo = vGPanel.myModuleList.ModuleList[k]; 
                                if (tmo == null)
                                    continue; 

                                if (!(tmo is MyFileObject))
                                {
                                    continue; 
                                }

                                MyFileObject TargetObject = (MyFileObject)tmo; 
                                if (TargetObject.Name != TargetName)
                                {
                                    continue; 
                                }

                                bool Found = false;
                                for (int l = 0; l < TargetObject.InterfaceList.Length; l++)
                                {
                                    if (TargetObject.InterfaceList[l][2] != TargetInterface)
                                    {
                                        continue; 
                                    }

                                    try
                                    {
                                        // IPortList keeps the object's own interfaces first and
                                        // the linked ones after them, so link j maps to index
                                        // InterfaceList.Length + j; e.g. with 3 interfaces link 1
                                        // uses IPortList[4] and points it at the target's port l.
                                        mfo.IPortList[mfo.InterfaceList.Length + j].TargetIPort = TargetObject.IPortList[l];
                                    } 
                                    catch
                                    {
                                        // A failed assignment shows the three sizes involved, and
                                        // Found is still set below, so the search for this link
                                        // stops there.
                                        n_OS.VIO.Show("出现异常: + " + mfo.InterfaceList.Length + "," + j + "," + mfo.IPortList.Length);
                                    }
                                    Found = true;
                                    break; 
                                } // for l
                                // Stops at the first matching module, so later modules with the
                                // same name are not linked.
                                if (Found)
                                    break; 
                            } // for k 
                        } // if mfo.Lin...
                    } // for j

                }  // if (mo.is ,,,)


            }  // for i
/////////////////////////////////////////////////////////////////////////////////////////////////////////////////



            int x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            // The four ref values filled by Shape.GetArea are used as the extent of all modules,
            // and the start point is set so that its centre lands in the visible canvas.
            Shape.GetArea(vGPanel.myModuleList, ref x1, ref y1, ref x2, ref y2);

             
            int CanvasWidth =vGPanel.Width -  ModuleTree.Width; 
            // The horizontal centre is taken over the part of the panel right of the module tree.
            // For example, with a panel width of 1000, a tree width of 200 and a box from 100 to
            // 500, CanvasWidth is 800 and StartX = -(300 - 400 - 200) = 300.
            vGPanel.StartX = 0 - ((x2 + x1) / 2 - CanvasWidth / 2 - ModuleTree.Width);
            // Overwrites any StartX/StartY read by TableConfig; e.g. y1 = 100, y2 = 300, panel
            // height 600 gives StartY = -(200 - 300) = 100.
            vGPanel.StartY = 0 - ((y2 + y1) / 2 - vGPanel.Height / 2);         


        } // end Text To VAR


///////////////////////////////////////////////////////////////////////////////////
//
///////////////////////////////////////////////////////////////////////////////////
        public static MyObject AddTextToGPanel(ImagePanel vGPanel, string GUItext)
        {
            // Parses pasted text, accepting only instruction and instruction-link sections; any
            // other tag, including modules or notes, raises a message box and that row is skipped.
            string[][] ConfigList = GetConfigFromText(GUItext);

            // Pasted objects are first built into a separate list bound to the same panel, so they
            // can be renamed and flagged before joining the panel's list.
            MyObjectList newQ = new MyObjectList(vGPanel);

            for(int i=0; i<ConfigList.Length; i++)
            {
                switch (ConfigList[i][0])
                {
                    case "[EventIns]": i = EventInsConfig(newQ, ConfigList, i); break;
                    case "[ForeverIns]": i = ForeverInsConfig(newQ, ConfigList, i); break;
                    case "[LoopIns]": i = LoopInsConfig(newQ, ConfigList, i); break;
                    case "[IfIns]": i = WhileInsConfig(newQ, ConfigList, i); break;
                    case "[IfElseIns]": i = IfElseInsConfig(newQ, ConfigList, i); break;
                    case "[ElseIns]": i = ElseInsConfig(newQ, ConfigList, i); break;
                    case "[CondiEndIns]": i = CondiEndInsConfig(newQ, ConfigList, i); break;
                    case "[WaitIns]": i = WaitInsConfig(newQ, ConfigList, i); break;
                    case "[FuncIns]": i = FuncInsConfig(newQ, ConfigList, i); break;
                    case "[UserFunctionIns]": i = UserFunctionInsConfig(newQ, ConfigList, i); break;

                    case "[指令链接]": i = LinkInsConfig(newQ, ConfigList, i); break;
                    case "[UserFunction结构链接]": i = LinkUserFunctionConfig(newQ, ConfigList, i); break;
                    case "[Event结构链接]": i = LinkEventConfig(newQ, ConfigList, i); break;
                    case "[Loop结构链接]": i = LinkLoopConfig(newQ, ConfigList, i); break;
                    case "[Forever结构链接]": i = LinkForeverConfig(newQ, ConfigList, i); break;
                    case "[While结构链接]": i = LinkWhileConfig(newQ, ConfigList, i); break;
                    case "[IfElse结构链接]": i = LinkIfElseConfig(newQ, ConfigList, i); break;
                    case "[Else结构链接]": i = LinkElseConfig(newQ, ConfigList, i); break;
                    case "[IfElseEnd结构链接]": i = LinkIfElseEndConfig(newQ, ConfigList, i); break;
                    default:
                        System.Windows.Forms.MessageBox.Show("<配置类型解析> 未知的配置项: " + ConfigList[i][0]);
                        break;
                }
            }

            // The scan stops at the first empty slot, so only objects filled from the front of
            // newQ are moved to the panel.
            for (int i = 0; i < newQ.ModuleList.Length; i++)
            {
                if (newQ.ModuleList[i] == null)
                    break;
                // New names are given only after all sections, links included, have been parsed;
                // SearchName is called before each Add, so every call runs after the earlier
                // pasted objects are already in the panel's list.
                newQ.ModuleList[i].Name = GUICommon.SearchName(vGPanel);
                newQ.ModuleList[i].isSelect = true;
                newQ.ModuleList[i].NeedPasteMove = true;
                // 统一将所有的newQ中的元素放到ModuleList中
                vGPanel.myModuleList.Add(newQ.ModuleList[i]);
            }

            // After the objects are added, the paste-move time, the selection panel's CPMM state
            // and ExistSelect are set so the pasted set starts out selected and moving.
            MyObject.PasteMoveTime = 100;
            // 设置选择移动界面的操作状态值
            G.CGPanel.SelPanel.SelectState = n_SelectionPanel.SelectionPanel.OperationState.CPMM;
            // 存在选择
            G.CGPanel.SelPanel.ExistSelect = true;

            // Returns the first pasted object, or null when the text held no instruction sections.
            if (newQ.ModuleList.Length > 0 && newQ.ModuleList[0] != null)
            {
                return newQ.ModuleList[0];
            }

            return null;
        } // end AddTextToGPanel



        /// <summary>
        /// Writes one instruction as tagged lines, each prefixed with "//" and ended with ",\n":
        /// start tag, name, X and Y from SX/SY, angle, and sometimes a parameter, then the matching
        /// end tag. Objects that are not MyIns, or are of any other subtype, give null; e.g. a
        /// ForeverIns named A at 10, 20 with angle 0 gives six lines from "//[ForeverIns]," to
        /// "//[/ForeverIns],".
        /// </summary>
        public static string SaveIns(MyObject o)
        {
            if (!(o is MyIns))
                return null;
            MyIns mi = (MyIns)o;
            string mit = "";
            if (mi is n_ForeverIns.ForeverIns)
            {
                ForeverIns ifi = (ForeverIns)mi;
                mit += "//[ForeverIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/ForeverIns],\n";
                return mit;
            }
            else if (mi is n_LoopIns.LoopIns)
            {
                LoopIns ifi = (LoopIns)mi;
                mit += "//[LoopIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                // Expression-based instructions save their parameter from MyEXP.Get(); EventIns
                // saves EventEntry and UserFunctionIns saves UserName in the same "[参数]" slot.
                mit += "//[参数] " + ifi.MyEXP.Get() + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/LoopIns],\n";
                return mit;
            }
            else if (mi is n_WhileIns.WhileIns)
            {
                WhileIns ifi = (WhileIns)mi;
                // Written under the "[IfIns]" tag, which TextToVar and AddTextToGPanel both route
                // to WhileInsConfig.
                mit += "//[IfIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.MyEXP.Get() + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/IfIns],\n";
                return mit;
            }
            else if (mi is n_IfElseIns.IfElseIns)
            {
                IfElseIns ifi = (IfElseIns)mi;
                mit += "//[IfElseIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.MyEXP.Get() + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/IfElseIns],\n";
                return mit;
            }
            else if (mi is n_ElseIns.ElseIns)
            {
                ElseIns ifi = (ElseIns)mi;
                mit += "//[ElseIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/ElseIns],\n";
                return mit;
            }
            else if (mi is n_CondiEndIns.CondiEndIns)
            {
                CondiEndIns ifi = (CondiEndIns)mi;
                mit += "//[CondiEndIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/CondiEndIns],\n";
                return mit;
            }
            else if (mi is n_WaitIns.WaitIns)
            {
                WaitIns ifi = (WaitIns)mi;
                mit += "//[WaitIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.MyEXP.Get() + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/WaitIns],\n";
                return mit;
            }
            else if (mi is n_EventIns.EventIns)
            {
                EventIns ifi = (EventIns)mi;
                mit += "//[EventIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.EventEntry + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                // ShowFollow is a bool, so it is written through its ToString as "True" or
                // "False".
                mit += "//[展开] " + ifi.ShowFollow + ",\n";
                mit += "//[/EventIns],\n";
                return mit;
            }
            else if (mi is n_UserFunctionIns.UserFunctionIns)
            {
                UserFunctionIns ifi = (UserFunctionIns)mi;
                mit += "//[UserFunctionIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.UserName + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[展开] " + ifi.ShowFollow + ",\n";
                mit += "//[/UserFunctionIns],\n";
                return mit;
            }
            else if (mi is n_FuncIns.FuncIns)
            {
                FuncIns ifi = (FuncIns)mi;
                mit += "//[FuncIns],\n";
                mit += "//[名称] " + ifi.Name + ",\n";
                mit += "//[参数] " + ifi.MyEXP.Get() + ",\n";
                mit += "//[坐标] X = " + ifi.SX + ",\n";
                mit += "//[坐标] Y = " + ifi.SY + ",\n";
                mit += "//[角度] " + ifi.Angle + ",\n";
                mit += "//[/FuncIns],\n";
                return mit;
            }
            return null;
        }

        /// <summary>
        /// Writes the links of one instruction by name: its PreIns and NextIns, plus the end block
        /// of structured instructions. re starts null and string concatenation treats null as
        /// empty, so an instruction with no links returns null.
        /// </summary>
        public static string SaveInsLink(MyIns mi)
        {
            string re = null;
            if (mi.PreIns != null)
            {
                // Links store names only, so the saved names are what the "[指令链接]" handlers have
                // to look up when the text is read back.
                re += "//[指令链接] " + mi.Name + " PreIns -> " + mi.PreIns.Name + ",\n";
            }
            if (mi.NextIns != null)
            {
                re += "//[指令链接] " + mi.Name + " NextIns -> " + mi.NextIns.Name + ",\n";
            }

            // Each structured instruction also records which block closes it, written as a
            // "CondiEnd" link to InsEnd.
            if (mi is EventIns)
            {
                re += "//[Event结构链接] " + mi.Name + " CondiEnd -> "
                    + ((EventIns)mi).InsEnd.Name + ",\n";
            }

            if (mi is UserFunctionIns)
            {
                re += "//[UserFunction结构链接] " + mi.Name + " CondiEnd -> "
                    + ((UserFunctionIns)mi).InsEnd.Name + ",\n";
            }

            if (mi is ForeverIns)
            {
                re += "//[Forever结构链接] " + mi.Name + " CondiEnd -> "
                    + ((ForeverIns)mi).InsEnd.Name + ",\n";
            }

            if (mi is LoopIns)
            {
                re += "//[Loop结构链接] " + mi.Name + " CondiEnd -> "
                    + ((LoopIns)mi).InsEnd.Name + ",\n";
            }

            if (mi is WhileIns)
            {
                re += "//[While结构链接] " + mi.Name + " CondiEnd -> "
                    + ((WhileIns)mi).InsEnd.Name + ",\n";
            }

            // An if with an else writes two lines, if to else and else to its end block; without
            // an else a single "[IfElseEnd结构链接]" line ties the if to its own InsEnd.
            if (mi is IfElseIns)
            {
                IfElseIns ifmi = (IfElseIns)mi;
                if (ifmi.ElseIns != null)
                {
                    re += "//[IfElse结构链接] " + mi.Name + " ElseIns -> "
                   + ifmi.ElseIns.Name + ",\n";

                    re += "//[Else结构链接] " + ifmi.ElseIns.Name + " CondiEnd -> "
                        + ifmi.ElseIns.InsEnd.Name + ",\n";
                }
                else
                {
                    re += "//[IfElseEnd结构链接] " + mi.Name + " InsEnd -> "
                        + ifmi.InsEnd.Name + ",\n";
                }
            }

            return re;
        }


        /// <summary>
        /// Assigns every module a ChipIndex naming the controller it belongs to, and rebuilds the
        /// shared ControlList, ControlNumber and isVmProgram from scratch on each call.
        /// </summary>
        private static void ClearControlList(ImagePanel GPanel)
        {
            isVmProgram = false;

            MyObject[] ml = GPanel.myModuleList.ModuleList;
            // A new array and a zero count on every call, so controllers from an earlier call are
            // dropped.
            ControlList = new MyObject[100]; // 限制最大有100个控制器
            ControlNumber = 0; // 由于是新生成的，控制器数目将会是0

            // 基础数值赋值
            for (int i = 0; i < ml.Length; i++)                 // 遍历模块队列
            {
                if (ml[i] == null) continue; 

                // Every module starts at index 0, so modules never reached by a later pass belong
                // to controller 0.
                ml[i].ChipIndex = 0; // 默认的代码段索引为0
                if (ml[i] is HardModule)
                {
                    HardModule mo = (HardModule)ml[i]; 

                    if (mo.isControlModule) // 如果当前为控制器 
                    {
                      // 加入控制器的索引表
                        ControlList[ControlNumber] = mo; 

                      // 控制器的索引值为其在控制器列表中的位置
                        mo.ChipIndex = ControlNumber; 
                      // 控制器数目加一
                        ControlNumber ++; 
                    } // if
                } // if
            } // for

            // Runs only when no HardModule is a controller; then isVmProgram is set and
            // MyFileObject controllers are numbered instead, in list order.
            if (ControlNumber == 0) 
            {// 这表明不存在一个显式的控制器
                isVmProgram = true; 

                // 基础数值赋值
                for (int i = 0; i < ml.Length; i++)                 // 遍历模块队列
                {
                    if (ml[i] == null) continue; 

                    // Indices are reset again so the fallback numbering starts from the same state
                    // as the first pass.
                    ml[i].ChipIndex = 0; // 默认的代码段索引为0
                    if (ml[i] is MyFileObject)
                    {
                        MyFileObject mo = (MyFileObject)ml[i]; 

                        if (mo.isControlModule) // 如果当前为控制器 
                        {
                            // 加入控制器的索引表
                            ControlList[ControlNumber] = mo; 

                            // 控制器的索引值为其在控制器列表中的位置
                            mo.ChipIndex = ControlNumber; 
                            // 控制器数目加一
                            ControlNumber ++; 
                        } // if 
                    } // if
                } // for
            } // if 

            // A non-controller module takes the index of the module its first port connects to.
            // The pass repeats until no index changes, so a module chained through another
            // non-controller also gets the controller's index, whatever the list order.
            bool Changed;
            do
            {
            Changed = false;
            for (int i = 0; i < ml.Length; i++) 
            {
                if (ml[i] == null) 
                    continue; 

                if(ml[i] is HardModule)
                {
                    HardModule mdl = (HardModule)ml[i]; 

                    if(mdl.isControlModule)
                    {
                        continue; // 控制器不用搜寻归属了 
                    }
                
                    if(mdl.PORTList.Length == 0)
                    {
                        continue; 
                    }

                    Port firstPort = mdl.PORTList[0]; 

                  // MASTER 类型的话，跳过
                    if(firstPort.ClientType == "MASTER")
                    {
                        continue; 
                    }

                    if (firstPort.TargetPort == null)
                    {
                        continue; 
                    }

                    // Changed is set only when the value differs, so the loop ends once a full
                    // pass changes nothing. E.g. list order A, B, with A's first port on B and B's
                    // on a controller with index 2: pass 1 gives A 0 and B 2, pass 2 gives A 2,
                    // and pass 3 changes nothing and ends the loop.
                    if (mdl.ChipIndex != firstPort.TargetPort.Owner.ChipIndex)
                        Changed = true;
                    mdl.ChipIndex = firstPort.TargetPort.Owner.ChipIndex; // 
                }
            } // for
            } while (Changed);
// 非控制器模块取其首个端口所连接模块的代码段索引

            for (int i = 0; i < ml.Length; i++) 
            {
                if (ml[i] == null) continue; 

                if(ml[i] is HardModule)
                {
                    HardModule mdl = (HardModule)ml[i]; 

                    if (mdl.LinkInterfaceList.Length == 0)
                        continue; 

                    // Only the first linked interface is looked at; the module takes the index of
                    // the module it names.
                    string Target = mdl.LinkInterfaceList[0][0];
                    // Only the module part before the first '.' of the first link target is used;
                    // an empty name means the module has no link.
                    string TargetModuleName = Target.Split('.')[0];
                  // 如果端口关系都不存在，就不用继续搜索了 
                    if (TargetModuleName == "")
                    {
                        continue; 
                    }

                  // 获得模块关联关系列表
                    MyObject mo = GPanel.myModuleList.GetModuleFromName(TargetModuleName);
                    // A name that matches no module leaves the index as the earlier passes set it.
                    if (mo != null) mdl.ChipIndex = mo.ChipIndex;
                } // if (ml...)
            } // for

        } // end void ClearControlList


        /// <summary>
        /// Reads the workbench section up to its end row and returns that row's index, or
        /// ConfigList.Length when the end row is missing.
        /// </summary>
        private static int TableConfig(ImagePanel GPanel, string[][] ConfigList, int i)
        {
            string Version = null;
            for (; i < ConfigList.Length; i++)
            {
                string[] cut = ConfigList[i];
                if (cut[0] == "[工作台]")
                    continue;

                if (cut[0] == "[工作台结束]")
                    break;

                if (cut[0] == "[坐标]")
                {
                    // Coordinate rows have the form "[坐标] X = 120", so cut[1] is the axis and
                    // cut[3] the number, the same layout SaveIns writes.
                    if (cut[1] == "X")
                        GPanel.StartX = int.Parse(cut[3]);
                    else if (cut[1] == "Y")
                        GPanel.StartY = int.Parse(cut[3]);
                    else
                        System.Windows.Forms.MessageBox.Show("<工作台配置> 未知的配置项: " + cut[1]);
                }
                else if (cut[0] == "[自动布局]")
                {
                    // This item is accepted and ignored, so it is not reported as unknown.
                    continue;
                }
                else if (cut[0] == "[语言]")
                {
                    GPanel.myModuleList.Language = cut[1];
                }
                else if (cut[0] == "[模块放缩]")
                {
                    // Scale is a static member of HardModule, so this value applies to every
                    // hardware module; float.Parse uses the current culture's number format.
                    HardModule.Scale = float.Parse(cut[1]);
                }
                else if (cut[0] == "[软件加速]")
                {
                    GPanel.voffset = int.Parse(cut[1]);
                }
                else if (cut[0] == "[操作系统]")
                {
                    GPanel.OSPath = cut[1];
                }
                else if (cut[0] == "[版本号]")
                {
                    Version = cut[1];
                }
                else
                {
                    ConfigError("<工作台配置> 未知的配置项: " + cut[0]);
                }
            }
            return i;
        } // end TableConfig


        /// <summary>
        /// Builds one note from its section: name, position, width and text are collected first and
        /// applied to the GNote through SetUserValue once the loop ends. The note is added even
        /// when the end row is missing, and the return value follows the same end-row rule as
        /// TableConfig.
        /// </summary>
        private static int NoteConfig(MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string Name = null;
            string Text = "";
            int X = 0;
            int Y = 0;
            int Width = 0;
            GNote note = new GNote();

            for (; i < ConfigList.Length; i++)
            {
                string[] cut = ConfigList[i];
                if (cut[0] == "[描述]")
                    continue;

                if (cut[0] == "[描述结束]")
                    break;

                if (cut[0] == "[名称]")
                {
                    Name = cut[1];
                }
                else if (cut[0] == "[坐标]")
                {
                    if (cut[1] == "X")
                        X = int.Parse(cut[3]);
                    else if (cut[1] == "Y")
                        Y = int.Parse(cut[3]);
                    else
                        System.Windows.Forms.MessageBox.Show("<ModuleConfig> 未知的坐标配置项: " + cut[1]);
                }
                else if (cut[0] == "[尺寸]")
                {
                    if (cut[1] == "Width")
                        Width = int.Parse(cut[3]);
                    else
                        G.FlashBox.Run("<ModuleConfig> 未知的尺寸配置项: " + cut[1]);
                }
                else if (cut[0] == "[参数]")
                {
                    // 读取到 [参数结束] 为止的所有行作为描述文本
                    for (int j = i + 1; j < ConfigList.Length; j++)
                    {
                        if (ConfigList[j][0] == "[参数结束]")
                        {
                            // Setting i to the end-marker row makes the outer loop skip the text
                            // rows. Without that row i stays where it was, and the outer loop
                            // reads the same rows again as note items.
                            i = j;
                            Text = Text.TrimEnd('\n');
                            break;
                        }
                        Text += string.Join(" ", ConfigList[j]) + "\n";
                    }
                }
                else
                {
                    ConfigError("<ModuleConfig> 未知的配置项: " + cut[0]);
                }
            }

            note.SetUserValue(Name, Text, X, Y, Width);
            myModuleList.Add(note);
            return i;
        } // end NoteConfig

    } // end class 


} // end namespace
