/*
 * Represents one connection point (pin) on a HardModule and draws everything tied to it: the pin
 * itself, the wire to a linked port or module, dashed hint curves to ports that could take a link,
 * a hover callout and a selection ring. It also hit-tests the mouse against the pin. Positions are
 * offsets from the owner module's centre, and every wire is a cubic Bezier whose handles
 * GetDirPoint pushes out along each end's DirType. When the port has mid points in the panel's
 * mid-port list, the wire becomes a chain of Beziers through them. DrawLineIndex repeats the wire
 * geometry in colours that encode the port, so a pixel read from that layer identifies the wire.
 * Init must run before any drawing, because all pens and brushes are static fields that it
 * creates.
 */
using System;
using System.Drawing;
using n_UserModule;
using n_ImagePanel;
using n_MainSystemData;
using n_MyObjectList;
using n_MidPortList;

namespace n_HardModule
{
    /// <summary>
    /// Each port keeps its position as an offset from its Owner's centre, so moving a module moves
    /// its ports without touching them. A change of CScale needs ResetLocation to take effect.
    /// </summary>
    public class Port
    {
        /// <summary>
        /// cPortR is half the side of a plain (non-bus) pin square in unscaled units, and cPort2R
        /// is the full side. With HardModule.Scale at 1.5, PortR is 6 and Port2R is 12, so DrawPin
        /// draws a 12-pixel square centred on the port.
        /// </summary>
        private const int cPortR = 4;
        private const int cPort2R = (cPortR * 2);

        /// <summary>
        /// Bus pin footprints in unscaled pixels, given as width and height for a port facing UP or
        /// DOWN. GetArea and GetInnerArea swap the pair for LEFT and RIGHT, then multiply by the
        /// owner's CScale.
        /// </summary>
        private const int DATA_ZWireH = 17;
        private const int DATA_ZWireW = 25;

        private const int POWER_ZWireH = 17;
        private const int POWER_ZWireW = 15;
        private const int MOTOR_ZWireH = 17;
        private const int MOTOR_ZWireW = 15;
        private const int IO3_ZWireH = 17;
        private const int IO3_ZWireW = 21;

        /// <summary>
        /// These initialisers read HardModule.Scale when the object is created, and the constructor
        /// reads it again. A later change to Scale does not resize ports that already exist.
        /// </summary>
        private float PortR = cPortR * HardModule.Scale;
        private float Port2R = cPort2R * HardModule.Scale;

        /// <summary>
        /// FuncName is compared as a whole token wrapped in commas, such as ",VCC," or ",GND,".
        /// DrawWire also looks for it with IndexOf inside other ports' FuncName strings, so the
        /// commas take part in the match.
        /// </summary>
        public string Name;
        /// <summary>
        /// ClientType is only ever compared with "CLIENT" and "MASTER". Hint curves start from
        /// CLIENT ports and lead to MASTER ports, and the callout text ends in M or C depending on
        /// this value.
        /// </summary>
        public string ClientType;
        public string FuncName;
        public string Style;
        /// <summary>
        /// DirType is the side the port faces. It sets the direction of the Bezier handles, where
        /// the hover callout goes, and which way round the bus footprint is. SourceDirType keeps
        /// the constructed value so that ResetLocation can restore it.
        /// </summary>
        public E_DirType DirType = E_DirType.NONE;
        public E_DirType SourceDirType = E_DirType.NONE;
        public string ExtValue;
        /// <summary>
        /// A value of -1 means the wire has no bend points. Any other value selects a list in the
        /// panel's myMidPortList, and DrawWire and DrawLineIndex route the curve through that
        /// list's points.
        /// </summary>
        private int v_midPortIndex = -1;
        public int MidPortIndex
        {
            get
            {
                return this.v_midPortIndex;
            }
            set
            {
                this.v_midPortIndex = value;
            }
        }
        /// <summary>
        /// SourceX and SourceY are the unscaled offsets given at construction. X and Y are the
        /// current offsets from the owner's centre, and every draw method and isMouseInPort uses
        /// them.
        /// </summary>
        public float SourceX = 0;
        public float SourceY = 0;
        public float X = 0;
        public float Y = 0;
        public HardModule Owner;
        /// <summary>
        /// Backing field for TargetPort. Assign through the property so that the target's PrePort
        /// back-link stays in step.
        /// </summary>
        private Port v_TargetPort;
        /// <summary>
        /// When TargetModule is set, DrawWire draws an arrow to that module instead of a port wire.
        /// This case is tested before TargetPort.
        /// </summary>
        public HardModule TargetModule;
        /// <summary>
        /// PrePort is written only by another port's TargetPort setter. It points back to the port
        /// whose wire ends here, or is null once that link is cleared.
        /// </summary>
        public Port PrePort;
        /// <summary>
        /// SubPortConfig is read as a row of '0' and '1' characters that DrawWire compares position
        /// by position against ZWireList ports before drawing a bus hint.
        /// </summary>
        public string SubPortConfig;
        /// <summary>
        /// Bus ports are drawn as rectangles sized by GetArea and are hit-tested on that area. They
        /// also show hint curves while nothing is hovered or selected.
        /// </summary>
        public bool isBus;
        /// <summary>
        /// The constructor sets CanChange to true only for ",LINE," ports. For an owner whose
        /// ImageName is "mbb", DrawPin draws such ports as outlines only.
        /// </summary>
        public bool CanChange = false;
        /// <summary>
        /// Index is paired with Owner.Index to identify the port. DrawWire compares the pair with
        /// the panel's TakeMoIndex and TakePoIndex, and DrawLineIndex packs it into a colour.
        /// </summary>
        public int Index;
        public bool isDeal = false;
        /// <summary>
        /// ColorIndex selects the wire's pens from PortPenList. The constructor fixes it from
        /// FuncName or from the shared DefautColorIndex counter.
        /// </summary>
        public int ColorIndex = 0;

        /// <summary>
        /// Drawing resources shared by every port. They stay null until Init creates them.
        /// </summary>
        private static SolidBrush BackBlockBrush;

        private static Pen VCCBackLinePen;
        private static Pen VCCForeLinePen;
        private static Pen GNDBackLinePen;
        private static Pen GNDForeLinePen;
        private static Pen DATABackLinePen;
        private static Pen DATAForeLinePen;
        private static Pen BackLinePenOn;
        private static Pen ForLinePenOn;
        private static Pen ZDATABackLinePen;
        private static Pen ZDATAForeLinePen;
        private static Pen INTERFACEBackLinePen;
        private static Pen IPortPreLinkPen;
        private static Pen PortPreLinkPen;
        private static Pen HighLightPortPen;
        private static Pen LineIndexPen;

