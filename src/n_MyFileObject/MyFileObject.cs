/*
 * Abstract base for modules described by tables. It builds one IPort per provided interface
 * (InterfaceList, spread along the top edge) and one per needed interface (LinkInterfaceList,
 * along the bottom), and handles the click sequence that links them. A link is stored twice: as
 * text (the target module's name, a dot and column 2 of its interface row) in column 0 of the
 * needed row, and as the needed port's TargetIPort. InterfaceList and LinkInterfaceList must be
 * set before CreateIPortList, and IPortList must exist before the drawing, reset, hit-test and
 * removal helpers run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyObject;
using n_Debug;
using n_MainSystemData;
using n_GUIcoder;


namespace n_MyFileObject
{
    public abstract class MyFileObject : MyObject
    {
        /// <summary>
        /// Gap in pixels added above or below the body when that side has ports; ports sit half of
        /// it beyond the edge.
        /// </summary>
        public const int IPort2R = 20;
        //----
        public string Version;          //描述版本号: 2,0,1,1130
        public string ImageName;        //图像界面
        public string[] NameList;       //名字表
        public bool isClientChannel;    //是否是通讯模块
        public bool isControlModule;    //是否是控件模块
        public bool CanSwap;            //可以交换颜色, 在生成图片时被使用
		public string[] ResourceList;	//资源
		public string[] UIModuleEXList;	//行为
        public string IncPackFilePath;  //包含头文件的路径 用来检验改动
        public string MacroFilePath;    //指向全局变量文件用来检验改动//20060316
        public string MacroFilePathPart;//指向全局变量整个路径中的module模块之前部分
        public string IncBasePath;      //指向头文件模板路径
        public string BasePath;		//指向base模块路径

		public int SimulateType;		//0-none; 1-Fix.参数的默认值; 2-Varient.参数的取值范围

        public string CommonRefFile;
        public string ModuleImageList;
        public string ChipType= "";

        public string[] LanguageList;
        public string Language;

        public string[][] InterfaceList;
        public string[][] LinkInterfaceList;

        public string[][] EventList;

        public string[][] VarList;
        public string[][] ElementList;

        public n_GUIcoder.ModuleMessage[] mm;

        protected Brush BackBrush;
        private Color vvBackColor;
        protected Pen FramePen;
        private Color vvFrameColor;
        protected Brush ForeBrush;
        private Color vvForeColor;

        /// <summary>
        /// Each colour setter builds a fresh brush or pen, so the drawing field follows the colour
        /// last set; the constructor sets all three so none starts null.
        /// </summary>
        public System.Drawing.Color BackColor
        {
            get { return vvBackColor; }
            set
            {
                vvBackColor = value;
                BackBrush = new System.Drawing.SolidBrush(vvBackColor);
            }
        }
        public System.Drawing.Color FrameColor
        {
            get { return vvFrameColor; }
            set
            {
                vvFrameColor = value;
                FramePen = new System.Drawing.Pen(vvFrameColor);
            }
        }
        public System.Drawing.Color ForeColor
        {
            get { return vvForeColor; }
            set
            {
                vvForeColor = value;
                ForeBrush = new System.Drawing.SolidBrush(vvForeColor);
            }
        }
        public string Text;
        public string ExtendValue;
        public string ExtendValue1;
        public System.Drawing.Font TextFont;

        public IPort[] IPortList;


        /// <summary>
        /// Repoints every port's Owner at m, so their drawing, hit tests and table lookups use m's
        /// centre and tables; IPortList must already exist.
        /// </summary>
        public void SetIPortListOwner(MyFileObject m)
        {
            for (int i = 0; i < IPortList.Length; i++)
            {
                IPortList[i].Owner = m;
            }
        }
        public MyFileObject()
        {
            ignoreHit = false;
            ExYLPadding = 0;
            ExYHPadding = 0;
            CommonRefFile = null;

            ResourceList = null;
            LanguageList = null;
            Language = null;

            SimulateType = 0;

            IPortList = null;

            BackColor = Color.White;
            FrameColor = Color.Black;
            ForeColor = Color.Black;
            TextFont = new Font("宋体", 12);
            Text = "";
            ExtendValue = "";
            ExtendValue1 = "";
            ModuleImageList = "";
            ChipType = "";
        }
        /// <summary>
        /// Allocates provided ports first, then needed ports; CommonRemove relies on this order to
        /// find needed port k at InterfaceList.Length + k. Ports are spread evenly with integer
        /// division: Width 100 and 4 interfaces give StartX 25/2 - 50 = -38 and steps of 25, so
        /// -38, -13, 12, 37.
        /// </summary>
        public void CreateIPortList()
        {
            IPortList = new IPort[InterfaceList.Length + LinkInterfaceList.Length];

            int index = 0;
            int StartX, IntervalX;
            int i;
            if (InterfaceList.Length > 0)
            {
                // Padding is set only when this side has ports, so an empty side keeps the 0 from
                // the constructor.
                ExYHPadding = IPort2R;
                StartX = Width / InterfaceList.Length / 2 - Width / 2;
                IntervalX = Width / InterfaceList.Length;

                for (i = 0; i < InterfaceList.Length; i++)
                {
                    // Provided ports sit 10 px (half of IPort2R) above the top edge.
                    IPortList[index] = new IPort(this, false, i,
                        StartX,
                        -Height / 2 - ExYHPadding / 2);
                    ++index;
                    StartX += IntervalX;
                }

            }
            if (LinkInterfaceList.Length > 0)
            {
                ExYLPadding = IPort2R;
                StartX = Width / LinkInterfaceList.Length / 2 - Width / 2; ;
                IntervalX = Width / LinkInterfaceList.Length;

                for (i = 0; i < LinkInterfaceList.Length; i++)
                {
                    IPortList[index] = new IPort(this, true, i,
                        StartX,
                        Height / 2 + ExYLPadding / 2);
                    ++index;
                    StartX += IntervalX;
                }
            }
        }
        /// <summary>
        /// Recomputes MidX/MidY from the current Width and Height in the same layout as
        /// CreateIPortList, without allocating, so the list lengths must not have changed since.
        /// SourceX/SourceY are left untouched and the result is unscaled.
        /// </summary>
        public void RefreshIPortList()
        {
            if (InterfaceList.Length + LinkInterfaceList.Length == 0)
            {
                return;
            }

            int index = 0;
            int StartX, IntervalX;
            int i = 0;
            if (InterfaceList.Length > 0)
            {
                StartX = Width / InterfaceList.Length / 2 - Width / 2;
                IntervalX = Width / InterfaceList.Length;

                for (i = 0; i < InterfaceList.Length; i++)
                {
                    IPortList[index].MidX = StartX;
                    IPortList[index].MidY = -Height / 2 - ExYHPadding / 2;
                    ++index;
                    StartX += IntervalX;
                }
            }
            if (LinkInterfaceList.Length > 0)
            {
                StartX = Width / LinkInterfaceList.Length / 2 - Width / 2;
                IntervalX = Width / LinkInterfaceList.Length;

                for (i = 0; i < LinkInterfaceList.Length; i++)
                {
                    IPortList[index].MidX = StartX;
                    IPortList[index].MidY = Height / 2 + ExYLPadding / 2;
                    ++index;
                    StartX += IntervalX;
                }
            }
        }


        /// <summary>
        /// Three passes in order: clear links in any module whose needed-port text names this
        /// module, delete this module's events from the panel's list, then null out its slot in the
        /// module list.
        /// </summary>
        protected void CommonRemove()
        {
			int i;
			MyFileObject mo;
			int k;
			string[] ss;
            string BName;
            for (i = 0; i < myObjectList.ModuleList.Length; i++)
            {
                if (myObjectList.ModuleList[i] == null)
                {
                    continue;
                }
                if (!(myObjectList.ModuleList[i] is MyFileObject))
                {
                    continue;
                }

                mo = (MyFileObject)myObjectList.ModuleList[i];
                for (k = 0; k < mo.LinkInterfaceList.Length; k++)
                {
                    if (mo.LinkInterfaceList[k][0] != "")
                    {
                        // Only the text before the first space, then before the first dot, is
                        // compared: "M1.Out 2" yields M1.
                        ss = mo.LinkInterfaceList[k][0].Split(' ');
                        BName = ss[0].Split('.')[0];
                        if (BName == Name)
                        {
                            mo.LinkInterfaceList[k][0] = "";
                            // Needed port k sits after all provided ports, matching
                            // CreateIPortList's order.
                            mo.IPortList[mo.InterfaceList.Length + k].TargetIPort = null;
                        }
                    }
                }
            }
            for (k = 0; k < EventList.Length; k++)
            {
                string MethodName = EventList[k][0];
                // Rows whose column 0 is empty are skipped; the rest are removed from the panel's
                // EL by this module's name and column 2.
                if (MethodName == "")
                    continue;

                myObjectList.GPanel.EL.Delete(Name, EventList[k][2]);
            }

            for (int i2 = 0; i2 < myObjectList.ModuleList.Length; i2++)
            {
                if (myObjectList.ModuleList[i2] == this)
                {
                    // Only the first matching slot is cleared; the null slot is then skipped by
                    // the first pass above.
                    myObjectList.ModuleList[i2] = null;
                    break;
                }
            } //end of for
        }

        /// <summary>
        /// Column of ElementList holding the current language's text: language index plus 3, so
        /// Language equal to LanguageList[1] gives column 4.
        /// </summary>
        public int GetLC()
        {
            return GetLIndex()+3;
        }
        public int GetLIndex()
        {
            for (int i = 0; i < LanguageList.Length; i++)
            {
                if (LanguageList[i] == Language)
                {
                    return i;
                }
            }
            // A language not found in the list falls back to the first entry.
            return 0;
        }

        /// <summary>
        /// Searches ElementList for a row whose current-language text, up to the first '+', equals
        /// Name and returns that row's column 2; null when none matches.
        /// </summary>
        public string GetInnerName(string Name)
        {
            int index = GetLC();
            for (int i = 0; i < ElementList.Length; i++)
            {
                string[] mm = ElementList[i][index].Split('+');
                if (mm[0] == Name)
                {
                    return ElementList[i][2];
                }
            }
            return null;
        }

        protected void DrawInterface(Graphics g, int StartX, int StartY)
        {
            for (int i = 0; i < IPortList.Length; i++)
            {
                IPortList[i].Draw(g, StartX, StartY);
            }
        }
        protected void ResetInterfaceLocation()
        {
            for (int i = 0; i < IPortList.Length; i++)
            {
                IPortList[i].ResetLocation();
            }
        }
        /// <summary>
        /// Handles a click on the first port under the mouse and returns true whenever a port is
        /// hit, even when a link is refused. With no port selected, clicking a needed port first
        /// clears its link, then selects it. With one selected, the two ports must be one needed
        /// and one provided, on different modules, with matching types; otherwise a message is
        /// shown and the selection is kept.
        /// </summary>
        protected bool IPortListMouseDown(int mX, int mY)
        {
            for (int i = 0; i < IPortList.Length; i++)
            {
                if (IPortList[i].isMouseInPort(mX, mY))
                {
                    if (myObjectList.SelectIPort != null)
                    {
                        IPort LinkIPort = null;
                        IPort NormalIPort = null;
                        if (myObjectList.SelectIPort.isLink == true)
                        {
                            LinkIPort = myObjectList.SelectIPort;
                        }
                        else
                        {
                            NormalIPort = myObjectList.SelectIPort;
                        }
                        if (IPortList[i].isLink == true)
                        {
                            LinkIPort = IPortList[i];
                        }
                        else
                        {
                            NormalIPort = IPortList[i];
                        }
                        // Two ports of the same kind leave one of these null; this also covers
                        // clicking the selected port again.
                        if (LinkIPort == null || NormalIPort == null)
                        {
                            G.FlashBox.Run("只能把需求端口和提供端口连接起来, 而不能连接同类端口");
                            return true;
                        }

						if (LinkIPort.Owner==NormalIPort.Owner)
						{
							G.FlashBox.Run("接口不能连接到自身上");
							return true;
						}

						//20040217引入如下操作
                        string LinkType = LinkIPort.Owner.LinkInterfaceList[LinkIPort.Index][1].Split('_')[1];
                        string NorType = NormalIPort.Owner.InterfaceList[NormalIPort.Index][1].Split('_')[1];
                        // Types are the text between the first and second '_' of column 1, so
                        // "p_bus_2" gives bus.
                        if (LinkType != NorType)
                        {
                            G.FlashBox.Run("接口类型不相同, 无法连接: " + LinkType + " - " + NorType);
                            return true;
                        }

                        //变更目标接口
                        string tmp = NormalIPort.Owner.Name + "." + NormalIPort.Owner.InterfaceList[NormalIPort.Index][2];
                        // Both records of the link are written, so Draw's consistency check finds
                        // them equal; an existing link on the needed port is overwritten.
                        LinkIPort.Owner.LinkInterfaceList[LinkIPort.Index][0] = tmp;
                        LinkIPort.TargetIPort = NormalIPort;

                        myObjectList.SelectIPort = null;
                    }
                    else
                    {
                        if (IPortList[i].isLink == true)
                        {
                            IPortList[i].TargetIPort = null;
                            LinkInterfaceList[IPortList[i].Index][0] = "";
                        }
                        // SelectIPort lives on the shared object list, so the second click may
                        // land on a port of another module.
                        myObjectList.SelectIPort = IPortList[i];
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
