/*
 * Converts between a graphical workbench and text. It splits a source file into a user part and a
 * generated part, loads component files (a serialized config string followed by an image) into
 * port and bus arrays, and reads the comment-encoded configuration block. VarToText writes the
 * workbench back out as generated code followed by that same block. Each config line is "//", a
 * bracketed key and space-separated values, then a trailing ",". These lines sit between start and
 * end marker lines, and GetConfigFromText parses exactly that shape for LoadModule. Static fields
 * carry generation state between VarToText and the generator helpers it calls in a fixed order, so
 * VarToText clears the error and string-library state before it starts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using n_HardModule;
using n_MidPortList;
using n_MyObject;
using n_GVar;
using n_ImagePanel;
using n_MyIns;
using n_UserModule;
using n_UIModule;
using NPinyin;
using n_GNote;
using n_GUIset;

namespace n_GUIcoder
{
    public static partial class GUIcoder
    {
        public static bool isVmProgram = false;

        public static bool isClientProgram = false;

        static bool SMOS = false;//是否使用SMOS的操作系统进行存储

        static MyObject[] ControlList;

        /// <summary>
        /// Upper bound of the per-control generation loop in VarToText, which runs after
        /// ClearControlList has been called on the panel.
        /// </summary>
        static int ControlNumber = 0;

        /// <summary>
        /// Reset to a one-line declaration at the start of each control's iteration in VarToText,
        /// then emitted after that control's generated code.
        /// </summary>
        public static string DefineCode;

        /// <summary>
        /// Each iteration in VarToText restarts this as the opening of an OS_VarInit body, and
        /// VarToText closes it with "}" after any SMOS init code, so helpers only ever append
        /// statements inside it.
        /// </summary>
        static string InitCode;

        /// <summary>
        /// Cleared at the start of VarToText; if any generator sets it, the system string library
        /// include is appended once after all control code.
        /// </summary>
        public static bool LoadStringLib = false;

        public static int ProtocalNumber = 0;//通讯器的协议号计数
        public static bool ExistShowNumberIns = false;
        public static bool ExistClearNumberIns = false;

        static string CommonRefLoad = "";
        static string CommonRefFunc1 = "";
        static string CommonRefFunc2 = "";
        static string UsedCommonRefCode = "";//记录中已经使用过的一种引用方法, 这样别处使用时无需重新编译


        static int SYS_ServoID;//记录
        static string UsedMasterPort;

        /// <summary>
        /// Used only when SMOS is set: VarToText wraps SMOS_OS_runList and SMOS_OS_run100usList in
        /// OS_run and OS_run100us bodies, and appends the define and init parts after DefineCode
        /// and InitCode.
        /// </summary>
        static string SMOS_OS_runDefine;
        static string SMOS_OS_runInit;
        static string SMOS_OS_runList;
        static string SMOS_OS_run100usList;


        public static bool SimulateMode = false;
        static bool HaseServo = false;

        public static bool isAuto = false;

        /// <summary>
        /// These three error fields are cleared at the start of every VarToText call, so they
        /// describe only the latest generation run.
        /// </summary>
        public static bool ExistError = false;

        public static string ErrorMessage = null;
        public static MyObject ErrorObject = null;

        static OS_Type os_type = OS_Type.NONE;

        //组件文件只允许反序列化字符串和图片类型
        sealed class ModuleFileBinder : SerializationBinder
        {
            /// <summary>
            /// Lets the formatter resolve only System.String and types whose name starts with
            /// System.Drawing., which covers the string and Image that LoadModule reads. Any other
            /// type name, or a permitted name that Type.GetType cannot resolve, raises
            /// SerializationException and stops deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != null && (typeName == "System.String" || typeName.StartsWith("System.Drawing.")))
                {
                    Type t = Type.GetType(typeName + ", " + assemblyName);
                    if (t != null)
                    {
                        return t;
                    }
                }
                throw new SerializationException("<GUIcoder> 组件文件中包含不允许的类型: " + typeName);
            }
        }

        public static void Init()
        {
        }
        #region "代码生成"
        /// <summary>
        /// Lines before the first line starting with a hidden-text or GUI marker go to UserText,
        /// each followed by "\n". That marker line and every line after it go to GCode, joined by
        /// "\n" with no trailing newline. Once a marker is seen, the remaining lines never switch
        /// back to UserText. Example: "a\n//[图形界面],\nb" gives UserText "a\n" and GCode
        /// "//[图形界面],\nb".
        /// </summary>
        public static void CodeSplit(string Source, ref string UserText, ref string GCode)
        {
            bool isGCode=true;

            StringBuilder sb = new StringBuilder("");//生成gcode的字符
            StringBuilder sb_user = new StringBuilder("");//通讯器自定义代码的字符


            string[] s = Source.Split('\n');

            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].StartsWith("//[文字隐藏],") || s[i].StartsWith("//[图形界面],"))
                {
                    isGCode = false;
                }
                if (isGCode == true)
                {
                    sb_user.Append(s[i]);
                    sb_user.Append("\n");
                }
                else
                {
                    sb.Append(s[i]);
                    if (i!=s.Length-1)
                    {
                        sb.Append("\n");
                    }
                }
            }

            // With no marker in the source, GCode is left as the caller passed it rather than set
            // to an empty string.
            if (!isGCode)
            {
                GCode = sb.ToString();
            }
            UserText = sb_user.ToString();
        }

        /// <summary>
        /// 加载组件文件
        /// </summary>
        public static void LoadModule(string FullPath, ref BasePort[] tPortList, ref BasePort[] tZWireList, ref int PORTLength, ref int ZWireLength, ref string BaseName, ref string BackFilePath, ref Image BackImage, ref string UserName, ref string ImageList, ref string DriverFilePath, ref string Config, ref Size sz, ref string InitDataList, ref string SimValueList, ref bool isControlModule, ref bool isClientModule, ref bool isClientControlPad, ref bool isClientChannel, ref bool isVHRemoModule, ref bool isYuanJian,ref bool CanSwap,ref string Version)
        {
            // The file must hold exactly two serialized objects in this order, the config text and
            // then the background image, because the second Deserialize call reads where the first
            // one stopped.
            string svalue;
            using (Stream fs = File.Open(FullPath, FileMode.Open))
            {
            BinaryFormatter bft = new BinaryFormatter();
            bft.Binder = new ModuleFileBinder();

            svalue = (string)bft.Deserialize(fs);
            BackImage = (Image)bft.Deserialize(fs);
            }



            string[][] values = GetConfigFromText(svalue);

            // Fixed capacity of 310 entries each for ports and buses; PORTLength and ZWireLength
            // report how many entries were filled.
            tPortList = new BasePort[310];
            tZWireList = new BasePort[310];
            PORTLength = 0;
            ZWireLength = 0;

            // Defaults to "0" so that files without a [Version] line use integer coordinates; a
            // [Version] line must come before any port or bus line to change how later coordinates
            // are parsed.
            Version = "0";
            // Stays null when the file has no [Simulate] lines, so callers can tell "none" apart
            // from an empty list.
            SimValueList = null;
            BackFilePath = null;
            for (int i = 0; i < values.Length; i++)
            {

                string[] v = values[i];

                if (v[0] == "[Version]")
                {
                    Version = v[1];
                }
                else if (v[0] == "[基本名称]")
                {
                    BaseName = v[1];
                }
                else if (v[0] == "[驱动文件路径]")
                {
                }
                else if (v[0] == "[背景图片路径]")
                {
                    BackFilePath = v[1];
                }
                else if (v[0] == "[UserName]")
                {
                    UserName = v[1];
                }
                else if (v[0] == "[ImageList]")
                {
                    // Extensions are rewritten from .png to .jpg, and if the first entry lacks the
                    // "a" prefix, every comma-separated entry gets one. For example, "x.png,y.png"
                    // becomes "ax.jpg,ay.jpg". A list that is already prefixed is left unchanged.
                    ImageList = v[1];
                    ImageList = ImageList.Replace(".png", ".jpg");
                    if (ImageList!="" && !ImageList.StartsWith("a"))
                    {
                        ImageList = "a" + ImageList.Replace(",", ",a");
                    }
                }
                else if (v[0] == "[DriverFilePath]")
                {
                    DriverFilePath = v[1];
                }
                else if (v[0] == "[Config]")
                {
                    Config = v[1];
                }
                else if (v[0] == "[Init]")
                {
                    // Appends to whatever InitDataList held on entry, and several [Init] lines are
                    // concatenated with no separator.
                    InitDataList += v[1];
                }
                else if (v[0]=="[Simulate]")
                {
                    // Each [Simulate] value becomes its own line; the final trailing newline is
                    // trimmed after the loop.
                    SimValueList = SimValueList + v[1] + "\n";
                }
                else if (v[0] == "[isControlModule]")
                {
                    // Each boolean flag below is set true only by the exact text "True"; any other
                    // value, including "true", sets it false, and a flag whose key is absent keeps
                    // the caller's value.
                    if (v[1] == "True")
                    {
                        isControlModule = true;
                    }
                    else
                    {
                        isControlModule = false;
                    }
                }
                else if (v[0] == "[isClientModule]")
                {
                    if (v[1] == "True")
                    {
                        isClientModule = true;
                    }
                    else
                    {
                        isClientModule = false;
                    }
                }
                else if (v[0] == "[isClientControlPad]")
                {
                    if (v[1] == "True")
                    {
                        isClientControlPad = true;
                    }
                    else
                    {
                        isClientControlPad = false;
                    }
                }
                else if (v[0] == "[isClientChannel]")
                {
                    if (v[1] == "True")
                    {
                        isClientChannel = true;
                    }
                    else
                    {
                        isClientChannel = false;
                    }
                }
                else if (v[0] == "[isVHRemoModule]")
                {
                    if (v[1] == "True")
                    {
                        isVHRemoModule = true;
                    }
                    else
                    {
                        isVHRemoModule = false;
                    }
                }
                else if (v[0] == "[isYuanJian]")
                {
                    if (v[1] == "True")
                    {
                        isYuanJian = true;
                    }
                    else
                    {
                        isYuanJian = false;
                    }
                }
                else if (v[0] == "[CanSwap]")
                {
                    if (v[1] == "True")
                    {
                        CanSwap = true;
                    }
                    else
                    {
                        CanSwap = false;
                    }
                }
                else if (v[0] == "[坐标]")
                {
                    Point location = new Point(int.Parse(v[1]), int.Parse(v[2]));
                }
                else if (v[0] == "[Size]")
                {
                    // Only the fields of the caller's Size are overwritten, so a file without
                    // [Size] leaves sz as passed in.
                    sz.Width = int.Parse(v[1]);
                    sz.Height = int.Parse(v[2]);
                }
                else if (v[0] == "[端口]")
                {
                    // Port line layout after the key: v[1] and v[2] go to BasePort, v[3] is passed
                    // first, v[4] is the direction, v[5] and v[6] are the position, and v[7] is an
                    // optional extra value. An unknown direction shows a message and keeps NONE.
                    E_DirType dir=E_DirType.NONE;
                    switch (v[4])
                    {
                        case "UP":
                            dir = E_DirType.UP;

                            break;
                        case "DOWN":
                            dir = E_DirType.DOWN;
                            break;
                        case "LEFT":
                            dir = E_DirType.LEFT;
                            break;
                        case "RIGHT":
                            dir = E_DirType.RIGHT;
                            break;
                        case "NONE":
                            dir = E_DirType.NONE;
                            break;
                        default:
                            MessageBox.Show("GUIcoder: 未知的端口方向枚举类型: " + v[4]);
                            break;
                    }

                    // Wraps the value in commas, so a stored "VCC" becomes ",VCC", the form
                    // VarToText compares against when it writes links.
                    v[2] = "," + v[2] + ",";
                    float x, y;
                    // Version "0" files store integer coordinates, so int.Parse is used and a
                    // value such as "1.5" would throw; any other version accepts fractional
                    // values.
                    if (Version == "0")
                    {
                        x = int.Parse(v[5]);
                        y = int.Parse(v[6]);
                    }
                    else
                    {
                        x = float.Parse(v[5]);
                        y = float.Parse(v[6]);
                    }

                    string extValue = "";
                    if (v.Length >= 8)
                    {
                        extValue = v[7];
                    }
                    // Padded to at least two characters, so ExtValue[0], which VarToText reads,
                    // exists even when the file gives no extra value.
                    extValue = extValue.PadRight(2, ' ');
                    BasePort bp = new BasePort(v[3], v[1], v[2], null, null, dir, x, y,extValue);
                    tPortList[PORTLength] = bp;
                    PORTLength++;
                }
                else if (v[0] == "[总线]")
                {
                    // Bus lines have no "NONE" case: such a value shows the message and leaves the
                    // direction at UP.
                    E_DirType dir = E_DirType.UP;
                    switch (v[4])
                    {
                        case "UP":
                            dir = E_DirType.UP;
                            break;
                        case "DOWN":
                            dir = E_DirType.DOWN;
                            break;
                        case "LEFT":
                            dir = E_DirType.LEFT;
                            break;
                        case "RIGHT":
                            dir = E_DirType.RIGHT;
                            break;
                        default:
                            MessageBox.Show("GUIcoder: 未知的总线方向枚举类型: " + v[4]);
                            break;
                    }

                    v[2] = "," + v[2] + ",";
                    string OtherPort = null;
                    // Optional trailing fields: v[7] is passed as the other-port value and v[8] as
                    // the bus type; they stay null when the line is shorter.
                    if (v.Length > 7)
                    {
                        OtherPort = v[7];
                    }
                    string BusType = null;
                    if (v.Length > 8)
                    {
                        BusType = v[8];
                    }
                    float x, y;
                    if (Version == "0")
                    {
                        x = int.Parse(v[5]);
                        y = int.Parse(v[6]);
                    }
                    else
                    {
                        x = float.Parse(v[5]);
                        y = float.Parse(v[6]);
                    }

                    BasePort bp = new BasePort(v[3], v[1], v[2], OtherPort, BusType, dir, x, y,"");
                    tZWireList[ZWireLength] = bp;
                    ZWireLength++;
                }
                else
                {
                    // An unknown key only shows a message; the loop continues with the remaining
                    // lines.
                    MessageBox.Show("<组件配置> 未知的配置项: " + v[0]);
                }
            }

            if (SimValueList!=null)
            {
                SimValueList = SimValueList.TrimEnd('\n');
            }
        }

        /// <summary>
        /// 从文本代码中解析配置信息
        /// </summary>
        public static string[][] GetConfigFromText(string Text)
        {
            // Only lines strictly between the exact start and end marker lines are returned. Each
            // one has its leading "//" and trailing "," removed and is split on spaces. For
            // example, "//[Size] 40 30," gives ["[Size]", "40", "30"]. Lines before the start
            // marker are ignored, and parsing stops at the first end marker.
            string[] s = Text.Split('\n');

            // Sized for the worst case of every line being config; the rows actually filled are
            // copied into an exact-length array at the end.
            string[][] s1 = new string[s.Length][];
            int length = 0;

            bool isConfig = false;//是否是配置部分

            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == "//[配置信息开始],")
                {
                    isConfig = true;
                }
                else if (isConfig)
                {
                    if (s[i] == "//[配置信息结束],")//结束后就退出,所以第一次匹配字符串速度较慢
                    {
                        break;
                    }
                    // After the message is shown, the line is still stripped and split like any
                    // other config line.
                    if (!s[i].StartsWith("//") || !s[i].EndsWith(","))
                    {
                        MessageBox.Show("<GetConfigFromText> 系统错误, 图形界面语法解析异常: " + s[i]);
                    }
                    string z = s[i].Remove(s[i].Length - 1).Remove(0, 2);
                    s1[length] = z.Split(' ');
                    length++;
                }
            }

            string[][] SList = new string[length][];

            for (int i = 0; i < length; i++)
            {
                SList[i] = s1[i];
            }

            return SList;
        }



        /// <summary>
        /// 变量转换成字符串
        /// </summary>
        /// <returns></returns>
       public static string VarToText(ImagePanel GPanel)
       {
           // Flash-box messages are suppressed for the whole generation and switched back on just
           // before returning.
           G.FlashBox.isShowMes = false;
           GUIcoder.ExistError = false;
           GUIcoder.ErrorMessage = null;
           GUIcoder.ErrorObject = null;

           n_Debug.Warning.ErrorMessage = null;

           GUIcoder.LoadStringLib = false;

           // Must run before the loop below, which generates code for ControlNumber entries.
           GUIcoder.ClearControlList(GPanel);

           string Text = "";

           Text += "//[图形界面],\n";
           Text += "//以下配置信息和程序代码由calneno图形界面自动生成,请勿手动修改\n";
           Text += "//可在www.graphic-builder.example下载最新版软件打开此文件\n\n";


           Text += GUIcoder.AddPreDefine();


           string ClientChannelName = null;

           // For each control, the helpers run in a fixed order: box code, conversion (which may
           // set ClientChannelName through ref for later use), flow code (only when the OS option
           // is on), and auto definitions. Then come the optional SMOS run functions, DefineCode,
           // and the OS_VarInit body taken from InitCode.
           for (int i = 0; i < GUIcoder.ControlNumber; i++)
           {
               GUIcoder.DefineCode = "uint8 x_TempAddEvent;\n";
               GUIcoder.InitCode = "void OS_VarInit()\n{\n";
               Text += GUIcoder.AddBoxCode(i, GPanel.myModuleList);

               Text += GUIcoder.ConvertCode(i, GPanel.myModuleList,ref ClientChannelName);

               if (n_GUIset.GUIset.UseOS)
               {
                    
                   Text += GUIcoder.AutoFlowCode(i, GPanel.myModuleList, ClientChannelName);
               }

               Text += GUIcoder.AutoDefineCode(i, GPanel.myModuleList);
               if (GUIcoder.SMOS)
               {
                   Text += "void OS_run()\n";
                   Text += "{\n";
                   Text += GUIcoder.SMOS_OS_runList;
                   Text += "}\n";
                   Text += "void OS_run100us()\n";
                   Text += "{\n";
                   Text += GUIcoder.SMOS_OS_run100usList;
                   Text += "}\n";
               }

               Text += GUIcoder.DefineCode;
               if (GUIcoder.SMOS)
               {
                   Text += GUIcoder.SMOS_OS_runDefine;
               }
               Text += "\n";
               Text += GUIcoder.InitCode;
               if (GUIcoder.SMOS)
               {
                   Text += GUIcoder.SMOS_OS_runInit;
               }
               // Closes the OS_VarInit body opened in InitCode for this control.
               Text += "}\n";//变量init结束
           }

           if (GUIcoder.LoadStringLib)
           {
               Text += "#include <system\\CommonRef\\sys_string_lib.txt>\n\n";
           }



           // From here the text is the configuration block that GetConfigFromText reads back: a
           // workbench header, then one block per module, then every link.
           Text += "//-----------------------------------------------";
           Text += "\n";
           Text += "//[配置信息开始],\n";
            Text += "//[工作台],\n";
            Text += "//[语言] " + GPanel.myModuleList.Language + ",\n";
           Text += "//[模块放缩] " + n_HardModule.HardModule.Scale + ",\n";
            Text += "//[软件加速] " + GPanel.voffset + ",\n";
           if (GPanel.OSPath != null)
           {
               Text += "//[操作系统] " + GPanel.OSPath + ",\n";
           }

           Text += "//[版本号] " + G.Version + ",\n";
           Text += "//[工作台结束],\n";



           // Null slots in the module list are skipped. GNote, HardModule, UIModule and GVar each
           // write their own block, and any other type is offered to SaveIns. A type that SaveIns
           // does not handle (a null result) is reported through the flash box and otherwise left
           // out.
           MyObject[] ml = GPanel.myModuleList.ModuleList;
           for (int i = 0; i < ml.Length; i++)
           {
                if (ml[i]==null)
                {
                    continue;
                }
                if (ml[i] is GNote)
                {
                    GNote gn = (GNote)ml[i];
                    Text += "//[描述],\n";

                    Text += "//[名称] " + gn.Name + ",\n";
                    Text += "//[坐标] X = " + gn.SX + ",\n";
                    Text += "//[坐标] Y = " + gn.SY + ",\n";
                    Text += "//[尺寸] Width = " + gn.Width + ",\n";

                    Text += "//[参数],\n";
                    // Multi-line text is stored as one "//line," entry per line between the
                    // parameter markers; an empty value writes just the two markers.
                    if (gn.Value != "")
                    {
                        string[] ss = gn.Value.Split('\n');
                        for (int j = 0; j < ss.Length; j++)
                        {
                            Text += "//"+ss[j]+",\n";
                        }
                    }
                    Text += "//[参数结束],\n";

                    Text += "//[描述结束],\n";
                }
               else if (ml[i] is HardModule)
               {
                    HardModule hm = (HardModule)ml[i];
                    // Only entries whose element 0 is non-empty are written, as name (element 2)
                    // and value (element 0). Appending to a null string works in C#, so a module
                    // with no such entries adds nothing to Text.
                    string EventList = null;
                    //保存事件参数
                    for (int j = 0; j < hm.EventList.Length; j++)
                    {
                        if (hm.EventList[j][0] != "")
                        {
                            EventList = EventList + "//[事件] " + hm.EventList[j][2] + " -> " + hm.EventList[j][0] + ",\n";
                        }
                    }

                    string VarList = null;
                    //保存常数参数
                    for (int j = 0; j < hm.VarList.Length; j++)
                    {
                        if (hm.VarList[j][0] != "")
                        {
                            VarList = VarList + "//[参数] " + hm.VarList[j][2] + " = " + hm.VarList[j][0] + ",\n";
                        }
                    }

                    string InterList = null;
                    //保存接口参数
                    for (int j = 0; j < hm.LinkInterfaceList.Length; j++)
                    {
                        if (hm.LinkInterfaceList[j][0] != "")
                        {
                            InterList = InterList + "//[接口] " + hm.LinkInterfaceList[j][2] + " -> " + hm.LinkInterfaceList[j][0] + ",\n";
                        }
                    }



                    Text += "//[组件],\n";
                    Text += "//[组件路径] " + hm.MacroFilePathPart + ",\n";
                    Text += "//[名称] " + hm.Name + ",\n";
                    Text += "//[语言] " + hm.Language + ",\n";


                    if (hm.PackOwner != null)
                    {
                        Text += "//[封包] " + hm.PackOwner + ",\n";
                    }
                    Text += EventList;
                    Text += VarList;
                    Text += InterList;
                    if (hm.ExtendValue != "")
                    {
                        Text += "//[扩展参数] " + hm.ExtendValue + ",\n";
                    }
                    if (hm.ExtendValue1 != "")
                    {
                        Text += "//[扩展参数1] " + hm.ExtendValue1 + ",\n";
                    }
                    Text += "//[坐标] X = " + hm.SX + ",\n";
                    Text += "//[坐标] Y = " + hm.SY + ",\n";

                    // Width and height are saved only for this image name, and all other hard
                    // modules store just their position.
                    if (hm.ImageName == "SYS_PADSHAP")
                    {
                        Text += "//[尺寸] Width = " + hm.Width + ",\n";
                        Text += "//[尺寸] Height = " + hm.Height + ",\n";
                    }

                    Text += "//[角度] " + hm.Angle + ",\n";

                    Text += "//[翻转] " + hm.SwapPort + ",\n";
                    Text += "//[组件结束],\n";
               }
                else if (ml[i] is UIModule)
                {
                    UIModule um = (UIModule)ml[i];
                    string EventList = null;
                    //保存事件参数
                    for (int j = 0; j < um.EventList.Length; j++)
                    {
                        if (um.EventList[j][0] != "")
                        {
                            EventList = EventList + "//[事件] " + um.EventList[j][2] + " -> " + um.EventList[j][0] + ",\n";
                        }
                    }

                    string VarList = null;
                    //保存常数参数
                    for (int j = 0; j < um.VarList.Length; j++)
                    {
                        if (um.VarList[j][0] != "")
                        {
                            VarList = VarList + "//[参数] " + um.VarList[j][2] + " = " + um.VarList[j][0] + ",\n";
                        }
                    }

                    string InterList = null;
                    //保存接口参数
                    for (int j = 0; j < um.LinkInterfaceList.Length; j++)
                    {
                        if (um.LinkInterfaceList[j][0] != "")
                        {
                            InterList = InterList + "//[接口] " + um.LinkInterfaceList[j][2] + " -> " + um.LinkInterfaceList[j][0] + ",\n";
                        }
                    }

                    string UIModuleList = null;
                    //保存扩展控件参数
                    if (um.UIModuleEXList != null)
                    {
                        // Each listed extended property writes its own key. Colors are stored as
                        // ARGB integers and fonts as a string from the common helper. A "button+"
                        // entry writes the extend value, and any unrecognized property is reported
                        // through the flash box.
                        for (int j = 0; j < um.UIModuleEXList.Length; j++)
                        {
                            if (um.UIModuleEXList[j] == "背景颜色")
                            {
                                UIModuleList = UIModuleList + "//[背景颜色] " + um.BackColor.ToArgb() + ",\n";
                            }
                            else if (um.UIModuleEXList[j] == "边框颜色")
                            {
                                UIModuleList = UIModuleList + "//[边框颜色] " + um.FrameColor.ToArgb() + ",\n";
                            }
                            else if (um.UIModuleEXList[j] == "文字颜色")
                            {
                                UIModuleList = UIModuleList + "//[文字颜色] " + um.ForeColor.ToArgb() + ",\n";
                            }
                            else if (um.UIModuleEXList[j] == "文字")
                            {
                                UIModuleList = UIModuleList + "//[文字] " + um.Text + ",\n";
                            }
                            else if (um.UIModuleEXList[j].StartsWith("button+"))
                            {
                                UIModuleList = UIModuleList + "//[扩展参数] " + um.ExtendValue + ",\n";
                            }
                            else if (um.UIModuleEXList[j] == "字体")
                            {
                                UIModuleList = UIModuleList + "//[字体] " + c_MyObjectSet.Common.GetStringFromFont(um.TextFont) + ",\n";
                            }
                            else
                            {
                                G.FlashBox.Run("<VarToText> 未处理的控件属性: " + um.UIModuleEXList[j]);
                            }
                        }
                    }

                    Text += "//[组件],\n";
                    Text += "//[组件路径] " + um.IncPackFilePath + ",\n";
                    Text += "//[名称] " + um.Name + ",\n";
                    Text += "//[语言] " + um.Language + ",\n";



                    Text += EventList;
                    Text += VarList;
                    Text += InterList;
                    Text += UIModuleList;


                    Text += "//[坐标] X = " + um.SX + ",\n";
                    Text += "//[坐标] Y = " + um.SY + ",\n";
                    // Size is stored only for GUI controls, and controls of type "MachineArm" are
                    // left out.
                    if (um.isGUIControl() && um.GetControlType() != "MachineArm")
                    {
                        Text += "//[尺寸] Width = " + um.Width + ",\n";
                        Text += "//[尺寸] Height = " + um.Height + ",\n";
                    }

                    Text += "//[角度] " + um.Angle + ",\n";
                    Text += "//[组件结束],\n";
                }
               else if (ml[i] is GVar)
               {
                   GVar gv = (GVar)ml[i];

                   Text += "//[变量],\n";
                   Text += "//[名称] " + gv.Name + ",\n";
                   Text += "//[常量] " + gv.isConst + ",\n";

                   Text += "//[类型] " + gv.VarType + ",\n";
                   Text += "//[存储] " + gv.StoreType + ",\n";

                   //保存参数
                   Text += "//[参数],\n";
                   if (gv.Value != "")
                   {
                       string[] ss = gv.Value.Split('\n');
                       for (int j = 0; j < ss.Length; j++)
                       {
                           Text += "//" + ss[j] + ",\n";
                       }
                   }
                   Text += "//[参数结束],\n";

                   Text += "//[坐标] X = " + gv.SX + ",\n";
                   Text += "//[坐标] Y = " + gv.SY + ",\n";
                   // bitmap and font variables both store their size through the same bitmap width
                   // and height fields.
                   if (gv.VarType == "bitmap")
                   {
                       Text += "//[尺寸] Width = " + gv.BitmapWidth + ",\n";
                       Text += "//[尺寸] Height = " + gv.BitmapHeight + ",\n";
                   }
                   if (gv.VarType == "font")
                   {
                       Text += "//[尺寸] Width = " + gv.BitmapWidth + ",\n";
                       Text += "//[尺寸] Height = " + gv.BitmapHeight + ",\n";
                   }
                   Text += "//[变量结束],\n";
               }
               else
               {
                   string s = SaveIns(ml[i]);
                   if (s != null)
                   {
                       Text += s;
                       continue;
                   }
                   G.FlashBox.Run("<VarToText>解析图形界面时发现未知的类型: " + ml[i].GetType());
               }
           }



           // Links are written in a second pass, after every module block, so each link line
           // refers by name to modules already listed above it.
           for (int i = 0; i < ml.Length; i++)
           {
               if (ml[i]==null)
               {
                   continue;
               }
               if (ml[i] is HardModule)
               {
                    HardModule hm = (HardModule)ml[i];
                    for (int j = 0; j < hm.PORTList.Length; j++)
                    {
                        if (hm.PORTList[j].TargetPort != null)
                        {
                            string n1 = hm.PORTList[j].Name;
                            string n2 = hm.PORTList[j].TargetPort.Name;
                            
                            // true when the port's extra value starts with '0'. LoadModule pads
                            // this value to at least two characters.
                            bool ExtNo0 = (hm.PORTList[j].ExtValue[0] == '0');
                            bool T_ExtNo0 = (hm.PORTList[j].TargetPort.ExtValue[0] == '0');

                            // Such ports are written by index rather than name: a port that can
                            // change, a VCC or GND port, or one whose extra value starts with '0'.
                            // For example, a GND port with Index 3 appears as "#3".
                            if (hm.PORTList[j].CanChange || 
                                hm.PORTList[j].FuncName == ",VCC," || 
                                hm.PORTList[j].FuncName == ",GND," ||
                                ExtNo0)
                            {
                                n1 = "#" + hm.PORTList[j].Index;
                            }
                            if (hm.PORTList[j].TargetPort.CanChange ||
                                hm.PORTList[j].TargetPort.FuncName == ",VCC," ||
                                hm.PORTList[j].TargetPort.FuncName == ",GND," ||
                                T_ExtNo0)
                            {
                                n2 = "#" + hm.PORTList[j].TargetPort.Index;
                            }
                            string t = hm.PORTList[j].TargetPort.Owner.Name + " " + n2;
                            // Link line format: owner, port, "->#" plus color index, then target
                            // owner and port.
                            Text = Text + "//[链接] " + hm.Name + " " + n1 + " ->#" + hm.PORTList[j].ColorIndex + " " + t;

                            // When the link has intermediate points, the mid-port index follows,
                            // then each point as "X,Y" in list order.
                            if (hm.PORTList[j].MidPortIndex != -1)
                            {
                                Text += " " + hm.PORTList[j].MidPortIndex;
                                int m = GPanel.myMidPortList.GetLength(hm.PORTList[j].MidPortIndex);
                                for (int k = 0; k < m; k++)
                                {
                                    MidPort p = GPanel.myMidPortList.GetPoint(hm.PORTList[j].MidPortIndex, k);
                                    Text += " " + p.X + "," + p.Y;
                                }
                            }

                            Text += ",\n";
                        }

                        // A port can also link to a whole module; that form uses a plain "->" and
                        // no color or route.
                        if (hm.PORTList[j].TargetModule != null)
                        {
                            string t = hm.PORTList[j].TargetModule.Name;
                            Text = Text + "//[链接] " + hm.Name + " " + hm.PORTList[j].Name + " -> " + t + ",\n";
                        }
                    }

                    //保存hard模块的zwire参数
                    for (int j = 0; j < hm.ZWireList.Length; j++)
                    {

                        if (hm.ZWireList[j].TargetPort != null)
                        {
                            string t = hm.ZWireList[j].TargetPort.Owner.Name + " " + hm.ZWireList[j].TargetPort.Name;
                            Text = Text + "//[链接] " + hm.Name + " " + hm.ZWireList[j].Name + " -> " + t + ",\n";
                        }
                        if (hm.ZWireList[j].TargetModule != null)
                        {
                            string t = hm.ZWireList[j].TargetModule.Name;
                            Text = Text + "//[链接] " + hm.Name + " " + hm.ZWireList[j].Name + " -> " + t + ",\n";
                        }
                    }
                }

               // Instruction objects write their own links through SaveInsLink.
               if (ml[i] is MyIns)
               {
                    MyIns mi = (MyIns)ml[i];
                    string s = SaveInsLink(mi);
                    Text += s;
               }
           }

           // Closes the block with the exact end marker that GetConfigFromText stops at.
           Text += "//[配置信息结束],\n";
           G.FlashBox.isShowMes = true;

           return Text;

       }
        #endregion
    }
}