        private static Brush bHighLightPortBrush;
        private static Brush rHighLightPortBrush;
        private static Brush cHighLightPortBrush;
        private static Brush mHighLightPortBrush;
        private static Brush BlackBrush;
        private static Pen ADBluePen;
        private static Font f;

        /// <summary>
        /// Shared counter that hands out ColorIndex values to ports whose FuncName is not a power
        /// or ground name, so that wires created one after another get different colours.
        /// </summary>
        private static int DefautColorIndex = 0;

        /// <summary>
        /// The setter clears PrePort on the old target and sets PrePort on the new one to this
        /// port, so assigning null unlinks in both directions. If the new target was already linked
        /// from another port, its PrePort now points here while that other port still holds it as
        /// TargetPort.
        /// </summary>
        public Port TargetPort
        {
            get
            {
                return this.v_TargetPort;
            }
            set
            {
                if (this.v_TargetPort != null)
                {
                    this.v_TargetPort.PrePort = null;
                }
                this.v_TargetPort = value;
                if (this.v_TargetPort != null)
                {
                    this.v_TargetPort.PrePort = this;
                }
            }
        }

        /// <summary>
        /// Builds every static pen, brush and font from the current SystemData.isBlack and
        /// ColorType values. Calling it again after those change rebuilds them, and all ports pick
        /// up the new theme on the next paint.
        /// </summary>
        public static void Init()
        {
            ADBluePen = new Pen(Color.FromArgb(225, 225, 45));

            BackBlockBrush = new SolidBrush(Color.FromArgb(50, 50, 50));

            BackLinePenOn = new Pen(Color.Yellow, 3);
            ForLinePenOn = new Pen(Color.Yellow, 1);

            if (SystemData.isBlack)
            {
                VCCBackLinePen = new Pen(Color.IndianRed, 3);
                VCCForeLinePen = new Pen(Color.White, 1);
            }
            else
            {
                VCCBackLinePen = new Pen(Color.Salmon, 3);
                VCCForeLinePen = new Pen(Color.DarkRed, 1);
            }

            if (SystemData.isBlack)
            {
                GNDBackLinePen = new Pen(Color.RoyalBlue, 3);
                GNDForeLinePen = new Pen(Color.White, 1);
            }
            else
            {
                if (SystemData.ColorType == 0)
                {
                    GNDBackLinePen = new Pen(Color.CornflowerBlue, 3); ;
                    GNDForeLinePen = new Pen(Color.Blue, 1);
                }
                else
                {
                    GNDBackLinePen = new Pen(Color.DimGray, 3); ;
                    GNDForeLinePen = new Pen(Color.DarkGray, 1);
                }
            }

            if (SystemData.isBlack)
            {
                DATABackLinePen = new Pen(Color.Gray, 3);
                DATAForeLinePen = new Pen(Color.White, 1);
            }
            else
            {
                DATABackLinePen = new Pen(Color.LightSlateGray, 3);
                DATAForeLinePen = new Pen(Color.DarkSlateGray, 1);
            }

            if (SystemData.isBlack)
            {
                ZDATABackLinePen = new Pen(Color.Gray, 5);
                ZDATAForeLinePen = new Pen(Color.LightGray, 3);
            }
            else
            {
                ZDATABackLinePen = new Pen(Color.LightSteelBlue, 5);
                ZDATAForeLinePen = new Pen(Color.SlateGray, 3);
            }

            LineIndexPen = new Pen(Color.Black, 5);

            if (SystemData.isBlack)
            {
                INTERFACEBackLinePen = new Pen(Color.White, 3);
            }
            else
            {
                INTERFACEBackLinePen = new Pen(Color.Black, 3);
            }
            // A filled arrow cap (width 5, height 4) at the end, a round cap at the start and a
            // dash pattern make this pen draw a dashed arrow. DrawWire uses it for links to a
            // TargetModule.
            System.Drawing.Drawing2D.AdjustableArrowCap myArrow = new System.Drawing.Drawing2D.AdjustableArrowCap(5.0f, 4.0f, true);
            INTERFACEBackLinePen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            INTERFACEBackLinePen.CustomEndCap = myArrow;
            INTERFACEBackLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            if (SystemData.isBlack)
            {
                PortPreLinkPen = new Pen(Color.Silver, 1);
                IPortPreLinkPen = new Pen(Color.LightGreen, 2);
            }
            else
            {
                PortPreLinkPen = new Pen(Color.DarkSeaGreen, 1);
                IPortPreLinkPen = new Pen(Color.DarkSeaGreen, 2);
            }
            // Both hint pens are dashed. DrawWire resets PortPreLinkPen.Color before each curve it
            // draws, so the colour chosen here only holds until the first hint is drawn.
            IPortPreLinkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            PortPreLinkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            HighLightPortPen = new Pen(Color.Yellow, 3);

            if (SystemData.ColorType == 0)
            {
                bHighLightPortBrush = new SolidBrush(Color.FromArgb(0, 128, 255));
            }
            else
            {
                bHighLightPortBrush = new SolidBrush(Color.DarkSlateGray);
            }

            rHighLightPortBrush = new SolidBrush(Color.Red);
            cHighLightPortBrush = new SolidBrush(Color.Yellow);
            mHighLightPortBrush = new SolidBrush(Color.Yellow);

            if (SystemData.ColorType == 0)
            {
                BlackBrush = new SolidBrush(Color.RoyalBlue);
            }
            else
            {
                BlackBrush = new SolidBrush(Color.FromArgb(30, 45, 50));
            }

            f = new Font("Courier New", 12);

            // Seeding from the current millisecond means the default wire colours come out in a
            // different order from one run to the next.
            R = new Random(DateTime.Now.Millisecond);
        }

