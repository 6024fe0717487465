/*
 * Turns a saved project's text configuration and its graphical objects into generated program
 * text. The Link*Config methods each take one parsed record, a row of ConfigList whose field 1
 * names a source object and field 4 a target. They rebuild object references: port connections
 * with colour and route points, instruction chains, and the start/end pairing of block
 * instructions. Each returns the row index unchanged. AutoDefineCode writes global variable
 * definitions for one chip and appends icon setup to the shared InitCode, and AutoFlowCode builds
 * the event dispatch loop through SwitchLoopCode, then adds user code from GetUserCode, which
 * walks each event or function chain through ConvertOneMyIns along the NextIns links that
 * LinkInsConfig restores.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.IO;
using Microsoft.Win32;

namespace n_GUIcoder
{
	public static partial class GUIcoder
	{
        /// <summary>
        /// Reads one extension file per language, skipping entry 0 of LanguageList, so entry i
        /// fills result slot i-1 and the result has LanguageList.Length - 1 slots. A language whose
        /// file does not exist leaves a null slot. For example, with {"x","en","cn"} and only
        /// extend_cn.txt present, the result is [null, message for cn].
        /// </summary>
        public static ModuleMessage[] LoadExtendFile(string Folder, string[] LanguageList)
        {
            string[] Language = new string[LanguageList.Length - 1];
            ModuleMessage[] ExtendModuleMessage = new ModuleMessage[LanguageList.Length - 1];
            for (int i = 1; i < LanguageList.Length; i++)
            {
                // The file is looked up as Folder, the OS path separator, then
                // "extend_<language>.txt".
                string ExtendMesText, ExtendFileName = Folder + n_OS.OS.PATH_S + "extend_" + LanguageList[i] + ".txt";
                if (!File.Exists(ExtendFileName))
                {
                    continue;
                }
                
                ExtendMesText = n_OS.VIO.OpenTextFile(ExtendFileName);
                ExtendModuleMessage[i - 1] = new ModuleMessage();
                ExtendModuleMessage[i - 1].Language = LanguageList[i];
                ParseExtendMes(ExtendMesText, ExtendModuleMessage[i - 1]);
            }
            return ExtendModuleMessage;
        }
        /// <summary>
        /// Parses the extension text line by line, splitting on '\n' only. A &lt;module&gt; block
        /// becomes ModuleMes, a &lt;name&gt; header sets the module names, and each &lt;member&gt;
        /// header plus its body becomes one MemberMes. Members are gathered in a scratch array with
        /// room for 100 entries, then copied into a list of exactly the filled count.
        /// </summary>
        private static void ParseExtendMes(string Mes, ModuleMessage mm)
        {
            string[] Mes_Line = Mes.Split('\n');
            string TempMes = "";
            MemberMes[] ExtendMemberMes = new MemberMes[100];
            int ExtendMemberMesIndex = 0;
            for (int i = 0; i < Mes_Line.Length; i++)
            {
                // Lines between <module> and </module> are joined with newlines, the trailing
                // newline is trimmed, and i jumps to the closing line so the outer loop resumes
                // after it. Without a closing tag, every remaining line is collected and i does
                // not move.
                if (Mes_Line[i].StartsWith("<module>"))
                {
                    for (int j = i + 1; j < Mes_Line.Length; j++)
                    {
                        if (Mes_Line[j].StartsWith("</module>"))
                        {
                            i = j;
                            TempMes = TempMes.TrimEnd('\n');
                            break;
                        }
                        TempMes += Mes_Line[j] + "\n";
                    }
                }
                // Header words 1 and 2 are the inner and user names. The scan for </name> does not
                // move i, so lines inside a name block are still visited by the outer loop.
                if (Mes_Line[i].StartsWith("<name>"))
                {
                    // The final character of the header line is dropped before splitting on
                    // spaces, so a header is expected to end with one extra character.
                    string Vars = Mes_Line[i].Remove(Mes_Line[i].Length - 1);
                    string[] NameVars = Vars.Split(' ');
                    mm.InnerName = NameVars[1];
                    mm.UserName = NameVars[2];
                    for (int j = i + 1; j < Mes_Line.Length; j++)
                    {
                        if (Mes_Line[j].StartsWith("</name>"))
                        {
                            break;
                        }
                    }
                }
                else if (Mes_Line[i].StartsWith("<member>"))
                {
                    string Vars = Mes_Line[i].Remove(Mes_Line[i].Length - 1);
                    string[] VarsSplit = Vars.Split(' ');
                    string Type = "", InnerName = "", UserName = "";
                    // "<member> Inner" gives only an inner name, with empty type and user name.
                    // Longer headers read type, inner name, then all remaining words rejoined with
                    // single spaces as the user name. Example: "<member> int32 speed Motor speed"
                    // gives Type "int32", InnerName "speed", UserName "Motor speed".
                    if (VarsSplit.Length == 2)
                    {
                        InnerName = VarsSplit[1];
                    }
                    else
                    {
                        Type = VarsSplit[1];
                        InnerName = VarsSplit[2];
                        for (int m = 3; m < VarsSplit.Length; m++)
                            UserName += VarsSplit[m] + " ";
                        UserName = UserName.TrimEnd(' ');
                    }
                    ExtendMemberMes[ExtendMemberMesIndex] = new MemberMes();
                    ExtendMemberMes[ExtendMemberMesIndex].InnerName = InnerName;
                    ExtendMemberMes[ExtendMemberMesIndex].UserName = UserName;
                    ExtendMemberMes[ExtendMemberMesIndex].Type = Type;
                    string MemberText = "";
                    // The member body runs up to </member>. It is joined with newlines and the
                    // last newline trimmed, and i moves to the closing line.
                    for (int j = i + 1; j < Mes_Line.Length; j++)
                    {
                        if (Mes_Line[j].StartsWith("</member>"))
                        {
                            i = j;
                            MemberText = MemberText.TrimEnd('\n');
                            break;
                        }
                        MemberText += Mes_Line[j] + "\n";
                    }
                    ExtendMemberMes[ExtendMemberMesIndex].Mes = MemberText;
                    ExtendMemberMesIndex ++;
                }
            }
            mm.MemberMesList = new MemberMes[ExtendMemberMesIndex];
            for (int i = 0; i < ExtendMemberMesIndex; i++)
                mm.MemberMesList[i] = ExtendMemberMes[i];
            mm.ModuleMes = TempMes;
        }

		/// <summary>
		/// Restores one port connection record. Its fields are: [1] source module, [2] port, [3]
		/// text whose part after '#' is the colour index, [4] target module, [5] target port, [6]
		/// an optional mid-port index, and [7] onward "x,y" route points. If the source module is
		/// not found, nothing is changed.
		/// </summary>
		private static int LinkConfig( n_MyObjectList.MyObjectList myModuleList, n_MidPortList.MidPortList myMidPortList, string[][] ConfigList, int i )
		{
			string[] LinkText = ConfigList[i];
			n_HardModule.HardModule m = (n_HardModule.HardModule)myModuleList.GetModuleFromName( LinkText[1] );
			if ( m == null ) return i;//?删除模块
            n_HardModule.Port p = m.GetPort( LinkText[2] );
			// An INTERFACE port links to the whole target module, and field 5 is not used.
			if ( p.FuncName == "INTERFACE" ) 
			{
				p.TargetModule = (n_HardModule.HardModule)myModuleList.GetModuleFromName( LinkText[4] );
			}
			else
			{
                // If the target module is missing or is not a HardModule, the exception is caught
                // and a message shows the target names. Colour and route points are still applied
                // afterwards.
                try
                {
                    p.TargetPort = ((n_HardModule.HardModule)myModuleList.GetModuleFromName(LinkText[4])).GetPort(LinkText[5]);
                }
                catch
                {
                    MessageBox.Show(LinkText[4] + "," + LinkText[5]);
                }
			}
			// The colour index is the integer after the first '#'; for "line#3" it is 3. Without a
			// '#', the port keeps its current colour.
			int ColorIdx = LinkText[3].IndexOf('#');
			if ( ColorIdx != -1 ) 
			{
				p.ColorIndex = int.Parse( LinkText[3].Remove(0,ColorIdx+1) );
			}
			if ( LinkText.Length > 6 )
			{
				int MidPortIndex = int.Parse(LinkText[6]);
				p.MidPortIndex = MidPortIndex;
                // The mid-port index is registered with SetList before the route points from field
                // 7 onward are added under it.
                myMidPortList.SetList(MidPortIndex);
				for ( int k = 7; k < LinkText.Length; k++ )
				{
					string[] PortPos = LinkText[ k ].Split(',');
					float posX = float.Parse(PortPos[0]);
					float posY = float.Parse(PortPos[1]);
					myMidPortList.AddPort( MidPortIndex, posX, posY );
				}
			}
			return i;
		}
        /// <summary>
        /// Sets one link, PreIns or NextIns chosen by field 2, from the source instruction to the
        /// target. Each direction of a chain is therefore restored by its own record. Any other
        /// field value only shows a message.
        /// </summary>
        private static int LinkInsConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_MyIns.MyIns m1 = (n_MyIns.MyIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_MyIns.MyIns m2 = (n_MyIns.MyIns)myModuleList.GetModuleFromName(LinkText[4]);
            if (LinkText[2] == "PreIns")
            {
                m1.PreIns = m2;
            }
            else if (LinkText[2] == "NextIns")
            {
                m1.NextIns = m2;
            }
            else
                    MessageBox.Show("<LinkInsConfig> 未知的配置项: " + LinkText[2]);
            return i;
        }
        /// <summary>
        /// The function start and its end block point at each other, and the end block is marked
        /// CanLinked = false. The event, loop, forever and while versions follow the same pairing,
        /// but only the function and event versions clear CanLinked.
        /// </summary>
        private static int LinkUserFunctionConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_UserFunctionIns.UserFunctionIns m1 = (n_UserFunctionIns.UserFunctionIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m2.InsStart = m1;
            m2.CanLinked = false;
            return i;
        }
        private static int LinkEventConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_EventIns.EventIns m1 = (n_EventIns.EventIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m2.InsStart = m1;
            m2.CanLinked = false;
            return i;
        }
        private static int LinkLoopConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_LoopIns.LoopIns m1 = (n_LoopIns.LoopIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m2.InsStart = m1;
            return i;
        }
        private static int LinkForeverConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_ForeverIns.ForeverIns m1 = (n_ForeverIns.ForeverIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m2.InsStart = m1;
            return i;
        }
        private static int LinkWhileConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_WhileIns.WhileIns m1 = (n_WhileIns.WhileIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m2.InsStart = m1;
            return i;
        }
        /// <summary>
        /// Pairs an if with its else block. The else records the if as its start, which
        /// LinkElseConfig later relies on.
        /// </summary>
        private static int LinkIfElseConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_IfElseIns.IfElseIns m1 = (n_IfElseIns.IfElseIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_ElseIns.ElseIns m2 = (n_ElseIns.ElseIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.ElseIns = m2;
            m2.InsStart = m1;
            return i;
        }
        /// <summary>
        /// An if without an else links straight to its end block, and ElseIns is set to null
        /// explicitly.
        /// </summary>
        private static int LinkIfElseEndConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_IfElseIns.IfElseIns m1 = (n_IfElseIns.IfElseIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.ElseIns = null;	//IfElseEnd模块的ElseIns成员为空，处理函数的时候需要注意
            m1.InsEnd = m2;
            m2.InsStart = m1;
            return i;
        }
        /// <summary>
        /// The else block, its if (reached through InsStart), and the end block all share one end.
        /// The end's start is the if, not the else. LinkIfElseConfig must already have run for this
        /// else; otherwise InsStart is not set.
        /// </summary>
        private static int LinkElseConfig(n_MyObjectList.MyObjectList myModuleList, string[][] ConfigList, int i)
        {
            string[] LinkText = ConfigList[i];
            n_ElseIns.ElseIns m1 = (n_ElseIns.ElseIns)myModuleList.GetModuleFromName(LinkText[1]);
            n_CondiEndIns.CondiEndIns m2 = (n_CondiEndIns.CondiEndIns)myModuleList.GetModuleFromName(LinkText[4]);
            m1.InsEnd = m2;
            m1.InsStart.InsEnd = m2;
            m2.InsStart = m1.InsStart;	//else和ifelse是同一个end模块,那么else模块的开始应该为ifelse模块
            return i;
        }

        /// <summary>
        /// Builds the global variable declarations for variables on ChipIndex only. It starts from
        /// null and relies on string concatenation treating null as empty. As a side effect, it
        /// appends icon creation calls to InitCode.
        /// </summary>
        private static string AutoDefineCode( int ChipIndex, n_MyObjectList.MyObjectList myModuleList  )
        {
            string code = null;
            int BufferLength = 0;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null)
                    continue;
                else if (myModuleList.ModuleList[i] is n_GVar.GVar)
                {
                    n_GVar.GVar g = (n_GVar.GVar)myModuleList.ModuleList[i];
                    if (g.ChipIndex != ChipIndex) continue;
                    // A non-empty storage type is written before every declaration form, including
                    // the const and array forms below.
                    if (g.StoreType != "")
                        code += g.StoreType + " ";
                    if (!g.isConst)
                    {
                        code += g.VarType + " " + g.Name + ";\n";
                    }
                    else if (g.VarType == "int32")
                    {
                        code += "const " + g.VarType + " " + g.Name + " = " + g.Value + ";\n";
                    }
                    else if (g.VarType == "Astring")
                    {
                        // Astring and Rstring constants become code-space arrays of int8 and
                        // uint8, with the stored value written as the initialiser.
                        code += "[#.code int8*?] " + g.Name + " = " + g.Value + ";\n";
                    }
                    else if (g.VarType == "Rstring")
                    {
                        code += "[#.code uint8*?] " + g.Name + " = " + g.Value + ";\n";
                    }
                    else if (g.VarType == "bitmap" || g.VarType == "font")
                    {
                        if (g.Value != "")
                        {
                            string b = g.Value;
                            // When the value starts with "V1_RightDown", 13 characters are
                            // removed: the 12-character prefix plus the one after it. The rest is
                            // the array body.
                            if (b.StartsWith("V1_RightDown")) b = b.Remove(0, 13);
                            code += "[#.code uint8*?] " + g.Name + " =\n[\n" + b +"\n];\n";
                        }
                        else
                        {
                            // With no stored data, an icon struct is declared and created at init
                            // time, and its buffer need of 2 + W * (H / 8) bytes is added to the
                            // total. H / 8 is integer division, so 128x64 adds 2 + 128 * 8 = 1026,
                            // and a height of 12 counts as one row of 8.
                            code += "->struct GUI.icon " + g.Name + ";\n";
                            int W = g.BitmapWidth, H = g.BitmapHeight;

                            InitCode += "\t" + g.Name + " -> GUI.OS_CreateIcon( " + W + ", " + H + " );\n";
                            BufferLength += 2 + W * (H / 8);
                        }
                    }
                    else if (g.VarType == "music")
                    {
                        string b = g.Value;
                        if (b == "") b = "\n\n";
                        string[] t1 = b.Split('\n');
                        t1[1] += "255,";
                        t1[2] += "255,";
                        int PCount = 6;
                        for (int j = 0; j < t1[1].Length; j++) if (t1[1][j] == ',') PCount ++;
                        code += "[#.code uint8*?] " + g.Name + " =\n[\n"
                            + "2,0,6,0," + PCount % 256 + "," + PCount / 256 + ",\n"
                            + t1[1] + "\n" + t1[2] + "\n];\n";
                    }
                    else
                    MessageBox.Show("<AutoDefineCode> 未处理的变量类型: " + g.VarType);
                }
            }
            // The buffer length constant and its assignment are emitted only if at least one icon
            // was created. LocalVarDefine output is always appended last.
            if (BufferLength != 0)
            {
                code += ("GUI.OS_BufferLength = GUI_OS_BufferLength;\n");
                code += "const int16 GUI_OS_BufferLength = " + BufferLength + ";\n";
            }
            code += LocalVarDefine() + "\n";
            return code;
        }
        /// <summary>
        /// 得出输出代码
        /// </summary>
        /// <returns></returns>
        public static string GetUserCode(bool c, int ChipIndex, n_MyObjectList.MyObjectList myModuleList)
        {
            string fileCode = null;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null)
                    continue;
                else if (myModuleList.ModuleList[i] is n_EventIns.EventIns || myModuleList.ModuleList[i] is n_UserFunctionIns.UserFunctionIns)
                {
                    if(CodePython)
                        fileCode += ConvertOneMyInsForPython(ChipIndex, (n_MyIns.MyIns)myModuleList.ModuleList[i]);
                    else
                        fileCode += ConvertOneMyIns(ChipIndex, (n_MyIns.MyIns)myModuleList.ModuleList[i]);
                }
            }
            return fileCode;
        }
        /// <summary>
        /// Every chip gets the dispatch loop. A chip other than 0 gets one extra closing brace and
        /// no user code, while chip 0 has the user functions appended after the loop.
        /// </summary>
        private static string AutoFlowCode( int ChipIndex, n_MyObjectList.MyObjectList myModuleList, string ClientChannelName)
        {
            string flow;
            flow = SwitchLoopCode( ChipIndex, myModuleList, ClientChannelName);
            if(ChipIndex != 0)
                return flow + "}\n";
            flow += GetUserCode(true, ChipIndex, myModuleList);
            
            return flow;
        }

        /// <summary>
        /// Builds the dispatch forever loop for one chip. For each file object and each event j, it
        /// tests bit j of OS_EventFlag for bits 0 to 31, or bit j-32 of OS_EventFlag1 beyond that,
        /// so j = 35 tests OS_EventFlag1 bit 3. The bit is cleared before the handler runs. The
        /// control module's block is placed first; the others follow in list order.
        /// </summary>
        private static string SwitchLoopCode( int ChipIndex, n_MyObjectList.MyObjectList myModuleList, string ClientChannelName)
		{
			string flow = null, strMain = null;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null)
                    continue;
                if (myModuleList.ModuleList[i].ChipIndex != ChipIndex) continue;
                if (!(myModuleList.ModuleList[i] is n_MyFileObject.MyFileObject)) continue;
                n_MyFileObject.MyFileObject m = (n_MyFileObject.MyFileObject)myModuleList.ModuleList[i];
                if (m != null && m.isControlModule) strMain = m.Name;
                string strtemp = "";
                for (int j = 0; j < m.EventList.Length; j++)
                {
                    // Events with an empty handler name are skipped. In maker-lib mode, such an
                    // event is kept when the user text contains "void <module>_<event>()", and it
                    // is dispatched under that combined name.
                    if (!isMakerLib && m.EventList[j][0] == "" ) continue;
                    if(isMakerLib && m.EventList[j][0] == "" && G.ccode.UserText.IndexOf("void " + m.Name + "_" + m.EventList[j][m.GetLC()]  + "()") == -1) continue;
                    // In DRIVER_TASK mode, each event also needs a resource counter and an enable
                    // flag declared in DefineCode, and the flag is set true in InitCode.
                    if (os_type == OS_Type.DRIVER_TASK)
                    {
                        DefineCode += "uint8 x_" + m.Name + "_" + j + "_ResCount;\n";
                        DefineCode += "bool " + m.EventList[j][0] + "_enable;\n";
                        InitCode += "\t" + m.EventList[j][0] + "_enable = true;\n";
                    }

                    if (j < 32)
                    {
                        strtemp += "\t\tif( " + m.Name + ".OS_EventFlag." + j + "(bit) == 1 ) {\n";
                        strtemp += "\t\t\t" + m.Name + ".OS_EventFlag." + j + "(bit) = 0;\n";
                    }
                    else
                    {
                        strtemp += "\t\tif( " + m.Name + ".OS_EventFlag1." + (j - 32) + "(bit) == 1 ) {\n";
                        strtemp += "\t\t\t" + m.Name + ".OS_EventFlag1." + (j - 32) + "(bit) = 0;\n";
                    }

                    // Under SMOS or DRIVER, the handler is called directly. Otherwise a task is
                    // created and triggered only when the event is enabled and its resource
                    // counter is zero, and the current task's counter is stored into it first.
                    if (SMOS || os_type == OS_Type.DRIVER)
                    {
                        strtemp += "\t\t\t" + m.EventList[j][0] + "();\n";
                    }
                    else
                    {
                        string SE = m.EventList[j][0] + "_enable && ";
                        strtemp += "\t\t\tif( " + SE + "x_" + m.Name + "_" + j + "_ResCount == 0 ) {\n";
                        strtemp += "\t\t\t\tOS0.AppTCB[OS0.CurrentTaskIndex].e_res_count -> x_" + m.Name + "_" + j + "_ResCount;\n";
                        if (m.EventList[j][0] != "")
                        {
                            strtemp += "\t\t\t\tx_TempAddEvent = OS" + ChipIndex + ".CreateTask( #addr " + m.EventList[j][0] + " ); OS" + ChipIndex + ".TrigEvent( x_TempAddEvent );\n";
                        }
                        else
                        {
                            strtemp += "\t\t\t\tx_TempAddEvent = OS" + ChipIndex + ".CreateTask( #addr " + m.Name + "_" + m.EventList[j][m.GetLC()] + " ); OS" + ChipIndex + ".TrigEvent( x_TempAddEvent );\n";
                        }
                        strtemp += "\t\t\t}\n";
                    }
                    strtemp += "\t\t}\n";
                }
                if (m != null && m.isControlModule)
                    flow = strtemp + flow;
                else
                    flow += strtemp;
            }
            // After the event checks, modules for which Contain reports an OS_thread function get
            // a call on each pass of the loop.
            flow = "\tdispatch:\n\tforever {\n" + flow;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null)
                    continue;
                if (myModuleList.ModuleList[i].ChipIndex != ChipIndex) continue;
                if (myModuleList.ModuleList[i] is n_MyFileObject.MyFileObject)
                {
                    n_MyFileObject.MyFileObject m1 = (n_MyFileObject.MyFileObject)myModuleList.ModuleList[i];
                    if (Contain(m1, "function_", "OS_thread"))
                    {
                        flow += "\t\t" + myModuleList.ModuleList[i].Name + ".OS_thread();\n";
                    }
                }
            }
            if (!SMOS)
            {
                if (os_type == OS_Type.DRIVER_TASK)
                {
                    flow += "\t\tOS" + ChipIndex + ".Schedule();\n";
                    if (G.DebugMode)
                    {
                        flow += "\t\tif( OS0.DebugTick > 100 ) {\n";
                        flow += "\t\t\tOS0.DebugTick = 0;\n";

                        flow += GetModuleMember();

                        flow += "\t\t}\n";
                    }
                }
            }
            // strMain holds the name of the last control module found on this chip, and it
            // receives the watchdog call each pass in DRIVER_TASK mode. The two closing braces end
            // the forever loop and the block around it.
            if (os_type == OS_Type.DRIVER_TASK) flow += "\t\t" + strMain + ".OS_ClearWatchDog();\n";
            flow += "\t}\n";
            flow += "}\n";
            return flow;
		}

        /// <summary>
        /// Emits debug send lines for the global panel's object list, not for a list passed in.
        /// Each value is tagged with its object's index in that list. When isAuto is set, every
        /// object's DebugOpen is cleared as it is visited.
        /// </summary>
        private static string GetModuleMember()
        {
            n_MyObjectList.MyObjectList myModuleList = G.CGPanel.myModuleList;
            n_MyObject.MyObject[] List = myModuleList.ModuleList;
            string flow = "";
            for (int i = 0; i < List.Length; i++)
            {
                if (List[i] == null) continue;
                if (List[i] is n_MyFileObject.MyFileObject)
                {
                    n_MyFileObject.MyFileObject m = (n_MyFileObject.MyFileObject)List[i];
                    if (isAuto) m.DebugOpen = false;
                    for (int j = 0; j < m.ElementList.Length; j++)
                    {
                        // Only elements whose kind field has "debug" as its third underscore part
                        // are sent, and names starting with "OS_" are excluded. For example,
                        // "var_int32_debug" splits into [var, int32, debug]. Function elements are
                        // sent as calls, with "()" appended.
                        if (m.ElementList[j][1].StartsWith("function_") && !m.ElementList[j][2].StartsWith("OS_"))
                        {
                            string[] Temp = m.ElementList[j][1].Split('_');
                            if (Temp.Length >= 3 && Temp[2] == "debug")
                            {
                                flow += AddValue(i, m.Name + "." + m.ElementList[j][m.GetLC()] + "()");
                            }
                        }
                        if ((m.ElementList[j][1].StartsWith("var_") || m.ElementList[j][1].StartsWith("linkvar_")) && !m.ElementList[j][2].StartsWith("OS_"))
                        {
                            string[] Temp = m.ElementList[j][1].Split('_');
                            if (Temp.Length >= 3 && Temp[2] == "debug")
                            {
                                flow += AddValue(i, m.Name + "." + m.ElementList[j][m.GetLC()]);
                            }
                        }
                    }
                }
                if (List[i] is n_GVar.GVar)
                {
                    n_GVar.GVar m = (n_GVar.GVar)List[i];
                    if (isAuto) m.DebugOpen = false;
                    // Every global int32 variable is sent, whatever its other settings.
                    if ("?" + m.VarType == "?int32")
                    {
                        flow += AddValue(i, m.Name);
                    }
                }
            }
            return flow;
        }
        private static string AddValue(int i, string Data)
        {
            return "\t\t\tSYS_Debug.send_data( " + i + ", " + Data + " );\n";
        }

        /// <summary>
        /// Walks one instruction chain through NextIns and emits code, keeping the indent in tab.
        /// Opening a forever, loop, while or if block adds a tab, and each CondiEndIns removes one
        /// and closes a brace. The function or event header's own closing brace comes from its end
        /// block. For example: event gives "\t", if gives "\t\t", the if's end writes "\t}", and
        /// the event's end writes "}".
        /// </summary>
        private static string ConvertOneMyIns(int ChipIndex, n_MyIns.MyIns m)
        {
            string code = null;
            string tab = "\t";
            while (m != null)
            {
                if (m is n_UserFunctionIns.UserFunctionIns)
                {
                    n_UserFunctionIns.UserFunctionIns a = (n_UserFunctionIns.UserFunctionIns)m;
                    code += a.GetFuncDefine() + "\n";
                    code += "{\n";
                    tab = "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    m = m.NextIns;
                }
                else if (m is n_EventIns.EventIns)
                {
                    n_EventIns.EventIns e = (n_EventIns.EventIns)m;
                    code += "void " + e.EventEntry + "()\n";
                    code += "{\n";
                    tab = "\t";
                    code += AddInsSim(tab, ChipIndex, m);

                    m = m.NextIns;
                }
                else if (m is n_FuncIns.FuncIns)
                {
                    n_FuncIns.FuncIns e = (n_FuncIns.FuncIns)m;
                    code += AddInsSim(tab, ChipIndex, m);
                    code += tab + e.MyEXP.GetExpCode() + ";\n";
                    m = m.NextIns;
                }
                else if (m is n_WaitIns.WaitIns)
                {
                    n_WaitIns.WaitIns e = (n_WaitIns.WaitIns)m;
                    code += AddInsSim(tab, ChipIndex, m);
                    // A wait instruction becomes a loop that calls Schedule until its expression
                    // is true.
                    code += tab + "while( !(" + e.MyEXP.GetExpCode() + ") ) { OS" + ChipIndex + ".Schedule(); }\n";
                    m = m.NextIns;
                }
                else if (m is n_ForeverIns.ForeverIns)
                {
                    n_ForeverIns.ForeverIns e = (n_ForeverIns.ForeverIns)m;
                    code += tab + "forever {\n";
                    tab += "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    // The Schedule call is written right after the forever opening, so it runs at
                    // the start of every pass.
                    code += tab + "OS" + ChipIndex + ".Schedule();\n";
                    m = m.NextIns;
                }

                else if (m is n_LoopIns.LoopIns)
                {
                    n_LoopIns.LoopIns e = (n_LoopIns.LoopIns)m;
                    code += tab + "loop( " + e.MyEXP.GetExpCode() + " ) {\n";
                    tab += "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    m = m.NextIns;
                }
                else if (m is n_WhileIns.WhileIns)
                {
                    n_WhileIns.WhileIns e = (n_WhileIns.WhileIns)m;
                    code += tab + "while( " + e.MyEXP.GetExpCode() + " ) {\n";
                    tab += "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    m = m.NextIns;
                }
                else if (m is n_IfElseIns.IfElseIns)
                {
                    n_IfElseIns.IfElseIns e = (n_IfElseIns.IfElseIns)m;
                    code += tab + "if( " + e.MyEXP.GetExpCode() + " ) {\n";
                    tab += "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    m = m.NextIns;
                }
                else if (m is n_CondiEndIns.CondiEndIns)
                {
                    code += AddInsSim(tab, ChipIndex, m);
                    // When the indent is already empty, a warning message is set instead of
                    // removing a tab, and the closing brace is still written.
                    if (tab.Length != 0)
                    {
                        tab = tab.Remove(0, 1);
                    }
                    else
                    {
                        n_Debug.Warning.ErrorMessage = "用户您好, 刚刚捕获了一个小小的软件异常, 应该不会影响您的后续操作.";
                    }
                    code += tab + "}\n";
                    m = m.NextIns;
                }
                else if (m is n_ElseIns.ElseIns)
                {
                    // An else closes the if body at the outer depth, then opens the else body one
                    // tab deeper.
                    tab = tab.Remove(0, 1);
                    code += tab + "}\n";
                    code += tab + "else {\n";
                    tab += "\t";
                    code += AddInsSim(tab, ChipIndex, m);
                    m = m.NextIns;
                }
                else
                {
                    // An unknown instruction type shows a message and returns null, discarding all
                    // code built so far for this chain.
                    MessageBox.Show("<ConvertOneMyIns> 未知的指令: " + m.GetType());
                    return null;
                }
            }
            return code;
        }
    }

}
