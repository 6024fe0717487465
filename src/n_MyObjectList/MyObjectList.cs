/*
 * Keeps all of a canvas's objects in one fixed array of 1000 slots. A null slot is empty, and a
 * higher index is painted later and hit-tested first. Objects enter through Add, AddFirst or
 * Addmbb, and the list passes simulation reset and stop, pack ownership and name lookups on to
 * them. DrawImage paints every object in several passes and then overlays highlights, the wire
 * being dragged from SelectPort, alignment guides and hints. The mouse handlers walk the array
 * from the top slot down and store the cursor position and the object under it in fields that
 * DrawImage reads; they also push overlapping objects apart. ScanLocation or ScanSize must run
 * before AutoSetLocation or AutoSetSize, which snap a dragged control to the entries those scans
 * build.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_UIModule;
using n_MyObject;
using n_HardModule;
using n_ImagePanel;
using n_Shape;
using n_GUIset;
using n_GUIcoder;
using n_OS;
using n_MyFileObject;
using n_MyIns;
using n_MainSystemData;
using n_MidPortList;

using n_GVar;

namespace n_MyObjectList
{
    /// <summary>
    /// Besides the object array, holds the mouse and selection state shared by the mouse handlers
    /// and DrawImage; the ImagePanel given to the constructor receives module notices and wire
    /// waypoints.
    /// </summary>
    public class MyObjectList
    {
        const int PortR = 3;
        const int Port2R = 7;
        const int ZWireR = 10;
        const int ZWire2R = 21;
        const int Offset = 2;


        public delegate void D_AddModule(MyObject o);
        /// <summary>
        /// Optional hook that Add calls with the new object before any notice or storage, so it
        /// runs even when the array turns out to be full.
        /// </summary>
        public D_AddModule AddModule;


        public delegate void D_ClearModule();
        /// <summary>
        /// Optional hook that Clear calls after every slot has been emptied.
        /// </summary>
        public D_ClearModule ClearModule;

        // 对象列表
        public MyObject[] ModuleList;

        // 连线笔
        Pen MouseLineBackPen;
        /// <summary>
        /// Thin dotted pen drawn over MouseLineBackPen; DrawImage recolours both from PortPenList
        /// before every use, so the colours set in the constructor never reach the screen.
        /// </summary>
        Pen MouseLineForePen;
        /// <summary>
        /// Dotted 3-pixel pen for the rectangular line drawn from SelectIPort to the cursor.
        /// </summary>
        Pen SelectInterfacePen;

        // 鼠标捕获对象
        public MyObject MouseOnObject;

        // 客户端控制对象
        public MyObject ClientPad;

        // 鼠标捕获端口
        public Port MouseOnPort;

        // 鼠标选择端口
        public Port SelectPort;

        // 鼠标捕获接口
        public IPort MouseOnIPort;

        // 鼠标选择端口
        public IPort SelectIPort;

        // 提示指令
        public MyIns TipIns;

        // 正在添加的新元件
        public MyObject NewObject;

        // 鼠标按下的时候的坐标
        public int MouseOnBaseX;
        /// <summary>
        /// Last cursor position from UserMouseMove, in canvas coordinates without the StartX/StartY
        /// scroll offset; it is the free end of the dragged wire and the anchor of the delete-wire
        /// hint.
        /// </summary>
        public int MouseOnBaseY;

        // 用于记录常用问题的对话窗口(如硬件配置文件，变量文件等)
        public ResourceList myResourceList;

        // 运行次数
        public int RunNumber;

        // 当前语言
        public string Language;

        // 提示点
        private Point Location;
        public bool isShowWarning;

        // 画布
        public ImagePanel GPanel;



        // 自动对齐列表
        public AutoLocation[] AutoLocationList;
        /// <summary>
        /// Number of valid entries at the front of AutoLocationList; ScanLocation and ScanSize
        /// reset it to 0 and refill, and entries beyond it are ignored.
        /// </summary>
        int AutoLocationLength;

        // 正在被拖动的元件
        UIModule SourceUIModule;

        // 自动对齐笔
        Pen AutoLocationPenBlack;
        /// <summary>
        /// Dashed pens with arrow caps at both ends for stacking and size guides;
        /// DrawAutoLocationList uses the light one unless Form's background is bright.
        /// </summary>
        Pen AutoLocationPenWhite;

        /// <summary>
        /// Plain 1-pixel pens for edge and centre guides, chosen by the same brightness rule as the
        /// dashed pair.
        /// </summary>
        Pen AutoLocationPenBlack0;
        Pen AutoLocationPenWhite0;

        // 用于在仿真的时候画出当前执行到的指令序列
        Pen SimInsPen = new Pen(Color.Red, 3);

        // 活动的连线区域的画笔
        Brush LineMapBrush = new SolidBrush(Color.FromArgb(100, Color.Yellow));

        // 当前画布所属的窗口
        UIModule Form = null;

        // 已经显示悬浮菜单的时间，用于控制鼠标移走后，菜单关闭的时间，严格控制，防止出现鼠标卡上的情况
        int ShowPanelTime = 0;

        // 上一个鼠标停留窗口(只有在返回真的时候才恢复)
        public UIModule LastUIModule = null;

        // 是否正在显示消息框
        public bool ShowMessage = false;

        // 活动端口的工作区
        Brush ActiveBrush = new SolidBrush(Color.FromArgb(220, 200, 100, 100));

        /// <summary>
        /// When true, Add skips every path-based notice.
        /// </summary>
        public bool isModuleLib;

        /// <summary>
        /// When true, the next DrawImage clears G.CGPanel.gl to white and lets each HardModule draw
        /// its line index into it, then resets this to false, so the map is rebuilt only on
        /// request.
        /// </summary>
        public bool NeedDrawLineMap;

        /// <summary>
        /// One arrow cap object is shared by both dashed alignment pens, a second by
        /// MouseLineBackPen; SystemData.isBlack picks yellow for the dark theme and dark orange
        /// otherwise.
        /// </summary>
        public MyObjectList(ImagePanel g)
        {
            // 赋值了

            GPanel = g;
            LastUIModule = null;
            SourceUIModule = null;

            // 初始化自动对齐列表
            AutoLocationList = new AutoLocation[1000];
            AutoLocationLength = 0;

            AdjustableArrowCap myArrow = new AdjustableArrowCap(3, 4, true);

            // 自动对齐画笔黑色
            AutoLocationPenBlack = new Pen(Color.DarkGreen, 1);
            AutoLocationPenBlack.CustomEndCap = myArrow;
            AutoLocationPenBlack.CustomStartCap = myArrow;
            AutoLocationPenBlack.DashStyle = DashStyle.Dash;
            AutoLocationPenBlack.DashPattern = new float[] { 3, 3 };

            // 自动对齐画笔白色
            AutoLocationPenWhite = new Pen(Color.LightGreen, 1);
            AutoLocationPenWhite.CustomEndCap = myArrow;
            AutoLocationPenWhite.CustomStartCap = myArrow;
            AutoLocationPenWhite.DashStyle = DashStyle.Dash;
            // With a 3,3 dash pattern, shifting the light pen by 3 puts its dashes into the dark
            // pen's gaps, so drawing both over one line gives alternating colours, as the size
            // guides do.
            AutoLocationPenWhite.DashOffset = 3;
            AutoLocationPenWhite.DashPattern = new float[] { 3, 3 };

            AutoLocationPenBlack0 = new Pen(Color.DarkBlue, 1);

            AutoLocationPenWhite0 = new Pen(Color.Yellow, 1);

            NeedDrawLineMap = true;

            Location = new Point(5, 25);
            Language = null;
            MouseOnPort = null;
            SelectPort = null;

            MouseOnIPort = null;
            SelectIPort = null;

            NewObject = null;
            MouseOnBaseX = 0;
            MouseOnBaseY = 0;

            TipIns = null;

            ShowMessage = false;
            isShowWarning = true;

            isModuleLib = false;

            myResourceList = new ResourceList();

            AdjustableArrowCap arrow = new AdjustableArrowCap(5, 4, true);
            // 新建连线笔

            if (SystemData.isBlack == true)
            {
                MouseLineBackPen = new Pen(Color.Yellow, 3);
            }
            else
            {
                MouseLineBackPen = new Pen(Color.DarkOrange, 3);
            }
            MouseLineBackPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            MouseLineBackPen.CustomStartCap = arrow;

            MouseLineForePen = new Pen(Color.Green, 1);
            MouseLineForePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

            if (SystemData.isBlack == true)
            {
                SelectInterfacePen = new Pen(Color.Yellow, 3);
            }
            else
            {
                SelectInterfacePen = new Pen(Color.DarkOrange, 3);
            }
            SelectInterfacePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

            // Fixed capacity: Add reports an error and stores nothing when no null slot is left,
            // while AddFirst and Addmbb drop whatever sits in the last slot.
            ModuleList = new MyObject[1000];
            RunNumber = 0;
        }

        /// <summary>
        /// Empties every slot and forgets Form, so guides fall back to the light pens; ClientPad,
        /// the selected ports and AutoLocationList are left as they were.
        /// </summary>
        public void Clear()
        {
            Form = null;

            for (int i = 0; i < ModuleList.Length; i++)
            {
                ModuleList[i] = null;
            }
            if (ClearModule != null)
            {
                ClearModule();
            }
        }

        /// <summary>
        /// Linear scan using C# string equality, which is ordinal and case-sensitive; empty slots
        /// are skipped.
        /// </summary>
        public bool NameisUsed(string Name)
        {
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }
                if (ModuleList[i].Name == Name)
                {
                    return true;
                }
            }
            return false;
        }

        void SendToFront(MyObject cModule)
        {
            // If cModule is not in the array, BeginIndex ends at the array length and both loops
            // below do nothing.
            int BeginIndex = 0;
            for (BeginIndex = 0; BeginIndex < ModuleList.Length; BeginIndex++)
            {
                if (ModuleList[BeginIndex] == cModule)
                {
                    break;
                }
            }

            // Shifts every later slot left by one, overwriting cModule's slot; the last slot is
            // copied down but not cleared.
            for (int i = BeginIndex; i < ModuleList.Length - 1; i++)
            {
                ModuleList[i] = ModuleList[i + 1];
            }

            // Places cModule in the first empty slot from its old position on. With objects packed
            // at the front, that is just past the last one, so it is painted last and hit-tested
            // first. Example: [A,B,C,null] and A gives [B,C,A,null].
            for (int i = BeginIndex; i < ModuleList.Length - 1; i++)
            {
                if (ModuleList[i] == null)
                {
                    // 指定新元件添加到最后面
                    ModuleList[i] = cModule;
                    return;
                }
            }
        }

        /// <summary>
        /// 添加新模块
        /// </summary>
        /// <param name="cModule"></param>
        public void Add(MyObject cModule)
        {
            // AddModule sees the object before the checks and storage below, including when
            // storage then fails.
            if (AddModule != null)
            {
                AddModule(cModule);
            }

            // Notices depend on the exact MacroFilePath under OS.ModuleLibPath, except the LED
            // check, which uses a prefix. Each match queues a message on GPanel tied to cModule
            // and does not stop the add.
            if (isModuleLib == false)
            {
                if (cModule is MyFileObject)
                {
                    MyFileObject f = (MyFileObject)cModule;
                    // A prefix match covers every file in either folder, unlike the exact
                    // comparisons that follow.
                    if (f.MacroFilePath.StartsWith(OS.ModuleLibPath + "Arduino\\LED\\") || f.MacroFilePath.StartsWith(OS.ModuleLibPath + "Arduino\\LED_v1\\"))
                    {
                        string str = "重要提示： 此指示灯元件已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块重新添加一次. 如果不替换的话， 您的程序可能无法运行";
                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\Register\\Register.B")
                    {
                        string str = "重要提示： 此电阻元件已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块重新添加一次. 如果不替换的话， 您的程序可能无法运行";
                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\Beep\\Beep.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\BeepT1\\Beep.B")
                    {
                        string str = "重要提示： 此蜂鸣器元件已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块重新添加一次. 如果不替换的话， 您的程序可能无法运行";
                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\Key\\Key.B")
                    {
                        string str = "重要提示： 此按键元件已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块重新添加一次. 如果不替换的话， 您的程序可能无法运行";

                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "common\\SH1106_12864\\Pack.B")
                    {
                        string str = "重要提示： 目前有些12864液晶屏的端口电压为3.3V, 因此不能直接接到arduino IO端口上,";
                        str += "推荐的方案是模块的4个信号线 (CLK,CS,SI,DC, 不含电源线) 各通过一个限流电阻(1K欧姆即可)再连接到主控板的端口, 不接限流电阻的话, 屏幕可能不稳定, 经常花屏. 电源线可根据屏幕输入电压规范接到arduino的5V或者3.3V输出端口.";

                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\LightR\\Pack.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\ADtemprature\\Pack.B" || f.MacroFilePath == OS.ModuleLibPath + "common\\TuRang\\Pack.B" || f.MacroFilePath == OS.ModuleLibPath + "common\\YuDi\\Pack.B")
                    {
                        string str = "重要提示： 此模块为AD模拟量信号输出, 必须要外接一个下拉电阻. 模块和下拉电阻串联后, 中间抽头引出来接到主板的模拟量输入接口, 模块和电阻的另外两端分别接到电源正极和负极. 下拉电阻的阻值范围一般为10K欧姆(10000)";
                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\RegisterPULL\\Register.B")
                    {
                        string str = "要连接分压电阻, 请先从分压电阻的端口开始点击连接到其他元件的端口. 尽量避免从其他元件连接到分压电阻, 因为点击其他元件的从端口会删除当前连线, 给用户带来不便";
                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\LED_F\\RLED.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\LED_F\\GLED.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\LED_F\\BLED.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\LED_F\\YLED.B")
                    {
                        string str = "LED指示灯元件发光时所需的电流约为10mA左右, 所以不能直接把LED连接到端口上, 而是需要串联一个限流电阻(不加电阻可能会烧坏LED). 限流电阻数值一般可在560欧姆左右自行选择. 阻值越小, 光线越亮. 由于绿色LED材质原因会比较暗, 可适当降低限流电阻值提高亮度.";
                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "Arduino\\lcd1602PCF8574\\Pack.B" || f.MacroFilePath == OS.ModuleLibPath + "Arduino\\lcd2004PCF8574\\Pack.B")
                    {
                        string str = "重要提示： 默认地址为0, 表示自动搜索地址! 一般不需要改. (PCF8574T对应的地址为0x27; PCF8574AT对应的地址为0x3F). 如果屏幕不显示, 请尝试调节屏幕转接板上的对比度电阻, 阻值调节适中, 屏幕才会显示出清晰的字符.";
                        GPanel.AddMesPanel(str, PAFeedBack.COMMON_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "engine\\GUIchar1\\Pack.B")
                    {
                        string str = "点阵字符显示器可以在点阵屏幕上显示点阵字体文字, 除了使用内置的字体外, 您也可以拖进来自定义的字体模块, 编辑字体, 并在显示信息之前通过设置字体指令给点阵字符显示器设置新字体";
                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "engine\\Text\\Text.B")
                    {
                        string str = "此显示模块已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块(信息显示器)重新添加一次. (添加完成后, 有些指令可能需要重新设置, 否则会出错)";

                        GPanel.AddMesPanel(str, PAFeedBack.UPDATE_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "engine\\music\\music.B")
                    {
                        string str = "此音乐播放模块已经过时, 建议您删除此模块, 然后在模块列表中找到对应的模块(音乐播放器)重新添加一次. 新版播放器模块可以支持新版的音乐编辑器生成的数据. 重要提示: 如果当前文件中有您以前编辑好的音乐变量, 那么您还需要点击<编辑>按钮重新编辑这个音乐数据, 新版的音乐编辑器会提示升级您的音乐数据, 以便能在新版音乐播放器模块上播放.";

                        GPanel.AddMesPanel(str, PAFeedBack.UPDATE_MSG, cModule);
                    }

                    // Every delayer already present raises its own modal MessageBox, so two
                    // existing copies give two boxes; the new delayer is still stored below.
                    if (f.MacroFilePath == OS.ModuleLibPath + "software\\delayer\\delayer.B")
                    {
                        // 如果已经存在一个延时器，那么就给出提示，让用户不要再添加了
                        for (int i = 0; i < ModuleList.Length; i++)
                        {
                            if (ModuleList[i] == null)
                            {
                                continue;
                            }

                            // Existing delayers are recognised as HardModule, while the new object
                            // is matched as MyFileObject.
                            if (ModuleList[i] is HardModule)
                            {
                                HardModule h = (HardModule)ModuleList[i];
                                if (h.MacroFilePath == OS.ModuleLibPath + "software\\delayer\\delayer.B")
                                {
                                    string str = "延时器模块基于系统内置的事件调度系统而工作, 整个界面中只需要有一个延时器即可, 如果之前已存在延时器, 那么您不需要再拖进多个. 您可以随时在任何事件中调用延时指令, 而其他多个事件中正在执行的延时指令不受影响. 通常系统可以保证至少5个延时指令同时延时(取决于调度系统配置). 如果多于5个同时延时的话, 那么系统将会暂停其中一个延时, 直到其他5个延时指令中某一个执行完, 腾出了空闲的进程池.";
                                    MessageBox.Show(str, "模块添加无效提示");
                                }
                            }
                        }
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "engine\\Motor_PWM\\Motor_PWM.B")
                    {
                        string str = "马达只要加上了这个转速调速器，就不能再使用原来马达的任何指令了，比如正反转，即使使用了这些指令，也会瞬间被调速器冲掉，因为调速器根据自身设置的转速，在无时无刻的控制着马达，马达自身的正反转指令不会起到任何作用. 如果需要马达正反转，只能通过设置调速器的转速来实现，100是最大速度正转，-100是最大速度反转. 其他数值对应相应的转速, 设置为0可让马达停下来.";

                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "software\\SOFT_UART\\UART.B")
                    {
                        string str = "通过此模块可以让arduino的任意两个端口模拟成一个软件串口，注意波特率不要设置太大，最高支持57600波特率稳定收发数据，再高的话，就会出现乱码了。由于是软件模拟，所以不支持串口数据接收中断，只能通过“等待并接收一个数据”来进行接收，此时其他程序是阻塞的。";

                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }

                    if (f.MacroFilePath == OS.ModuleLibPath + "labrobot\\common\\NRF2401\\Pack.B")
                    {
                        string str = "此型号的无线遥控器, 每个都有自己专属的ID(在遥控器背面有标注), 请设置图形界面中此遥控器的ID, 确保和您手中的实物遥控器ID一致. 如果ID不一致的话, 则无法实现对小车的遥控.";
                        GPanel.AddMesPanel(str, PAFeedBack.SELECT_MSG, cModule);
                    }
                }
            }

            // A UIModule flagged isClientControlPad becomes ClientPad; a later one replaces an
            // earlier one.
            if (cModule is UIModule)
            {
                if (((UIModule)cModule).isClientControlPad == true)
                {
                    ClientPad = cModule;
                }
            }

            // The first null slot wins, so a freed hole is reused before the end of the array;
            // Index and myObjectList are set only here, after the notices.
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    // 指定新元件添加到最后面
                    ModuleList[i] = cModule;
                    cModule.Index = i;
                    cModule.myObjectList = this;
                    return;
                }
            }

            // Reached only when all slots are occupied; the object is not stored, although
            // AddModule has already been called with it.
            MessageBox.Show("<MyObjectList Add> 组件列表已满 - 系统发生了一个严重的问题, 请您将此错误报告给linkboy开发团队, 以便尽快解决此软件BUG, 谢谢!");
        }

        /// <summary>
        /// 添加新模块在最后
        /// </summary>
        /// <param name="cModule"></param>
        public void Addmbb(MyObject cModule)
        {
            // Copies slots upward from the top down so no object is overwritten before it has been
            // copied; the occupant of the last slot is dropped, and the new object lands at index
            // 0, painted first and hit-tested last.
            for (int i = ModuleList.Length - 2; i >= 0; i--)
            {
                ModuleList[i + 1] = ModuleList[i];
            }
            ModuleList[0] = cModule;
            cModule.Index = 0;

            cModule.myObjectList = this;
        }

        /// <summary>
        /// 添加新模块在前面
        /// </summary>
        /// <param name="cModule"></param>
        public void AddFirst(MyObject cModule)
        {
            // Same shift as Addmbb; the object also becomes Form and ClientPad. The cast requires
            // a UIModule and throws InvalidCastException for any other type.
            for (int i = ModuleList.Length - 2; i >= 0; i--)
            {
                ModuleList[i + 1] = ModuleList[i];
            }
            ModuleList[0] = cModule;
            cModule.Index = 0;

            cModule.myObjectList = this;

            // Form's background colour later picks the guide pens in DrawAutoLocationList.
            Form = (UIModule)cModule;
            ClientPad = cModule;
        }

        /// <summary>
        /// Returns the lowest-index object whose Name equals the argument, or null if there is
        /// none; with duplicate names, later objects cannot be reached here.
        /// </summary>
        public MyObject GetModuleFromName(string Name)
        {
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }
                if (ModuleList[i].Name == Name)
                {
                    return ModuleList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 判断是不是加到HID程序中
        /// </summary>
        /// <param name="HidMes"></param>
        public void Pack(string HidMes)
        {
            // Marks each HardModule by looking for its name wrapped in commas. HidMes must
            // therefore be comma-delimited with a leading and trailing comma. Example:
            // ",Led1,Key2," marks Led1 and Key2 "hid,", while a module named Led gets "nohid,"
            // because ",Led," does not occur.
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                if (ModuleList[i] is HardModule)
                {
                    HardModule oh = (HardModule)ModuleList[i];

                    if (HidMes.IndexOf("," + oh.Name + ",") != -1)
                    {
                        oh.PackOwner = "hid,";
                    }
                    else
                    {
                        oh.PackOwner = "nohid,";
                    }
                }
            }
        }

        /// <summary>
        /// 解除所有归属关系
        /// </summary>
        public void UnPack()
        {
            // Undoes Pack by setting PackOwner to null on every HardModule; other object types are
            // untouched.
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                if (ModuleList[i] is HardModule)
                {
                    HardModule oh = (HardModule)ModuleList[i];

                    oh.PackOwner = null;
                }
            }
        }

        /// <summary>
        /// 在仿真运行之前的重置工作
        /// </summary>
        public void ResetSim()
        {
            // Only HardModule and GVar objects receive ResetSim, in ascending slot order.
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }
                if (ModuleList[i] is HardModule)
                {
                    HardModule hModule = (HardModule)ModuleList[i];
                    hModule.ResetSim();
                }

                if (ModuleList[i] is GVar)
                {
                    GVar cvar = (GVar)ModuleList[i];
                    cvar.ResetSim();
                }
            }
        }

        /// <summary>
        /// 在仿真停止之前停止延时等伴随循环。
        /// </summary>
        public void StopSim()
        {
            // Only HardModule objects receive StopSim; GVar objects, which ResetSim does reach,
            // are not called here.
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                if (ModuleList[i] is HardModule)
                {
                    HardModule hModule = (HardModule)ModuleList[i];
                    hModule.StopSim();
                }
            }
        }

        /// <summary>
        /// 绘制一页Painting
        /// </summary>
        public bool DrawImage(Graphics g, int StartX, int StartY)
        {
            // Stays true only when every slot is null, and that becomes the return value.
            bool isEmpty = true;

            // 当使用粘贴命令之后，新添加进来的图形慢慢移动到正确的位置，移动的速度受下面这个变量控制
            if (MyObject.PasteMoveTime != 0)
            {
                // The counter drops once per frame and forces another repaint until it reaches 0.
                MyObject.PasteMoveTime--;
                GPanel.Invalidate();
            }

            // 先绘制背景
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }
                isEmpty = false;

                ModuleList[i].Draw1(g, StartX, StartY);

                // 按照指定的速度向前移动
                if (ModuleList[i].NeedPasteMove == true)
                {
                    // Each flagged object moves 2 pixels left per frame, and the flag clears on
                    // the frame where the counter is 0. Example: a counter of 10 gives ten frames
                    // and 20 pixels. An object flagged while the counter is already 0 moves once
                    // by 2.
                    ModuleList[i].SX -= 2;
                    if (MyObject.PasteMoveTime == 0)
                    {
                        ModuleList[i].NeedPasteMove = false;
                    }
                }
            }

            // 第二次先绘制固定元件，以免被导线遮盖起来
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                ModuleList[i].Draw2(g, StartX, StartY);
            }

            // 绘制线条图
            if (NeedDrawLineMap == true)
            {
                // The map is wiped only when a rebuild was requested; otherwise the previous map
                // is kept.
                G.CGPanel.gl.Clear(Color.White);
            }
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                ModuleList[i].Draw3(g, StartX, StartY);

                // 绘制命令线条图
                if (NeedDrawLineMap == true)
                {
                    if (ModuleList[i] is HardModule)
                    {
                        HardModule hm = (HardModule)ModuleList[i];
                        hm.DrawLineIndex(G.CGPanel.gl, StartX, StartY);
                    }
                }

                // Invisible instructions skip only the jump marker below; their Draw3 and line
                // index were already drawn.
                if (ModuleList[i] is MyIns && ((MyIns)ModuleList[i]).Visible == false)
                {
                    continue;
                }

                // 绘制指令跳转
                if (ModuleList[i] is MyIns && ((MyIns)ModuleList[i]).isActive() == true)
                {
                    MyIns ins = (MyIns)ModuleList[i];

                    // Only the first active instruction of a chain, one without an active PreIns,
                    // gets the red frame, and its DataList[2] drops by one each frame it is
                    // framed. Invalidating G.CGPanel keeps frames coming while any instruction is
                    // active.
                    if (ins.PreIns == null || ins.PreIns.isActive() == false)
                    {
                        g.DrawRectangle(SimInsPen, StartX + ModuleList[i].SX, StartY + ModuleList[i].SY, ModuleList[i].Width, ModuleList[i].Height);
                        ModuleList[i].DataList[2]--;
                    }
                    G.CGPanel.Invalidate();
                }
            }

            if (NeedDrawLineMap == true)
            {
                NeedDrawLineMap = false;
            }

            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                // Highlights come after all three passes so they sit over wires and other objects.
                if (ModuleList[i].isHighLight != true)
                {
                    continue;
                }

                ModuleList[i].DrawHighLight(g, StartX, StartY);
            }

            // 绘制自动对接参考线
            DrawAutoLocationList(g, StartX, StartY);

            // 绘制鼠标点击端口
            if (MouseOnPort != null)
            {
                // MouseOnPort and MouseOnIPort are cleared by each UserMouseMove, so these marks
                // show only for the latest position.
                MouseOnPort.DrawHighLight(g, StartX, StartY);
            }

            // 绘制鼠标点击接口
            if (MouseOnIPort != null)
            {
                MouseOnIPort.DrawHighLight(g, StartX, StartY);
            }

            // 绘制已选客户端端口
            if (SelectPort != null)
            {
                SelectPort.DrawSelect(g, StartX, StartY);
            }

            if (SelectPort != null)
            {
                // a1 is the cursor and a2 the selected port, the owner's centre plus the port
                // offset; the control points a3 and a4 are pushed out from each end along the port
                // directions.
                PointF a1 = new PointF(StartX + MouseOnBaseX, StartY + MouseOnBaseY);
                PointF a2 = new PointF(StartX + SelectPort.Owner.MidX + SelectPort.X, StartY + SelectPort.Owner.MidY + SelectPort.Y);

                float w = Math.Abs(a1.X - a2.X);
                float h = Math.Abs(a1.Y - a2.Y);
                float l = (float)Math.Sqrt(w * w + h * h);
                // The control distance is 40% of the straight distance. Example: a cursor 30 right
                // of and 40 below the port gives 50 and an offset of 20. A wire with waypoints
                // uses a fixed 50.
                float offset = l * 4 / 10;
                if (SelectPort.MidPortIndex != -1) offset = 50;

                PointF a3;
                if (MouseOnPort != null)
                {
                    a3 = Port.GetDirPoint(offset, a1, MouseOnPort.DirType);
                }
                else
                {
                    // With no port under the cursor, the control point equals the cursor end, so
                    // that end of the curve has no bend.
                    a3 = new PointF(a1.X, a1.Y);
                }

                PointF a4 = Port.GetDirPoint(offset, a2, SelectPort.DirType);

                // 画出还在移动的导线的xinhao颜色
                MouseLineBackPen.Color = PortPenList.BackLinePen[SelectPort.ColorIndex].Color;
                // Both pens are recoloured on every frame from the selected port's ColorIndex, so
                // the dragged wire matches that port's wire colour.
                MouseLineForePen.Color = PortPenList.ForeLinePen[SelectPort.ColorIndex].Color;

                if (SelectPort.MidPortIndex == -1)
                {
                    // 画出贝塞尔曲线
                    g.DrawBezier(MouseLineBackPen, a1, a3, a4, a2);
                    g.DrawBezier(MouseLineForePen, a1, a3, a4, a2);
                }
                else
                {
                    // A chain of cubic segments needs 3k+1 points. With m waypoints the array
                    // holds 4+3m points, which is m+1 segments running from the port (a2) through
                    // every waypoint to the cursor (a1).
                    int midLength = G.CGPanel.myMidPortList.GetLength(SelectPort.MidPortIndex);
                    PointF[] b = new PointF[4 + midLength * 3];

                    b[0] = a2;
                    b[1] = a4;

                    // 先把多端的点添加进来
                    for (int i = 0; i < midLength; i++)
                    {
                        MidPort m = GPanel.myMidPortList.GetPoint(SelectPort.MidPortIndex, i);
                        PointF k = new PointF(StartX + m.X, StartY + m.Y);
                        // Anchors go in first, waypoint i at b[3+3i], leaving b[2+3i] and b[4+3i]
                        // for its control points; the second loop needs every anchor in place so
                        // it can read the neighbours.
                        b[2 + i * 3 + 1] = k;
                    }

                    b[2 + midLength * 3] = a3;
                    b[3 + midLength * 3] = a1;

                    for (int i = 0; i < midLength; i++)
                    {
                        MidPort m = GPanel.myMidPortList.GetPoint(SelectPort.MidPortIndex, i);

                        // The tangent at waypoint i follows the line from the previous anchor
                        // b[3i] (the port for i=0) to the next anchor b[6+3i] (the cursor after
                        // the last waypoint). Each control point sits one seventh of that vector
                        // before or after the waypoint. One waypoint gives [a2, a4, k1, mid, k2,
                        // a3, a1].
                        float w1 = b[2 + i * 3 + 4].X - b[2 + i * 3 - 2].X;
                        float h1 = b[2 + i * 3 + 4].Y - b[2 + i * 3 - 2].Y;
                        w1 /= 7;
                        h1 /= 7;

                        PointF k1 = new PointF(StartX + m.X - w1, StartY + m.Y - h1);
                        PointF k2 = new PointF(StartX + m.X + w1, StartY + m.Y + h1);
                        b[2 + i * 3] = k1;
                        b[2 + i * 3 + 2] = k2;
                    }

                    g.DrawBeziers(MouseLineBackPen, b);
                    g.DrawBeziers(MouseLineForePen, b);
                };
            }

            // 绘制已选接口
            if (SelectIPort != null)
            {
                // An interface being connected is shown as a rectangular line from its centre on
                // the owner to the cursor.
                Shape.DrawRectangleLine(g, SelectInterfacePen, StartX + SelectIPort.Owner.MidX + SelectIPort.MidX, StartY + SelectIPort.Owner.MidY + SelectIPort.MidY, StartX + MouseOnBaseX, StartY + MouseOnBaseY);
            }

            // 绘制透明画布
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                // File objects with ignoreHit are drawn again in full here, so they sit above
                // wires and ordinary objects even though the normal passes already drew them.
                if (!(ModuleList[i] is MyFileObject))
                {
                    continue;
                }

                if (ModuleList[i].ignoreHit == true)
                {
                    ModuleList[i].Draw1(g, StartX, StartY);
                    ModuleList[i].Draw2(g, StartX, StartY);
                    ModuleList[i].Draw3(g, StartX, StartY);
                }
            }

            // 绘制鼠标提示
            if (TipIns != null)
            {
                TipIns.DrawHighLight(g, StartX, StartY);
            }

            // 绘制正在拖拽中的指令
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                // Instructions flagged isMoving are repainted after the other objects so they stay
                // visible while dragged; UserMouseMove resets the flag on every move.
                if (!(ModuleList[i] is MyIns))
                {
                    continue;
                }

                if (((MyIns)ModuleList[i]).isMoving == true)
                {
                    ModuleList[i].Draw1(g, StartX, StartY);
                    ModuleList[i].Draw2(g, StartX, StartY);
                    ModuleList[i].Draw3(g, StartX, StartY);
                }
            }

            // 绘制是不是需要删除连线
            if (!G.CGPanel.isMousePress && G.CGPanel.TakeMoIndex != -1 && G.CGPanel.TakePoIndex != -1)
            {
                // The hint shows when no button is held and G.CGPanel has both TakeMoIndex and
                // TakePoIndex set. The box is 150 by 32, centred horizontally on the cursor, and
                // its top sits 50 pixels above it.
                g.FillRectangle(LineMapBrush, StartX + MouseOnBaseX - 75, StartY + MouseOnBaseY - 50, 150, 32);//显示的蓝框框
                g.DrawRectangle(Pens.DimGray, StartX + MouseOnBaseX - 75, StartY + MouseOnBaseY - 50, 150, 32);
                g.DrawString("点击右键可删除此导线", GUIset.ModuleNameFont, Brushes.Black, StartX + MouseOnBaseX + 5 - 75, StartY + MouseOnBaseY + 5 - 50);
            }

            return isEmpty;
        }

        private void DrawAutoLocationList(Graphics g, int StartX, int StartY)
        {
            // Guides show only while SourceUIModule is set: AutoSetLocation and AutoSetSize set
            // it, and UserMouseUp clears it.
            if (SourceUIModule == null)
            {
                return;
            }

            Pen p = AutoLocationPenWhite;
            Pen p2 = AutoLocationPenWhite0;

            if (Form != null)
            {
                // Brightness test on the sum of the RGB channels: a sum above 384 counts as light
                // and switches to the dark pens. White sums to 765 and gets the dark pair; RGB
                // 100,100,100 sums to 300 and keeps the light pair. Without a Form the light pair
                // is used.
                if (Form.BackColor.R + Form.BackColor.G + Form.BackColor.B > 128 * 3)
                {
                    p = AutoLocationPenBlack;
                    p2 = AutoLocationPenBlack0;
                }
            }

            // Only entries flagged isUsed by the latest snap are drawn; TargetUIModule is the
            // control that was snapped to.
            for (int i = 0; i < AutoLocationLength; i++)
            {
                if (AutoLocationList[i].isUsed == false)
                {
                    continue;
                }

                // 左边对齐类
                int NearType = AutoLocationList[i].NearType;
                UIModule gm0 = AutoLocationList[i].TargetUIModule;
                if (NearType == AutoLocation.LEFT)
                {
                    // Each edge guide draws a connector between the matching edges of the dragged
                    // control and the target, plus an extension 20 pixels past both ends of each
                    // control's edge.
                    g.DrawLine(p2, StartX + SourceUIModule.SX, StartY + SourceUIModule.MidY, StartX + gm0.SX, StartY + gm0.MidY);
                    g.DrawLine(p2, StartX + SourceUIModule.SX, StartY + SourceUIModule.SY - 20, StartX + SourceUIModule.SX, StartY + SourceUIModule.SY + SourceUIModule.Height + 20);
                    g.DrawLine(p2, StartX + gm0.SX, StartY + gm0.SY - 20, StartX + gm0.SX, StartY + gm0.SY + gm0.Height + 20);
                }

                // 右边对齐类
                if (NearType == AutoLocation.RIGHT)
                {
                    g.DrawLine(p2, StartX + SourceUIModule.SX + SourceUIModule.Width, StartY + SourceUIModule.MidY, StartX + gm0.SX + gm0.Width, StartY + gm0.MidY);
                    g.DrawLine(p2, StartX + SourceUIModule.SX + SourceUIModule.Width, StartY + SourceUIModule.SY - 20, StartX + SourceUIModule.SX + SourceUIModule.Width, StartY + SourceUIModule.SY + SourceUIModule.Height + 20);
                    g.DrawLine(p2, StartX + gm0.SX + gm0.Width, StartY + gm0.SY - 20, StartX + gm0.SX + gm0.Width, StartY + gm0.SY + gm0.Height + 20);
                }

                // 上边对齐类
                if (NearType == AutoLocation.TOP)
                {
                    g.DrawLine(p2, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY, StartX + gm0.MidX, StartY + gm0.SY);
                    g.DrawLine(p2, StartX + SourceUIModule.SX - 20, StartY + SourceUIModule.SY, StartX + SourceUIModule.SX + SourceUIModule.Width + 20, StartY + SourceUIModule.SY);
                    g.DrawLine(p2, StartX + gm0.SX - 20, StartY + gm0.SY, StartX + gm0.SX + gm0.Width + 20, StartY + gm0.SY);
                }

                // 下边对齐类
                if (NearType == AutoLocation.BOTTOM)
                {
                    g.DrawLine(p2, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY + SourceUIModule.Height, StartX + gm0.MidX, StartY + gm0.SY + gm0.Height);
                    g.DrawLine(p2, StartX + SourceUIModule.SX - 20, StartY + SourceUIModule.SY + SourceUIModule.Height, StartX + SourceUIModule.SX + SourceUIModule.Width + 20, StartY + SourceUIModule.SY + SourceUIModule.Height);
                    g.DrawLine(p2, StartX + gm0.SX - 20, StartY + gm0.SY + gm0.Height, StartX + gm0.SX + gm0.Width + 20, StartY + gm0.SY + gm0.Height);
                }

                // 竖向平视中心线
                if (NearType == AutoLocation.ZWIRE)
                {
                    // Centre guides draw only a connector between the two centres.
                    g.DrawLine(p2, StartX + SourceUIModule.MidX, StartY + SourceUIModule.MidY, StartX + gm0.MidX, StartY + gm0.MidY);
                }

                // 横向平视中心线
                if (NearType == AutoLocation.ZWIRE2)
                {
                    g.DrawLine(p2, StartX + SourceUIModule.MidX, StartY + SourceUIModule.MidY, StartX + gm0.MidX, StartY + gm0.MidY);
                }



                // 水平叠加平齐
                if (NearType == AutoLocation.HSAME)
                {
                    // A stacking guide draws two connectors, one from the dragged control to the
                    // target at the dragged control's height and one between the reference pair,
                    // so both spacings can be compared.
                    g.DrawLine(p, StartX + SourceUIModule.SX, StartY + SourceUIModule.MidY, StartX + gm0.SX, StartY + SourceUIModule.MidY);
                    g.DrawLine(p, StartX + AutoLocationList[i].UIModule1.SX, StartY + AutoLocationList[i].UIModule1.MidY, StartX + AutoLocationList[i].UIModule0.SX, StartY + AutoLocationList[i].UIModule1.MidY);
                }

                // 垂直叠加平齐
                if (NearType == AutoLocation.VSAME)
                {
                    g.DrawLine(p, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY, StartX + SourceUIModule.MidX, StartY + gm0.SY);
                    g.DrawLine(p, StartX + AutoLocationList[i].UIModule1.MidX, StartY + AutoLocationList[i].UIModule1.SY, StartX + AutoLocationList[i].UIModule1.MidX, StartY + AutoLocationList[i].UIModule0.SY);
                }

                // 宽度一样
                if (NearType == AutoLocation.HHEIGHT)
                {
                    // Size guides draw the light and the dark dashed pen over the same span,
                    // ignoring the brightness choice; the offset dash pattern makes them
                    // alternate.
                    g.DrawLine(AutoLocationPenWhite, StartX + SourceUIModule.SX, StartY + SourceUIModule.MidY, StartX + SourceUIModule.SX + SourceUIModule.Width, StartY + SourceUIModule.MidY);
                    g.DrawLine(AutoLocationPenBlack, StartX + SourceUIModule.SX, StartY + SourceUIModule.MidY, StartX + SourceUIModule.SX + SourceUIModule.Width, StartY + SourceUIModule.MidY);

                    g.DrawLine(AutoLocationPenWhite, StartX + AutoLocationList[i].TargetUIModule.SX, StartY + AutoLocationList[i].TargetUIModule.MidY, StartX + AutoLocationList[i].TargetUIModule.SX + AutoLocationList[i].TargetUIModule.Width, StartY + AutoLocationList[i].TargetUIModule.MidY);
                    g.DrawLine(AutoLocationPenBlack, StartX + AutoLocationList[i].TargetUIModule.SX, StartY + AutoLocationList[i].TargetUIModule.MidY, StartX + AutoLocationList[i].TargetUIModule.SX + AutoLocationList[i].TargetUIModule.Width, StartY + AutoLocationList[i].TargetUIModule.MidY);
                }

                // 高度一样
                if (NearType == AutoLocation.VWIDTH)
                {
                    g.DrawLine(AutoLocationPenWhite, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY + SourceUIModule.Height);
                    g.DrawLine(AutoLocationPenBlack, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY, StartX + SourceUIModule.MidX, StartY + SourceUIModule.SY + SourceUIModule.Height);

                    g.DrawLine(AutoLocationPenWhite, StartX + AutoLocationList[i].TargetUIModule.MidX, StartY + AutoLocationList[i].TargetUIModule.SY, StartX + AutoLocationList[i].TargetUIModule.MidX, StartY + AutoLocationList[i].TargetUIModule.SY + AutoLocationList[i].TargetUIModule.Height);
                    g.DrawLine(AutoLocationPenBlack, StartX + AutoLocationList[i].TargetUIModule.MidX, StartY + AutoLocationList[i].TargetUIModule.SY, StartX + AutoLocationList[i].TargetUIModule.MidX, StartY + AutoLocationList[i].TargetUIModule.SY + AutoLocationList[i].TargetUIModule.Height);
                }
            }
        }

        /// <summary>
        /// 根据参考模块构建对齐列表
        /// </summary>
        /// <param name="s">参考模块</param>
        public void ScanLocation(UIModule s)
        {
            // The list is rebuilt from zero on every scan. It holds 6 edge and centre entries per
            // other control, plus up to 2 stacking entries per ordered pair. The ordered pairs
            // grow quadratically, so the array is enlarged when the controls could overflow it.
            AutoLocationLength = 0;
            // Every UIModule is counted, including s, client pads and non-GUI controls, so the
            // size is an upper bound. Example: 20 controls need at most 120+800=920 entries and
            // fit the initial 1000; 21 need 1008, so the array is replaced. It never shrinks.
            int n = 0;
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] is UIModule) n++;
            }
            if (6 * n + 2 * n * n > AutoLocationList.Length)
            {
                AutoLocationList = new AutoLocation[6 * n + 2 * n * n];
            }
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null || !(ModuleList[i] is UIModule))
                {
                    continue;
                }

                UIModule m = (UIModule)ModuleList[i];

                // The dragged control s, client control pads and controls that isGUIControl
                // rejects are never snap targets.
                if (s == m || !m.isGUIControl() || m.isClientControlPad == true)
                {
                    continue;
                }

                {
                    // 参考模块的左边对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.LEFT);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的上边对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.TOP);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的右边对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.RIGHT);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的下边对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.BOTTOM);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的竖向中线对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.ZWIRE);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的横向中线对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.ZWIRE2);
                    tempV.UIModule0 = m;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                // Every other eligible control gm forms an ordered reference pair with m. Both
                // orders get recorded, with opposite offsets.
                for (int j = 0; j < ModuleList.Length; j++)
                {
                    if (ModuleList[j] == null || !(ModuleList[j] is UIModule))
                    {
                        continue;
                    }

                    UIModule gm = (UIModule)ModuleList[j];
                    if (s == gm || !gm.isGUIControl() ||gm.isClientControlPad == true || m == gm)
                    {
                        continue;
                    }

                    int v;
                    AutoLocation tempAutoLocation;

                    // 水平叠加对齐
                    v = m.SX - gm.SX;
                    if (v != 0 && Math.Abs(m.MidX - gm.MidX) < m.Width + gm.Width)
                    {
                        tempAutoLocation = new AutoLocation(AutoLocation.HSAME);
                        tempAutoLocation.Offset = v;
                        tempAutoLocation.UIModule0 = gm;
                        tempAutoLocation.UIModule1 = m;
                        AutoLocationList[AutoLocationLength] = tempAutoLocation;
                        AutoLocationLength++;
                    }

                    // 垂直叠加对齐
                    v = m.SY - gm.SY;
                    // VSAME applies the same rule vertically, using SY, MidY and Height.
                    if (v != 0 && Math.Abs(m.MidY - gm.MidY) < m.Height + gm.Height)
                    {
                        tempAutoLocation = new AutoLocation(AutoLocation.VSAME);
                        tempAutoLocation.Offset = v;
                        tempAutoLocation.UIModule0 = gm;
                        tempAutoLocation.UIModule1 = m;
                        AutoLocationList[AutoLocationLength] = tempAutoLocation;
                        AutoLocationLength++;
                    }
                }
            }
        }

        public void ScanSize(UIModule s)
        {
            // Rebuilds the list with two entries per eligible control: HHEIGHT carries its Width
            // and VWIDTH its Height, for AutoSetSize to compare against. Unlike ScanLocation, this
            // does not enlarge the array.
            AutoLocationLength = 0;
            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null || !(ModuleList[i] is UIModule))
                {
                    continue;
                }

                UIModule m = (UIModule)ModuleList[i];

                if (s == m || !m.isGUIControl() || m.isClientControlPad == true)
                {
                    continue;
                }

                {
                    // 参考模块的宽度对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.HHEIGHT);
                    tempV.UIModule0 = m;
                    tempV.Offset = m.Width;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }

                {
                    // 参考模块的高度对齐
                    AutoLocation tempV;
                    tempV = new AutoLocation(AutoLocation.VWIDTH);
                    tempV.UIModule0 = m;
                    tempV.Offset = m.Height;
                    AutoLocationList[AutoLocationLength] = tempV;
                    AutoLocationLength++;
                }
            }
        }

        /// <summary>
        /// 开始自动对齐
        /// </summary>
        public void AutoSetLocation(UIModule m, ref int SX, ref int SY)
        {
            // A limit of 2 with strict comparisons gives a window of one pixel either side: a
            // target at 100 snaps for 99, 100 or 101 but not 102.
            const int limit = 2;

            // use_flag0 scores a stacking candidate from 0 to 4 by equal sizes. use_flag1 and
            // use_flag2 hold the best horizontal and vertical scores so far, starting at 0, so a
            // pair with no size in common never snaps.
            int use_flag0 = 0;
            int use_flag1 = 0;
            int use_flag2 = 0;

            // Recording the dragged control makes DrawAutoLocationList start drawing its guides.
            SourceUIModule = m;

            int x = m.BaseX;
            int y = m.BaseY;

            // The unsnapped base position is the default result. Each rule below may overwrite SX
            // or SY, and later rules win, in this order: stacking, left, top, right, bottom,
            // centres. Earlier matches keep isUsed set, so their guides are still drawn.
            SX = x;
            SY = y;

            // 取消所有自动对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                AutoLocationList[i].isUsed = false;
            }

            #region 叠加模式

            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null || !(ModuleList[i] is UIModule))
                {
                    continue;
                }

                UIModule gm = (UIModule)ModuleList[i];

                if (m == gm || !gm.isGUIControl() || gm.isClientControlPad == true)
                {
                    continue;
                }

                UIModule m1 = gm;

                // 元件水平叠加对齐
                for (int j = 0; j < this.AutoLocationLength; j++)
                {
                    if (AutoLocationList[j].NearType != AutoLocation.HSAME && AutoLocationList[j].NearType != AutoLocation.VSAME)
                    {
                        continue;
                    }

                    // A pair is not applied relative to its own first member; m1 is the control
                    // whose pair spacing is repeated.
                    if (gm == AutoLocationList[j].UIModule0)
                    {
                        continue;
                    }

                    use_flag0 = 0;
                    // The dragged control is compared with the pair's UIModule1 and m1 with its
                    // UIModule0, one point per equal width or height.
                    if (m.Width == AutoLocationList[j].UIModule1.Width) use_flag0++;
                    if (m.Height == AutoLocationList[j].UIModule1.Height) use_flag0++;
                    if (m1.Width == AutoLocationList[j].UIModule0.Width) use_flag0++;
                    if (m1.Height == AutoLocationList[j].UIModule0.Height) use_flag0++;

                    // 水平叠加
                    if (AutoLocationList[j].NearType == AutoLocation.HSAME)
                    {
                        int offset = AutoLocationList[j].Offset;
                        if (x > m1.SX + offset - limit && x < m1.SX + offset + limit)
                        {
                            if (use_flag0 > use_flag1)
                            {
                                use_flag1 = use_flag0;
                                // Example: a pair at SX 10 and 60 gives Offset 50; dragging near
                                // m1 at SX 200 with x from 249 to 251 snaps SX to 250.
                                SX = m1.SX + offset;
                                AutoLocationList[j].TargetUIModule = m1;
                                AutoLocationList[j].isUsed = true;
                            }
                        }
                    }

                    // 垂直叠加
                    if (AutoLocationList[j].NearType == AutoLocation.VSAME)
                    {
                        int offset = AutoLocationList[j].Offset;
                        if (y > m1.SY + offset - limit && y < m1.SY + offset + limit)
                        {
                            if (use_flag0 > use_flag2)
                            {
                                use_flag2 = use_flag0;
                                SY = m1.SY + offset;
                                AutoLocationList[j].TargetUIModule = m1;
                                AutoLocationList[j].isUsed = true;
                            }
                        }
                    }
                }
            }

            #endregion 叠加模式

            #region 左边对齐

            // 元件水平靠左对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.LEFT)
                {
                    // Left edges match directly: a target at SX 100 snaps x from 99 to 101 to
                    // exactly 100.
                    if (x > m1.SX - limit && x < m1.SX + limit)
                    {
                        SX = m1.SX;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }

            // 元件垂直靠左对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.TOP)
                {
                    if (y > m1.SY - limit && y < m1.SY + limit)
                    {
                        SY = m1.SY;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }

            #endregion 左边对齐

            #region 右边对齐

            // 元件水平靠右对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.RIGHT)
                {
                    // Right edges: the dragged right edge x+Width must fall in the window around
                    // the target's right edge, and SX is then set so the two coincide. Example: a
                    // target at SX 100 and 80 wide with a dragged width of 30 snaps x from 149 to
                    // 151 to 150.
                    if (x + m.Width > m1.SX + m1.Width - limit && x + m.Width < m1.SX + m1.Width + limit)
                    {
                        SX = m1.SX + m1.Width - m.Width;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }

            // 元件垂直靠右对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.BOTTOM)
                {
                    if (y + m.Height > m1.SY + m1.Height - limit && y + m.Height < m1.SY + m1.Height + limit)
                    {
                        SY = m1.SY + m1.Height - m.Height;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }
            #endregion

            #region 中线对齐

            // 元件竖向中线对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.ZWIRE)
                {
                    // Centres use integer halves. Example: a target at SX 100 and 81 wide has
                    // centre 140; a dragged control 30 wide (half 15) snaps when x+15 is 139 to
                    // 141, which gives SX 125.
                    if (x + m.Width / 2 > m1.SX + m1.Width / 2 - limit && x + m.Width / 2 < m1.SX + m1.Width / 2 + limit)
                    {
                        SX = m1.SX + m1.Width / 2 - m.Width / 2;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }

                // 元件横向中线对齐
                if (AutoLocationList[i].NearType == AutoLocation.ZWIRE2)
                {
                    if (y + m.Height / 2 > m1.SY + m1.Height / 2 - limit && y + m.Height / 2 < m1.SY + m1.Height / 2 + limit)
                    {
                        SY = m1.SY + m1.Height / 2 - m.Height / 2;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }
            #endregion
        }

        public void AutoSetSize(UIModule m, ref int W, ref int H)
        {
            // Same one-pixel window as AutoSetLocation, applied to the base width and height
            // against the sizes ScanSize collected; for each of W and H the last matching entry
            // wins. Example: a base width of 79 beside an 80-wide control gives W 80.
            const int limit = 2;

            int x = m.BaseWidth;
            int y = m.BaseHeight;

            W = x;
            H = y;

            // 判断宽度
            SourceUIModule = m;
            // 取消所有自动对齐
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                AutoLocationList[i].isUsed = false;
            }

            // 元件对齐边界线的宽度
            for (int i = 0; i < this.AutoLocationLength; i++)
            {
                UIModule m1 = AutoLocationList[i].UIModule0;

                if (AutoLocationList[i].NearType == AutoLocation.HHEIGHT)
                {
                    if (x > AutoLocationList[i].Offset - limit && x < AutoLocationList[i].Offset + limit)
                    {
                        W = AutoLocationList[i].Offset;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }

                if (AutoLocationList[i].NearType == AutoLocation.VWIDTH)
                {
                    if (y > AutoLocationList[i].Offset - limit && y < AutoLocationList[i].Offset + limit)
                    {
                        H = AutoLocationList[i].Offset;
                        AutoLocationList[i].TargetUIModule = m1;
                        AutoLocationList[i].isUsed = true;
                    }
                }
            }
        }

        #region 鼠标事件

        public void UserMouseMove(int rX, int rY)
        {
            // Counts move events since the last UserMouseDown; UserMouseUp treats fewer than 5 as
            // a click when deciding whether to highlight.
            ShowPanelTime++;

            MouseOnBaseX = rX;
            MouseOnBaseY = rY;

            // Cleared so the port marks from the previous position are not drawn unless set again
            // during this move.
            MouseOnPort = null;
            MouseOnIPort = null;

            for (int i = 0; i < ModuleList.Length; i++)
            {
                // Every instruction's isMoving is reset on each move; the `is` test also passes
                // over null slots.
                if (ModuleList[i] is MyIns)
                {
                    ((MyIns)this.ModuleList[i]).isMoving = false;
                }
            }

            // 先从大到小判断移动控制大小
            bool isBreak = false;
            // Resize pass, from the top slot down, so the object painted last is asked first.
            // Every object whose isMousePress is false is asked, and several may report a hit;
            // MouseOnObject ends as the last hit reached, but a MyFileObject hit stops the scan.
            // Any hit skips the move pass.
            for (int i = ModuleList.Length - 1; i >= 0; i--)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                {
                    if (!ModuleList[i].isMousePress)
                    {
                        // 调整大小的优先级最高
                        bool b1 = ModuleList[i].MouseMove2(rX, rY);
                        isBreak = isBreak || b1;
                        if (b1)
                        {
                            MouseOnObject = ModuleList[i];

                            if (ModuleList[i] is MyFileObject)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            if (isBreak)
            {
                return;
            }

            // Move pass: any non-zero return sets MouseOnObject, a return of 2 also marks the
            // object isMoved, and a MyFileObject with either value stops the scan, while other
            // types let lower objects be asked as well.
            MouseOnObject = null;
            {
                bool isDrawSomething = false;
                for (int i = ModuleList.Length - 1; i >= 0; i--)
                {
                    if (ModuleList[i] == null)
                    {
                        continue;
                    }

                    {
                        // isMoved is cleared before each object is asked, so only this move's
                        // results count.
                        ModuleList[i].isMoved = false;

                        int ret = ModuleList[i].MouseMove1(rX, rY);

                        if (ret != 0)
                        {
                            MouseOnObject = ModuleList[i];

                            if (ret == 1)
                            {
                                if (ModuleList[i] is MyFileObject)
                                {
                                    break;
                                }
                            }

                            if (ret == 2)
                            {
                                ModuleList[i].isMoved = true;
                                isDrawSomething = true;

                                if (ModuleList[i] is MyFileObject)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                if (isDrawSomething)
                {
                    // 拖动端口在后面优先级放到最低
                    for (int i = 0; i < ModuleList.Length; i++)
                    {
                        if (ModuleList[i] == null)
                        {
                            continue;
                        }

                        if (ModuleList[i].isMoved == false)
                        {
                            continue;
                        }

                        {
                            ModuleList[i].isMoved = false;
                            HitModule(ModuleList[i]);
                            // 摇晃可能会碰撞多个对象。
                            // 鼠标不能正确的捕获碰撞对象，可能是哪次摇晃。
                        }
                    }
                }
            }
        }

        public bool UserMouseDown(int rX, int rY)
        {
            // A click ends any paste animation at once; objects still flagged NeedPasteMove move 2
            // pixels once more on the next DrawImage and then stop.
            if (MyObject.PasteMoveTime != 0)
            {
                MyObject.PasteMoveTime = 0;
            }

            // With a port or interface selected, ShowPanelTime starts at 100, above UserMouseUp's
            // threshold of 5, so this press never leads to a highlight; otherwise counting starts
            // from 0.
            if ((SelectIPort != null || SelectPort != null))
            {
                ShowPanelTime = 100;
                ImagePanel.MoveTick = 5;
            }
            else
            {
                ShowPanelTime = 0;
            }

            bool b = false;
            // MouseDown2 goes to every object with no early exit; MouseDown1 is tried only when
            // none of them accepted, from the top slot down, stopping at the first that does.
            for (int i = ModuleList.Length - 1; i >= 0; i--)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                if (ModuleList[i].MouseDown2(rX, rY) == true)
                {
                    b = true;
                }
            }

            if (b == false)
            {
                for (int i = ModuleList.Length - 1; i >= 0; i--)
                {
                    if (ModuleList[i] == null)
                    {
                        continue;
                    }

                    if (ModuleList[i].MouseDown1(rX, rY) == true)
                    {
                        b = true;
                        break;
                    }
                }
            }

            // 是添加多端连线模式
            if (b == false)
            {
                // A click nothing handled, made while a port is selected, adds a waypoint there.
                // The port gets a new mid-port list on its first waypoint, later clicks append to
                // it, and DrawImage routes the dragged wire through them.
                if (SelectPort != null)
                {
                    if (SelectPort.MidPortIndex == -1)
                    {
                        SelectPort.MidPortIndex = GPanel.myMidPortList.AddList();
                    }
                    GPanel.myMidPortList.AddPort(SelectPort.MidPortIndex, rX, rY);
                }
            }

            // 如果点击到空白处，就取消高亮
            bool B1 = false;
            if (b == false)
            {
                for (int i = ModuleList.Length - 1; i >= 0; i--)
                {
                    if (ModuleList[i] == null)
                    {
                        continue;
                    }

                    // Only file objects, GVar and GNote lose their highlight on an empty click; B1
                    // records whether any had one, and only then is MoveTick set.
                    if (ModuleList[i] is MyFileObject || ModuleList[i] is GVar || ModuleList[i] is n_GNote.GNote)
                    {
                        B1 |= ModuleList[i].isHighLight;
                        ModuleList[i].isHighLight = false;
                    }
                }
            }

            if (B1)
            {
                ImagePanel.MoveTick = 5;
            }

            return b;
        }

        public void UserMouseUp(int rX, int rY)
        {
            // The object under the cursor is first unhighlighted, then highlighted again only for
            // a click: no port or interface selection pending, fewer than 5 moves since the press,
            // and IgnoreHighLight false.
            if (MouseOnObject != null)
            {
                MouseOnObject.isHighLight = false;
            }
            if (SelectIPort == null && SelectPort == null)
            {
                if (ShowPanelTime < 5)
                {
                    // 如果鼠标一直停留在某个窗口上面则不会消除高亮显示
                    if (MouseOnObject != null)
                    {
                        if (MouseOnObject.IgnoreHighLight == false)
                        {
                            MouseOnObject.isHighLight = true;
                        }
                    }
                }
            }

            if (MouseOnObject != null)
            {
                // IgnoreHighLight is reset after each release, so it suppresses only one
                // highlight.
                MouseOnObject.IgnoreHighLight = false;
            }

            // Clearing SourceUIModule stops the alignment guides from being drawn.
            SourceUIModule = null;

            // MouseUp2 reaches every object before any gets MouseUp1; both passes run from the top
            // slot down with no early exit.
            for (int i = ModuleList.Length - 1; i >= 0; i--)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                ModuleList[i].MouseUp2(rX, rY);
            }

            for (int i = ModuleList.Length - 1; i >= 0; i--)
            {
                if (ModuleList[i] == null)
                {
                    continue;
                }

                ModuleList[i].MouseUp1(rX, rY);
            }
        }

        /// <summary>
        /// 推开与指定模块重叠的模块
        /// </summary>
        /// <param name="sm"></param>
        private void HitModule(MyObject sm)
        {
            // Objects with ignoreHit or CanFloat neither push nor get pushed. Each object AisHitB
            // moves is itself checked against all the others, so a push can ripple along a row of
            // touching objects.
            if (sm == null || sm.ignoreHit == true || sm.CanFloat == true)
            {
                return;
            }

            for (int i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i] == null || ModuleList[i] == sm || ModuleList[i].ignoreHit == true || ModuleList[i].CanFloat == true)
                {
                    continue;
                }

                if (AisHitB(sm, ModuleList[i]) == true)
                {
                    HitModule(ModuleList[i]);
                }
            }
        }

        private bool AisHitB(MyObject m1, MyObject m2)
        {
            // w and h are the overlaps along each axis: half the summed sizes minus the distance
            // between centres, in integer pixels. A collision needs both to be positive.
            int w = (m1.Width + m2.Width) / 2 - Math.Abs(m1.MidX - m2.MidX);
            int h = (m1.Height + m2.Height) / 2 - Math.Abs(m1.MidY - m2.MidY);

            if (w > 0 && h > 0)
            {
                // m2 moves along the axis of the smaller overlap by exactly that overlap, away
                // from m1, and ties go vertical. Example: m1 is 40 wide at centre 100 and m2 20
                // wide at 110, both 40 tall at the same height; w=30-10=20 and h=40, so m2 moves
                // 20 right and just touches m1.
                if (w < h)
                {
                    if (m2.MidX < m1.MidX)
                    {
                        w = 0 - w;
                    }
                    m2.SX += w;
                    // For a HardModule, PackModuleMove receives the same delta.
                    if (m2 is HardModule)
                    {
                        ((HardModule)m2).PackModuleMove(w, 0);
                    }
                }
                else
                {
                    if (m2.MidY < m1.MidY)
                    {
                        h = 0 - h;
                    }
                    m2.SY += h;
                    if (m2 is HardModule)
                    {
                        ((HardModule)m2).PackModuleMove(0, h);
                    }
                }

                // After a push, the moved object refreshes its panel location and the caller
                // recurses from it.
                m2.RefreshPanelLocation();
                return true;
            }

            return false;
        }

        #endregion 鼠标事件
    }
}