        /// <summary>
        /// Copies the descriptor values, picks ColorIndex from FuncName, and sets CanChange, isBus
        /// and the pin size. X and Y start as the unscaled source offsets, and ResetLocation later
        /// applies the owner's CScale.
        /// </summary>
        public Port(HardModule vOwner, int i, string vName, string vFuncType, string vFuncName, string vStyle, string vSubPortConfig, E_DirType vDirType, float vX, float vY, bool v_isBus, string vExtValue)
        {
            this.Owner = vOwner;
            this.Index = i;
            this.Name = vName;
            this.ClientType = vFuncType;
            this.FuncName = vFuncName;
            this.Style = vStyle;
            this.SubPortConfig = vSubPortConfig;
            this.SourceDirType = vDirType;
            this.DirType = this.SourceDirType;
            this.ExtValue = vExtValue;
            this.SourceX = vX;
            this.SourceY = vY;
            this.X = vX;
            this.Y = vY;
            // Power and ground ports get fixed colour indexes: 2 for ",VCC,", 1 for ",VCC6V-9V,"
            // and 3 for ",VCC3.3V,". For ",GND," the index depends on ColorType.
            if (this.FuncName == ",VCC,")
            {
                this.ColorIndex = 2;
            }
            else if (this.FuncName == ",VCC6V-9V,")
            {
                this.ColorIndex = 1;
            }
            else if (this.FuncName == ",VCC3.3V,")
            {
                this.ColorIndex = 3;
            }
            else if (this.FuncName == ",GND,")
            {
                if (SystemData.ColorType == 0)
                {
                    this.ColorIndex = 6;
                }
                else
                {
                    this.ColorIndex = 0;
                }
            }
            else
            {
                // R is created here as well, in case a port is constructed before Init has run.
                if (R == null)
                {
                    R = new Random(DateTime.Now.Millisecond);
                }
                // The port takes the current counter value, then the counter moves on by 3 or 4,
                // modulo 10. For example, with the counter at 6, this port gets 6 and the counter
                // becomes 9 or 0. A 0 is then pushed on by 4 or 5, to 4 or 5.
                this.ColorIndex = DefautColorIndex;
                DefautColorIndex += R.Next(0, 2) + 3;
                DefautColorIndex %= 10;
                // After a 0 or 2 is pushed on, the counter is at most 7, so it stays below 10
                // without another modulo. From then on the counter never holds 0 or 2, the indexes
                // given to ",VCC," and, when ColorType is not 0, to ",GND,". Only the counter's
                // initial value can still hand out 0.
                if ((DefautColorIndex == 0) || (DefautColorIndex == 2))
                {
                    DefautColorIndex += R.Next(0, 2) + 4;
                }
            }
            this.v_midPortIndex = -1;
            if (this.FuncName == ",LINE,")
            {
                this.CanChange = true;
            }
            else
            {
                this.CanChange = false;
            }
            // The assignment goes through the property. With no previous target, the setter has
            // nothing to unlink and nothing to link.
            this.TargetPort = null;
            this.isBus = v_isBus;
            this.isDeal = false;
            // PortR and Port2R are recomputed with the Scale in force at construction time.
            this.PortR = cPortR * HardModule.Scale;
            this.Port2R = cPort2R * HardModule.Scale;
        }

        /// <summary>
        /// Rescales the source offset by the owner's CScale. For example, SourceX 20 at CScale 1.5
        /// gives X 30. It also undoes any later change to DirType.
        /// </summary>
        public void ResetLocation()
        {
            this.X = this.SourceX * this.Owner.CScale;
            this.Y = this.SourceY * this.Owner.CScale;
            this.DirType = this.SourceDirType;
        }

        public void Draw1(Graphics g, int StartX, int StartY)
        {
        }

        private static Random R;

