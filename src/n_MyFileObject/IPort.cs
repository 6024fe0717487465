/*
 * A connection point on a module. Each IPort keeps its offset from its owning MyFileObject's
 * centre, draws a small orange marker (yellow with a label when highlighted) and hit-tests the
 * mouse. A provided port reads a row of the owner's InterfaceList and a needed port a row of
 * LinkInterfaceList. Only needed ports ever hold a TargetIPort.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyFileObject;


namespace n_MyFileObject
{
    public class IPort
    {
        public MyFileObject Owner;

        /// <summary>
        /// True for a needed port (a LinkInterfaceList row, placed below the module), false for a
        /// provided one (an InterfaceList row, placed above).
        /// </summary>
        public bool isLink;

        /// <summary>
        /// Row within the table chosen by isLink, not the port's position in the owner's IPortList.
        /// </summary>
        public int Index;

        /// <summary>
        /// Unscaled offset from the owner's centre; MidX/MidY hold the offset that is actually
        /// drawn and hit-tested.
        /// </summary>
        public int SourceX;
        public int SourceY;

        public int MidX;
        public int MidY;

        public int Width;
        public int Height;

        //只有是连接端口时, 这个属性才有意义
        public IPort TargetIPort;

        Font f;

        public IPort(MyFileObject v_owner, bool v_isLink, int v_index, int x, int y)
        {
            Owner = v_owner;
            isLink = v_isLink;
            Index = v_index;

            TargetIPort = null;

            Width = 20;
            Height = 20;

            SourceX = x;
            SourceY = y;

            MidX = x;
            MidY = y;

            f = new Font("宋体", 12);
        }
        /// <summary>
        /// Scales the source offset by the owner's CScale and truncates: 15 × 0.9 = 13.5 becomes
        /// 13. The cast throws unless the owner is a HardModule.
        /// </summary>
        public void ResetLocation()
        {
            MidX = (int)(SourceX * ((n_HardModule.HardModule)Owner).CScale);
            MidY = (int)(SourceY * ((n_HardModule.HardModule)Owner).CScale);
        }
        public string[] GetMessage()
        {
            if (isLink)
            {
                return Owner.LinkInterfaceList[Index];
            }
            else
            {
                return Owner.InterfaceList[Index];
            }
        }
        /// <summary>
        /// Tension 0 gives straight edges: a flat top 7 px above the centre, sides down to the
        /// centre line, and a point 7 px below.
        /// </summary>
        public void Draw(Graphics g, int StartX, int StartY)
        {
            int TmpAdd = 7;
            Point[] pp = new Point[5];
            pp[0] = new Point(StartX + Owner.MidX + MidX - TmpAdd, StartY + Owner.MidY + MidY - TmpAdd);
            pp[1] = new Point(StartX + Owner.MidX + MidX + TmpAdd, StartY + Owner.MidY + MidY - TmpAdd);
            pp[2] = new Point(StartX + Owner.MidX + MidX + TmpAdd, StartY + Owner.MidY + MidY + TmpAdd - 7);
            pp[3] = new Point(StartX + Owner.MidX + MidX, StartY + Owner.MidY + MidY + TmpAdd);
            pp[4] = new Point(StartX + Owner.MidX + MidX - TmpAdd, StartY + Owner.MidY + MidY + TmpAdd - 7);
            g.FillClosedCurve(Brushes.Orange, pp, FillMode.Winding, 0);

            // The stored link text must equal the target owner's name, a dot and column 2 of the
            // target's interface row; on a mismatch it is appended to the debug message and
            // rewritten to match.
            if (TargetIPort != null)
            {
                string t1 = Owner.LinkInterfaceList[Index][0];
                string t2 = TargetIPort.Owner.Name + "." + TargetIPort.Owner.InterfaceList[TargetIPort.Index][2];
                if (t1 != t2)
                {
                    n_Debug.Debug.Message += "ERROR:"+t1+"-"+t2+" ";
                    Owner.LinkInterfaceList[Index][0] = t2;
                }
            }
        }
        public void DrawHighLight(Graphics g, int StartX, int StartY)
        {
            int TmpAdd = 7;
            Point[] pp = new Point[5];
            pp[0] = new Point(StartX + Owner.MidX + MidX - TmpAdd, StartY + Owner.MidY + MidY - TmpAdd);
            pp[1] = new Point(StartX + Owner.MidX + MidX + TmpAdd, StartY + Owner.MidY + MidY - TmpAdd);
            pp[2] = new Point(StartX + Owner.MidX + MidX + TmpAdd, StartY + Owner.MidY + MidY + TmpAdd - 7);
            pp[3] = new Point(StartX + Owner.MidX + MidX, StartY + Owner.MidY + MidY + TmpAdd);
            pp[4] = new Point(StartX + Owner.MidX + MidX - TmpAdd, StartY + Owner.MidY + MidY + TmpAdd - 7);
            g.FillClosedCurve(Brushes.Yellow, pp, FillMode.Winding, 0);

            string[] msg = GetMessage();
            // Label baseline ends up 30 px above the port for provided ports and 10 px below it
            // for needed ones.
            int tmpY = -20;
            if (isLink)
            {
                tmpY = 20;
            }
            if (n_MainSystemData.SystemData.isBlack)
            {
                g.DrawString(msg[2] + "(" + msg[1] + ")",
                    f,
                    Brushes.WhiteSmoke,
                    StartX + Owner.MidX + MidX,
                    StartY + Owner.MidY + MidY - 10 + tmpY);
            }
            else
            {
                g.DrawString(msg[2] + "(" + msg[1] + ")",
                f,
                Brushes.DarkSlateGray,
                StartX + Owner.MidX + MidX,
                StartY + Owner.MidY + MidY - 10 + tmpY);
            }
        }
        /// <summary>
        /// mX/mY are in the same space as the owner's MidX/MidY, without the StartX/StartY drawing
        /// offset; the hit area is an inclusive 21×21 square, so owner MidX 100 and port MidX -30
        /// accept mX from 60 to 80.
        /// </summary>
        public bool isMouseInPort(int mX, int mY)
        {
            int tmpX = mX - Owner.MidX;
            int tmpY = mY - Owner.MidY;
            int Offset = 10;
            if (tmpX >= MidX - Offset && tmpX <= MidX + Offset)
            {
                if ((tmpY >= MidY - Offset) && (tmpY <= MidY + Offset))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