        /// <summary>
        /// Tries three cases in order: an arrow to TargetModule, a wire to TargetPort, and
        /// otherwise hint curves to compatible ports. MidX and MidY give the port's position in
        /// panel space, and StartX and StartY are added to every point as the view offset.
        /// </summary>
        public void DrawWire(Graphics g, n_MyObjectList.MyObjectList myObjectList, int StartX, int StartY)
        {
            float MidX = this.Owner.MidX + this.X;
            float MidY = this.Owner.MidY + this.Y;
            if (this.TargetModule != null)
            {
                int ToX = this.TargetModule.MidX;
                int ToY = this.TargetModule.MidY;

                // The arrow end is pulled back from the target module's centre toward this port by
                // half the module's diagonal. For example, a 40 by 30 module gives Width2 20,
                // Height2 15 and l2 25, so the arrow stops 25 pixels short of the centre.
                float X = ToX - MidX;
                float Y = ToY - MidY;
                double l = Math.Sqrt(X * X + Y * Y);
                double kx = X / l;
                double ky = Y / l;
                int Width2 = this.TargetModule.Width / 2;
                int Height2 = this.TargetModule.Height / 2;
                double l2 = Math.Sqrt(Width2 * Width2 + Height2 * Height2);
                ToX -= (int)(l2 * kx);
                ToY -= (int)(l2 * ky);

                float X2 = Math.Abs(MidX - ToX);
                float Y2 = Math.Abs(MidY - ToY);

                int L = (int)Math.Sqrt(X2 * X2 + Y2 * Y2);
                // The start handle is 40% of the shortened distance. The end control point equals
                // the end point, so the curve leaves the port along DirType and reaches the module
                // with no end handle.
                int PL = (L * 4) / 10;

                PointF FromP = new PointF(StartX + MidX, StartY + MidY);
                PointF FromP2 = GetDirPoint(PL, FromP, this.DirType);
                PointF ToP = new PointF(StartX + ToX, StartY + ToY);
                PointF ToP2 = new PointF(StartX + ToX, StartY + ToY);
                g.DrawBezier(INTERFACEBackLinePen, FromP, FromP2, ToP2, ToP);
            }
            else if (this.TargetPort != null)
            {
                // Wires that start from a module inside a pack are not drawn.
                if (this.Owner.PackOwner != null)
                    return;
                float ToMidX = TargetPort.X + TargetPort.Owner.MidX;
                float ToMidY = TargetPort.Y + TargetPort.Owner.MidY;
                Pen BackLinePen;
                Pen ForLinePen;
                if ((this.TargetPort.FuncName == ",VCC,") || (this.TargetPort.FuncName == ",VCC3.3V,") || (this.TargetPort.FuncName == ",VCC6V-9V,"))
                {
                    BackLinePen = VCCBackLinePen;
                    ForLinePen = VCCForeLinePen;
                }
                else if (this.TargetPort.FuncName == ",GND,")
                {
                    BackLinePen = GNDBackLinePen;
                    ForLinePen = GNDForeLinePen;
                }
                else
                {
                    if (this.isBus)
                    {
                        BackLinePen = ZDATABackLinePen;
                        ForLinePen = ZDATAForeLinePen;
                    }
                    else
                    {
                        BackLinePen = DATABackLinePen;
                        ForLinePen = DATAForeLinePen;
                    }
                }
                

                // The pens are taken from PortPenList by this port's ColorIndex, so each source
                // port keeps one wire colour. The hover check below can still swap in the yellow
                // pens.
                BackLinePen = PortPenList.BackLinePen[this.ColorIndex];
                ForLinePen = PortPenList.ForeLinePen[this.ColorIndex];
                

                // The wire turns yellow while the mouse is over this port, or when the panel's
                // TakeMoIndex and TakePoIndex name this owner and this port.
                if ((this == myObjectList.MouseOnPort) || ((this.Owner.Index == G.CGPanel.TakeMoIndex) && (this.Index == G.CGPanel.TakePoIndex)))
                {
                    BackLinePen = BackLinePenOn;
                    ForLinePen = ForLinePenOn;
                }

                float X = Math.Abs(MidX - ToMidX);
                float Y = Math.Abs(MidY - ToMidY);
                float Power = (float)Math.Sqrt(X * X + Y * Y);
                // Each handle is half the straight-line distance between the two ports. Ports 120
                // pixels apart get 60-pixel handles. With bend points, the handles are a fixed 50
                // so that the curve through them keeps its shape.
                float DPower = Power * 5 / 10;
                if (this.MidPortIndex != -1)
                {
                    DPower = 50;
                }

                PointF FromP = new PointF(StartX + MidX, StartY + MidY);
                PointF FromP2 = GetDirPoint(DPower, FromP, this.DirType);
                PointF ToP = new PointF(StartX + ToMidX, StartY + ToMidY);
                PointF ToP2 = GetDirPoint(DPower, ToP, this.TargetPort.DirType);


                // Without bend points this is one Bezier, drawn twice: first the thick back pen,
                // then the thin fore pen on top of it.
                if (this.MidPortIndex == -1)
                {
                    g.DrawBezier(BackLinePen, FromP, FromP2, ToP2, ToP);
                    g.DrawBezier(ForLinePen, FromP, FromP2, ToP2, ToP);
                }
                else
                {
                    // PList holds the start point and its handle, then one group of (incoming
                    // control, bend point, outgoing control) per bend point, then the end handle
                    // and the end point. That gives 4 + 3 × Length = 3 × (Length + 1) + 1 points,
                    // which is the count DrawBeziers needs for Length + 1 joined segments.
                    int Length = G.CGPanel.myMidPortList.GetLength(this.MidPortIndex);
                    PointF[] PList = new PointF[4 + (Length * 3)];
                    PList[0] = FromP;
                    PList[1] = FromP2;
                    // This first pass places only the bend points, because the second pass reads
                    // the next anchor point, which must already be in the list.
                    for (int i = 0; i < Length; i++)
                    {
                        MidPort mp = this.Owner.myObjectList.GPanel.myMidPortList.GetPoint(this.MidPortIndex, i);
                        PointF P = new PointF(StartX + mp.X, StartY + mp.Y);
                        PList[2 + i * 3 + 1] = P;
                    }
                    PList[2 + Length * 3] = ToP2;
                    PList[3 + Length * 3] = ToP;

                    // Each bend point's two controls sit on either side of it, along one seventh
                    // of the vector from the previous anchor (or FromP) to the next anchor (or
                    // ToP). That keeps the curve smooth through the point. With one bend point and
                    // FromP to ToP spanning 140 pixels in x, the controls are 20 pixels either
                    // side of it.
                    for (int i = 0; i < Length; i++)
                    {
                        MidPort mp = this.Owner.myObjectList.GPanel.myMidPortList.GetPoint(this.MidPortIndex, i);
                        float dx = PList[2 + i * 3 + 4].X - PList[2 + i * 3 - 2].X;
                        float dy = PList[2 + i * 3 + 4].Y - PList[2 + i * 3 - 2].Y;

                        dx = dx / 7;
                        dy = dy / 7;
                        PointF P1 = new PointF(StartX + mp.X - dx, StartY + mp.Y - dy);
                        PointF P2 = new PointF(StartX + mp.X + dx, StartY + mp.Y + dy);
                        PList[2 + i * 3] = P1;
                        PList[2 + i * 3 + 2] = P2;
                    } 

                    g.DrawBeziers(BackLinePen, PList);
                    g.DrawBeziers(ForLinePen, PList);
                }                
            }
            else if((this.isBus || (this.Owner.myObjectList.MouseOnObject != null) || (this.Owner.myObjectList.SelectPort != null)) &&
                (this.FuncName != ",PULL,") && 
                (this.FuncName != ",UNUSED,") && 
                !(myObjectList.isModuleLib) && 
                ((this.Owner.myObjectList.MouseOnObject == this.Owner) || (this.Owner.myObjectList.SelectPort == this)) &&
                ((this.Owner.myObjectList.MouseOnPort == null) || (this.Owner.myObjectList.MouseOnPort == this)) &&
                (this.ClientType == "CLIENT")
                )
            {
                #region ColorList
                // This branch draws dashed hints only for a CLIENT port that is not ",PULL," or
                // ",UNUSED,". It also needs the view not to be a module library, the owner to be
                // hovered or this port to be selected, and no other port to be hovered. Plain
                // ports also need something hovered or selected, while bus ports do not.
                for (int i = 0; i < myObjectList.ModuleList.Length; i++)
                {
                    if (myObjectList.ModuleList[i] == null)
                        continue;
                    if (!(myObjectList.ModuleList[i] is HardModule))
                        continue;
                    HardModule myModule = (HardModule)myObjectList.ModuleList[i];
                    if (myModule == this.Owner)
                        continue;

                    // Modules inside a pack are skipped, except those whose ImageName is
                    // "SYS_iport".
                    if ((myModule.PackOwner != null) && (myModule.ImageName != "SYS_iport"))
                        continue;

                    Port[] PList = myModule.PORTList;
                    for (int j = 0; j < PList.Length; j++)
                    {
                        // Ports that are not MASTER are skipped unless this port's FuncName is
                        // ",PULL,".
                        if (PList[j].ClientType != "MASTER")
                        {
                            if (this.FuncName != ",PULL,")
                                continue;
                        }
                        // A candidate that carries ",RxD," or ",TxD," only matches when this port
                        // carries one of them too.
                        if (((PList[j].FuncName.IndexOf(",RxD,") != -1) || (PList[j].FuncName.IndexOf(",TxD,") != -1)) && ((this.FuncName.IndexOf(",RxD,") == -1) && (this.FuncName.IndexOf(",TxD,") == -1)))
                            continue;
                        // This is a plain substring test, commas included. For example, ",A," is
                        // found in ",B,A," but not in ",AB,".
                        if ((PList[j].FuncName.IndexOf(this.FuncName) != -1) ||
                            (this.FuncName == ",PULL,")
                            )
                        {
                            float ToMidX = PList[j].X + PList[j].Owner.MidX;
                            float ToMidY = PList[j].Y + PList[j].Owner.MidY;
                            float X = Math.Abs(MidX - ToMidX);
                            float Y = Math.Abs(MidY - ToMidY);
                            float Power = (float)Math.Sqrt(X * X + Y * Y);
                            float DPower = Power * 5 / 10;

                            PointF FromP = new PointF(StartX + MidX, StartY + MidY);
                            PointF FromP2 = GetDirPoint(DPower, FromP, this.DirType);
                            PointF ToP = new PointF(StartX + ToMidX, StartY + ToMidY);
                            PointF ToP2 = GetDirPoint(DPower, ToP, PList[j].DirType);
                            // The shared PortPreLinkPen is recoloured for each curve: coral for
                            // the power names, cornflower blue for ground, and sea green for
                            // everything else.
                            if ((this.FuncName == ",VCC,") || (this.FuncName == ",VCC3.3V,") || (this.FuncName == ",VCC6V-9V,"))
                            {
                                PortPreLinkPen.Color = Color.Coral;
                            }
                            else if (this.FuncName == ",GND,")
                            {
                                PortPreLinkPen.Color = Color.CornflowerBlue;
                            }
                            else
                            {
                                PortPreLinkPen.Color = Color.MediumSeaGreen;
                            }
                            g.DrawBezier(PortPreLinkPen, FromP, FromP2, ToP2, ToP);
                        }
                    }
                    // The second pass looks at the module's ZWireList and runs only for bus ports.
                    // It draws with the wider dashed IPortPreLinkPen.
                    PList = myModule.ZWireList;
                    for (int j = 0; this.isBus && j < PList.Length; j++)
                    {
                        if (PList[j].ClientType != "MASTER")
                            continue;

                        // A candidate passes when every position that is '1' in this port's
                        // SubPortConfig is not '0' in the candidate's. For example, this port's
                        // "101" rejects "100" but accepts "111". If either string is null or the
                        // lengths differ, the candidate passes without this check.
                        bool isFind = true;
                        if ((PList[j].SubPortConfig != null) &&
                            (this.SubPortConfig != null) &&
                            (PList[j].SubPortConfig.Length == this.SubPortConfig.Length)
                            )
                        {
                            for (int m = 0; m < this.SubPortConfig.Length; m++)
                            {
                                if (this.SubPortConfig[m] == '1')
                                {
                                    if (PList[j].SubPortConfig[m] == '0')
                                    {
                                        isFind = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (isFind)
                        {
                            if (PList[j].FuncName.IndexOf(this.FuncName) != -1)
                            {
                                float ToMidX = PList[j].X + PList[j].Owner.MidX;
                                float ToMidY = PList[j].Y + PList[j].Owner.MidY;
                                float X = Math.Abs(MidX - ToMidX);
                                float Y = Math.Abs(MidY - ToMidY);
                                float Power = (float)Math.Sqrt(X * X + Y * Y);
                                float DPower = Power * 5 / 10;

                                PointF FromP = new PointF(StartX + MidX, StartY + MidY);
                                PointF FromP2 = GetDirPoint(DPower, FromP, this.DirType);
                                PointF ToP = new PointF(StartX + ToMidX, StartY + ToMidY);
                                PointF ToP2 = GetDirPoint(DPower, ToP, PList[j].DirType);
                                g.DrawBezier(IPortPreLinkPen, FromP, FromP2, ToP2, ToP);
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Draws the pin at the owner's centre, computed as SX plus half of Width in floating
        /// point, plus the port offset. Bus pins are rectangles, and plain pins are small filled
        /// and outlined squares coloured by FuncName.
        /// </summary>
        public void DrawPin(Graphics g, int StartX, int StartY)
        {
            float MidX = this.Owner.SX + this.Owner.Width / 2.0f;
            float MidY = this.Owner.SY + this.Owner.Height / 2.0f;            
            // The outer GetArea rectangle is filled first and the inner GetInnerArea rectangle on
            // top of it. The two brushes differ only for Style "IO6", which shows a CornflowerBlue
            // border around a LightSteelBlue centre.
            if (this.isBus)
            {
                Size s0 = this.GetInnerArea();
                Size s = this.GetArea();
                Brush b = null;
                Brush b0 = null;

                #region DISPLAY
                if (this.FuncName == ",POWER,")
                {
                    b0 = Brushes.Orange;
                    b = Brushes.Orange;
                    g.FillRectangle(b0, StartX + MidX + this.X - s.Width / 2, StartY + MidY + this.Y - s.Height / 2, s.Width, s.Height);
                    g.FillRectangle(b, StartX + MidX + this.X - s0.Width / 2, StartY + MidY + this.Y - s0.Height / 2, s0.Width, s0.Height);
                }
                else if (this.FuncName == ",MOTOR,")
                {
                    
                    b0 = Brushes.LightGreen;
                    b = Brushes.LightGreen;
                    g.FillRectangle(b0, StartX + MidX + this.X - s.Width / 2, StartY + MidY + this.Y - s.Height / 2, s.Width, s.Height);
                    g.FillRectangle(b, StartX + MidX + this.X - s0.Width / 2, StartY + MidY + this.Y - s0.Height / 2, s0.Width, s0.Height);
                }
                else if (this.FuncName == ",IO3,")
                {
                    b0 = Brushes.SlateBlue;
                    b = Brushes.SlateBlue;
                    g.FillRectangle(b0, StartX + MidX + this.X - s.Width / 2, StartY + MidY + this.Y - s.Height / 2, s.Width, s.Height);
                    g.FillRectangle(b, StartX + MidX + this.X - s0.Width / 2, StartY + MidY + this.Y - s0.Height / 2, s0.Width, s0.Height);
                }
                else
                {
                    if (this.Style == "IO6")
                    {
                        b0 = Brushes.CornflowerBlue;
                        b = Brushes.LightSteelBlue;
                    }
                    else if (this.Style == "IO3")
                    {
                        b0 = Brushes.Silver;
                        b = Brushes.Silver;
                    }
                    else
                    {
                        b0 = Brushes.SlateBlue;
                        b = Brushes.SlateBlue;
                    }
                    g.FillRectangle(b0, StartX + MidX + this.X - s.Width / 2, StartY + MidY + this.Y - s.Height / 2, s.Width, s.Height);
                    g.FillRectangle(b, StartX + MidX + this.X - s0.Width / 2, StartY + MidY + this.Y - s0.Height / 2, s0.Width, s0.Height);
                }
                #endregion
            }
            else
            {
                // CLIENT pins of modules inside a pack are not drawn.
                if((this.ClientType == "CLIENT") && (this.Owner.PackOwner != null))
                    return;
                #region DISPLAY
                Brush b = null;
                Pen p = null;


                if (this.FuncName == ",VCC,")
                {
                    b = Brushes.Firebrick;
                    p = Pens.DarkRed;
                }
                else if (this.FuncName == ",VCC3.3V,")
                {
                    b = Brushes.IndianRed;
                    p = Pens.Firebrick;
                }
                else if (this.FuncName == ",VCC6V-9V,")
                {
                    b = Brushes.DarkRed;
                    p = Pens.Maroon;
                }
                else if (this.FuncName == ",GND,")
                {
                    b = BlackBrush;
                    if (SystemData.ColorType == 0)
                    {
                        p = Pens.MediumBlue;
                    }
                    else
                    {
                        p = Pens.SlateGray;
                    }
                }
                else if (this.ClientType == "CLIENT")
                {
                    if (this.FuncName.IndexOf(",AD,") != -1)
                    {
                        b = Brushes.DarkKhaki;
                        p = Pens.Olive;
                    }
                    else
                    {
                        b = Brushes.MediumSeaGreen;
                        p = Pens.Green;
                    }
                }
                else
                {
                    if (this.FuncName.IndexOf(",AD,") != -1)
                    {
                        b = Brushes.DarkKhaki;
                        p = Pens.Olive;
                    }
                    else
                    {
                        b = Brushes.MediumSeaGreen;
                        p = Pens.Green;
                    }
                }

                // Pins of an owner whose isYuanJian is set are hidden in simulate mode. Outside
                // simulate mode they are hidden while the owner is not hovered, for CLIENT ports
                // and for MASTER ports of modules that are not control modules.
                if (G.SimulateMode ||
                    ((this.Owner.myObjectList.MouseOnObject != this.Owner) &&
                    ((this.ClientType == "CLIENT") || ((this.ClientType == "MASTER") && (!this.Owner.isControlModule)))
                    )
                    )
                {
                    if (this.Owner.isYuanJian)
                        return;
                }
                // For a changeable port on an "mbb" owner, only the outline is drawn. It is grey
                // for ",LINE," and turns purple while the mouse is over the port.
                if (this.CanChange &&
                    (this.Owner.ImageName == "mbb")
                    )
                {
                    if (this.FuncName == ",LINE,")
                    {
                        p = Pens.SlateGray;
                    }
                    if (this.Owner.myObjectList.MouseOnPort == this)
                    {
                        p = Pens.Purple;
                    }
                    g.DrawRectangle(p, StartX + MidX + this.X - PortR, StartY + MidY + this.Y - PortR, Port2R, Port2R);
                }
                else
                {
                    // A plain pin is a filled square with an outline, of side Port2R and centred
                    // on the port.
                    g.FillRectangle(b, StartX + MidX + this.X - PortR, StartY + MidY + this.Y - PortR, Port2R, Port2R);
                    g.DrawRectangle(p, StartX + MidX + this.X - PortR, StartY + MidY + this.Y - PortR, Port2R, Port2R);
                }
                #endregion
            }
        }

        /// <summary>
        /// Draws each wire with a thick pen in a colour that identifies it, using the same curve as
        /// DrawWire, so a pixel read back from this layer tells which port owns the wire under the
        /// mouse. Both curve constructions must stay the same.
        /// </summary>
        public void DrawLineIndex(Graphics g, n_MyObjectList.MyObjectList myObjectList, int StartX, int StartY)
        {
            float MidX = this.Owner.MidX + this.X;
            float MidY = this.Owner.MidY + this.Y;
            
            if (this.TargetPort != null)
            {
                // These checks and the curve construction match DrawWire's port-wire case, so the
                // hit-test layer lines up with the visible wires.
                if (this.Owner.PackOwner != null)
                    return;
                float ToMidX = TargetPort.X + TargetPort.Owner.MidX;
                float ToMidY = TargetPort.Y + TargetPort.Owner.MidY;

                float X = Math.Abs(MidX - ToMidX);
                float Y = Math.Abs(MidY - ToMidY);
                float Power = (float)Math.Sqrt(X * X + Y * Y);
                float DPower = Power * 5 / 10;
                if (this.MidPortIndex != -1)
                {
                    DPower = 50;
                }

                PointF FromP = new PointF(StartX + MidX, StartY + MidY);
                PointF FromP2 = GetDirPoint(DPower, FromP, this.DirType);
                PointF ToP = new PointF(StartX + ToMidX, StartY + ToMidY);
                PointF ToP2 = GetDirPoint(DPower, ToP, this.TargetPort.DirType);

                // Red carries Owner.Index modulo 256 and green carries Index modulo 256. Blue
                // carries the higher parts, 16 × (Owner.Index / 256) plus Index / 256. For
                // example, Owner.Index 300 with Index 5 gives RGB (44, 5, 16).
                LineIndexPen.Color = Color.FromArgb(this.Owner.Index % 256, this.Index % 256, (this.Owner.Index / 256) * 16 + (this.Index / 256));

                if (this.MidPortIndex == -1)
                {
                    g.DrawBezier(LineIndexPen, FromP, FromP2, ToP2, ToP);
                }
                else
                {
                    int Length = G.CGPanel.myMidPortList.GetLength(this.MidPortIndex);
                    PointF[] PList = new PointF[4 + (Length * 3)];
                    PList[0] = FromP;
                    PList[1] = FromP2;
                    for (int i = 0; i < Length; i++)
                    {
                        MidPort mp = this.Owner.myObjectList.GPanel.myMidPortList.GetPoint(this.MidPortIndex, i);
                        PointF P = new PointF(StartX + mp.X, StartY + mp.Y);
                        PList[2 + i * 3 + 1] = P;
                    }
                    PList[2 + Length * 3] = ToP2;
                    PList[3 + Length * 3] = ToP;

                    for (int i = 0; i < Length; i++)
                    {
                        MidPort mp = this.Owner.myObjectList.GPanel.myMidPortList.GetPoint(this.MidPortIndex, i);
                        float dx = PList[2 + i * 3 + 4].X - PList[2 + i * 3 - 2].X;
                        float dy = PList[2 + i * 3 + 4].Y - PList[2 + i * 3 - 2].Y;

                        dx = dx / 7;
                        dy = dy / 7;
                        PointF P1 = new PointF(StartX + mp.X - dx, StartY + mp.Y - dy);
                        PointF P2 = new PointF(StartX + mp.X + dx, StartY + mp.Y + dy);
                        PList[2 + i * 3] = P1;
                        PList[2 + i * 3 + 2] = P2;
                    }

                    g.DrawBeziers(LineIndexPen, PList);
                }
            }
        }

        /// <summary>
        /// Draws the hover state. A bus pin gets a yellow rectangle around its area. A plain pin
        /// gets a coloured dot plus a callout showing its name, function, role and link. Packed
        /// CLIENT ports and "mbb" owners are skipped.
        /// </summary>
        public void DrawHighLight(Graphics g, int StartX, int StartY)
        {
            if ((this.ClientType == "CLIENT") && (this.Owner.PackOwner != null))
                return;
            if (this.Owner.ImageName == "mbb")
            {
                return;
            }
            float MidX = this.Owner.SX + this.Owner.Width / 2.0f;
            float MidY = this.Owner.SY + this.Owner.Height / 2.0f;
            Brush b = null;

            if (this.isBus)
            {
                if (this.ClientType == "CLIENT")
                {
                    b = Brushes.LightBlue;
                }
                else
                {
                    b = Brushes.LightCyan;
                }
                g.DrawRectangle(HighLightPortPen, StartX + MidX + this.X - this.GetArea().Width / 2, StartY + MidY + this.Y - this.GetArea().Height / 2, this.GetArea().Width, this.GetArea().Height);
            }
            else
            {
                Pen p = Pens.White;
                Brush b2 = Brushes.White;
                Brush b3;
                if (n_MainSystemData.SystemData.isBlack)
                {
                    b3 = Brushes.DarkGray;
                }
                else
                {
                    b3 = Brushes.DimGray;
                }
                if (this.FuncName == ",VCC,")
                {
                    b = rHighLightPortBrush;
                    b3 = Brushes.Red;
                }
                else if (this.FuncName == ",VCC3.3V,")
                {
                    b = rHighLightPortBrush;
                    b3 = Brushes.Orange;
                }
                else if (this.FuncName == ",VCC6V-9V,")
                {
                    b = rHighLightPortBrush;
                    b3 = Brushes.Firebrick;
                }
                else if (this.FuncName == ",GND,")
                {
                    b = bHighLightPortBrush;
                    b3 = BlackBrush;
                }
                else if (this.ClientType == "CLIENT")
                {
                    b = cHighLightPortBrush;
                }
                else
                {
                    b = mHighLightPortBrush;
                }
                g.FillEllipse(b, StartX + MidX + this.X - PortR, StartY + MidY + this.Y - PortR, Port2R, Port2R);

                // For example, port "P1" with FuncName ",D2," as a MASTER linked to port "A" of
                // module "M" gives "P1(,D2,)M", a newline, then "M:A".
                string InfoText = this.Name + "(" + this.FuncName + ")";
                if (this.ClientType == "MASTER")
                {
                    InfoText += "M";
                }
                else
                {
                    InfoText += "C";
                }
                if (this.TargetPort != null)
                {
                    InfoText += "\n" + this.TargetPort.Owner.Name + ":" + this.TargetPort.Name;
                }
                int px = (int)(MidX + this.X);
                int py = (int)(MidY + this.Y);
                SizeF NameSize = g.MeasureString(InfoText, f);
                int l = 0;
                int sy = 0;
                Point[] NameArea = null;
                // For RIGHT and LEFT, the callout is a five-point shape. Its tip is 5 pixels from
                // the pin, and its text box starts 20 pixels away and is centred vertically on the
                // pin. l and sy are the text's top-left corner.
                if (this.DirType == E_DirType.RIGHT)
                {
                    NameArea = new Point[5];
                    NameArea[0] = new Point(StartX + px + 5, StartY + py);
                    NameArea[1] = new Point(StartX + px + 20, StartY + py - (int)NameSize.Height / 2);
                    NameArea[2] = new Point(StartX + px + 20 + (int)NameSize.Width, StartY + py - (int)NameSize.Height / 2);
                    NameArea[3] = new Point(StartX + px + 20 + (int)NameSize.Width, StartY + py + (int)NameSize.Height / 2);
                    NameArea[4] = new Point(StartX + px + 20, StartY + py + (int)NameSize.Height / 2);
                    l = StartX + px + 20;
                    sy = StartY + py - (int)NameSize.Height / 2 + 1;
                }
                else if (this.DirType == E_DirType.LEFT)
                {
                    NameArea = new Point[5];
                    NameArea[0] = new Point(StartX + px - 5, StartY + py);
                    NameArea[1] = new Point(StartX + px - 20, StartY + py - (int)NameSize.Height / 2);
                    NameArea[2] = new Point(StartX + px - 20 - (int)NameSize.Width, StartY + py - (int)NameSize.Height / 2);
                    NameArea[3] = new Point(StartX + px - 20 - (int)NameSize.Width, StartY + py + (int)NameSize.Height / 2);
                    NameArea[4] = new Point(StartX + px - 20, StartY + py + (int)NameSize.Height / 2);
                    l = StartX + px - (int)NameSize.Width - 20;
                    sy = StartY + py - (int)NameSize.Height / 2 + 1;
                }
                else if (this.DirType == E_DirType.UP)
                {
                    // For UP, and for DOWN in the branch below, the callout is a seven-point
                    // shape: a neck 22 pixels wide that joins a text box 20 pixels above or below
                    // the pin, centred horizontally. Any other DirType, NONE included, uses the
                    // DOWN layout.
                    NameArea = new Point[7];
                    NameArea[0] = new Point(StartX + px, StartY + py - 5);
                    NameArea[1] = new Point(StartX + px - 11, StartY + py - 20);
                    NameArea[2] = new Point(StartX + px - (int)NameSize.Width / 2, StartY + py - 20);
                    NameArea[3] = new Point(StartX + px - (int)NameSize.Width / 2, StartY + py - 20 - (int)NameSize.Height);
                    NameArea[4] = new Point(StartX + px + (int)NameSize.Width / 2, StartY + py - 20 - (int)NameSize.Height);
                    NameArea[5] = new Point(StartX + px + (int)NameSize.Width / 2, StartY + py - 20);
                    NameArea[6] = new Point(StartX + px + 11, StartY + py - 20);
                    l = StartX + px - (int)NameSize.Width / 2;
                    sy = StartY + py - 20 - (int)NameSize.Height;
                }
                else
                {
                    NameArea = new Point[7];
                    NameArea[0] = new Point(StartX + px, StartY + py + 5);
                    NameArea[1] = new Point(StartX + px - 11, StartY + py + 20);
                    NameArea[2] = new Point(StartX + px - (int)NameSize.Width / 2, StartY + py + 20);
                    NameArea[3] = new Point(StartX + px - (int)NameSize.Width / 2, StartY + py + 20 + (int)NameSize.Height);
                    NameArea[4] = new Point(StartX + px + (int)NameSize.Width / 2, StartY + py + 20 + (int)NameSize.Height);
                    NameArea[5] = new Point(StartX + px + (int)NameSize.Width / 2, StartY + py + 20);
                    NameArea[6] = new Point(StartX + px + 11, StartY + py + 20);
                    l = StartX + px - (int)NameSize.Width / 2;
                    sy = StartY + py + 20;
                }                
                // A curve tension of 0.1 keeps the closed curve close to straight edges, so the
                // shape looks like a rounded polygon.
                g.FillClosedCurve(b3, NameArea, System.Drawing.Drawing2D.FillMode.Winding, 0.1f);
                g.DrawClosedCurve(p, NameArea, 0.1f, System.Drawing.Drawing2D.FillMode.Winding);
                g.DrawString(InfoText, f, b2, l, sy);
            }
        }

        /// <summary>
        /// Draws the yellow selection ring with the same size and centre as a plain pin.
        /// </summary>
        public void DrawSelect(Graphics g, int StartX, int StartY)
        {
            g.DrawEllipse(HighLightPortPen, StartX + this.Owner.MidX + this.X - PortR, StartY + this.Owner.MidY + this.Y - PortR, Port2R, Port2R);
        }

        /// <summary>
        /// Expects mouse coordinates in panel space and converts them to an offset from the owner's
        /// centre. Plain pins test a square of side Port2R around X and Y. Bus pins test the
        /// GetArea rectangle. With DirType NONE that area is empty, so only a point exactly at X
        /// and Y counts as a hit.
        /// </summary>
        public bool isMouseInPort(int mX, int mY)
        {
            int dx = mX - this.Owner.MidX;
            int dy = mY - this.Owner.MidY;
            if (!this.isBus)
            {
                if ((dx >= this.X - PortR) && (dx <= this.X + PortR) &&
                    (dy >= Y - PortR) && (dy <= Y + PortR))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if ((dx >= this.X - this.GetArea().Width / 2)
                    && (dx <= this.X + this.GetArea().Width / 2)
                    &&
                    (dy >= this.Y - this.GetArea().Height / 2)
                    && (dy <= this.Y + this.GetArea().Height / 2))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Moves p by Power along dir, giving the Bezier control point that makes a wire leave or
        /// enter the port in the direction it faces. NONE returns p unchanged, so the curve has no
        /// handle at that end.
        /// </summary>
        public static PointF GetDirPoint(float Power, PointF p, E_DirType dir)
        {
            switch (dir)
            {
                case E_DirType.UP:
                    {
                        return new PointF(p.X, p.Y - Power);
                    }
                case E_DirType.DOWN:
                    {
                        return new PointF(p.X, p.Y + Power);
                    }
                case E_DirType.LEFT:
                    {
                        return new PointF(p.X - Power, p.Y);
                    }
                case E_DirType.RIGHT:
                    {
                        return new PointF(p.X + Power, p.Y);
                    }
                case E_DirType.NONE:
                    {
                        return new PointF(p.X, p.Y);
                    }
            }
            // An E_DirType value not listed above returns the origin, not p.
            return new PointF(0, 0);
        }

        /// <summary>
        /// Returns the bus pin footprint: a size chosen by FuncName (",SERVO," shares the motor
        /// size), or by Style for data ports, oriented by DirType and scaled by CScale. NONE gives
        /// Size.Empty before any scaling.
        /// </summary>
        private Size GetArea()
        {
            Size s = Size.Empty;
            if (this.FuncName == ",POWER,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(POWER_ZWireW, POWER_ZWireH);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(POWER_ZWireW, POWER_ZWireH);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(POWER_ZWireH, POWER_ZWireW);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(POWER_ZWireH, POWER_ZWireW);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else if (this.FuncName == ",MOTOR," || this.FuncName == ",SERVO,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(MOTOR_ZWireW, MOTOR_ZWireH);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(MOTOR_ZWireW, MOTOR_ZWireH);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(MOTOR_ZWireH, MOTOR_ZWireW);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(MOTOR_ZWireH, MOTOR_ZWireW);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else if (this.FuncName == ",IO3,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(IO3_ZWireW, IO3_ZWireH);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(IO3_ZWireW, IO3_ZWireH);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(IO3_ZWireH, IO3_ZWireW);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(IO3_ZWireH, IO3_ZWireW);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else
            {
                int w = DATA_ZWireW;
                int h = DATA_ZWireH;
                // Style "IO3" turns the 25 by 17 data size into 17 by 28 using integer arithmetic
                // (175/10 and 85/3). That gives a narrower, taller pin when it faces up or down.
                if (this.Style == "IO6")
                {
                    w = DATA_ZWireW;
                    h = DATA_ZWireH;
                }
                else if (this.Style == "IO3")
                {
                    w = (w * 7) / 10;
                    h = (h * 5) / 3;
                }
                else
                {
                    w = DATA_ZWireW;
                    h = DATA_ZWireH;
                }

                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(w, h);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(w, h);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(h, w);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(h, w);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            // Each side is scaled and then truncated. For example, a POWER port facing UP at
            // CScale 1.5 is 15 by 17, which becomes 22 by 25.
            return new Size((int)(s.Width * this.Owner.CScale), (int)(s.Height * this.Owner.CScale));
        }
        /// <summary>
        /// The inner rectangle that GetInnerArea gives is the GetArea size minus 4 on each axis, scaled
        /// the same way. DrawPin fills it after the full area, so it stays centred inside it.
        /// </summary>
        private Size GetInnerArea()
        {
            Size s = Size.Empty;
            if (this.FuncName == ",POWER,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(POWER_ZWireW - 4, POWER_ZWireH - 4);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(POWER_ZWireW - 4, POWER_ZWireH - 4);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(POWER_ZWireH - 4, POWER_ZWireW - 4);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(POWER_ZWireH - 4, POWER_ZWireW - 4);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else if (this.FuncName == ",MOTOR," || this.FuncName == ",SERVO,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(MOTOR_ZWireW - 4, MOTOR_ZWireH - 4);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(MOTOR_ZWireW - 4, MOTOR_ZWireH - 4);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(MOTOR_ZWireH - 4, MOTOR_ZWireW - 4);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(MOTOR_ZWireH - 4, MOTOR_ZWireW - 4);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else if (this.FuncName == ",IO3,")
            {
                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(IO3_ZWireW - 4, IO3_ZWireH - 4);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(IO3_ZWireW - 4, IO3_ZWireH - 4);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(IO3_ZWireH - 4, IO3_ZWireW - 4);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(IO3_ZWireH - 4, IO3_ZWireW - 4);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            else
            {
                int w = DATA_ZWireW;
                int h = DATA_ZWireH;
                if (this.Style == "IO6")
                {
                    w = DATA_ZWireW;
                    h = DATA_ZWireH;
                }
                else if (this.Style == "IO3")
                {
                    // For Style "IO3", the inner size before scaling is 13 by 24, four less than
                    // the 17 by 28 outer size on each axis.
                    w = (w * 7) / 10;
                    h = (h * 5) / 3;
                }
                else
                {
                    w = DATA_ZWireW;
                    h = DATA_ZWireH;
                }                

                switch (this.DirType)
                {
                    case E_DirType.UP:
                        {
                            s = new Size(w - 4, h - 4);
                            break;
                        }
                    case E_DirType.DOWN:
                        {
                            s = new Size(w - 4, h - 4);
                            break;
                        }
                    case E_DirType.LEFT:
                        {
                            s = new Size(h - 4, w - 4);
                            break;
                        }
                    case E_DirType.RIGHT:
                        {
                            s = new Size(h - 4, w - 4);
                            break;
                        }
                    default:
                        {
                            return Size.Empty;
                        }
                }
            }
            return new Size((int)(s.Width * this.Owner.CScale), (int)(s.Height * this.Owner.CScale));
        }
    }
}
