/*
 * Draws and handles the head block of an event handler. Its entry string has the form
 * "source_type": the setter splits it into the two labels and measures them to size the block.
 * When expanded it draws a vertical stripe down to its closing InsEnd; when collapsed it draws a
 * hint to click and expand. Clicking toggles ShowFollow and shows or hides every following block
 * through SetFollowVisible. isDeleted is set by MyIns when the head is dropped into the recycler.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using n_GUIcoder;


using n_MyObject;
using n_MyObjectList;
using n_MainSystemData;
using n_OS;
using n_ImagePanel;
using n_GUIcoder;
using n_EXP;
using n_IfElseIns;
using n_ForeverIns;
using n_CondiEndIns;
using n_WhileIns;
using n_FuncIns;
using n_ElseIns;
using n_Shape;
using n_UserFunctionIns;
using n_GUIset;
using n_LoopIns;
using n_MyIns;
using n_MyFileObject;

namespace n_EventIns {
    public class EventIns : MyIns {
        /// <summary>
        /// Extra horizontal padding left of the source label; it is added both to the total width
        /// and to the text offsets.
        /// </summary>
        const int OffetWidth = 5;

        private string vvEventEntry;
        public string EventEntry {
            get { return vvEventEntry; }
            // The value must contain at least one underscore, or reading sps[1] throws. For
            // "Key_Down_Up", the source is "Key" and the type is "Down", but the width is still
            // measured from the whole string.
            set {
                vvEventEntry = value;

                string[] sps = vvEventEntry.Split('_');
                EventSource = sps[0];
                EventType = sps[1];

                // HeadWidth is the pixel width of the source text. It sizes the raised head tab
                // and places the type text right after the source.
                HeadWidth = (int)GUIset.mg.MeasureString(EventSource, GUIset.ExpFont).Width;
                // For example, if the full entry measures 100 px, Width becomes 100 + 4 + 4 + 5 =
                // 113.
                Width = (int)GUIset.mg.MeasureString(vvEventEntry, GUIset.ExpFont).Width + 4 + 4 + OffetWidth;
            }
        }

        public string EventSource;
        public string EventType;

        public MyFileObject owner;

        int HeadWidth;

        /// <summary>
        /// Set to true by MyIns.MouseUp1 when this head and its chain are dropped into the
        /// recycler.
        /// </summary>
        public bool isDeleted;

        public EventIns() {
            Width = 200;
            Height = 35;
            isDeleted = false;
        }

        public void SetUserValue(string vName, string vMes, int vX, int vY, int vAngle, bool sf) {

            this.Name = vName;

            this.EventEntry = vMes;

            this.SX = vX;
            this.SY = vY;
            Height = GUIset.ExpFont.Height + 4;
            // ExYHPadding is derived from the height just computed, so it has to follow the Height
            // assignment.
            ExYHPadding = Height / 2;
            this.ShowFollow = sf;
        }

        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            // SetFollowVisible changes every block after this one up to the end of the chain, so
            // collapsing hides the whole handler body.
            ShowFollow = !ShowFollow; SetFollowVisible(ShowFollow);
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
        }



        public CondiEndIns InsEnd;
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            if (isNewTick != 0) { return; }

            // The stripe is LineOffset wide and spans from this block's SY to InsEnd.SY. InsEnd
            // must be set before drawing.
            if (ShowFollow) {
                g.FillRectangle(EventBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset,
                    InsEnd.SY - SY);
            } else {
                g.DrawString("点击上方事件框可展开",
                GUIset.ExpFont, Brushes.DarkSlateGray, StartX + SX, StartY + SY + 6 + Height);
            }

            Rectangle r0 = new Rectangle(StartX + SX, StartY + SY, Width, Height);
            GraphicsPath myPath = Shape.CreateRoundedRectanglePath(r0);
            g.FillPath(EventBackColor, myPath);
            myPath.Dispose();

            // The head tab rises half the block height above the body.
            int HeadHeight = Height / 2;

            // The tab is HeadWidth + 14 wide, enough to cover the source label and its inset.
            Rectangle r1 = new Rectangle(StartX + SX, StartY + SY - HeadHeight, HeadWidth
                + 4 + 10, Height + HeadHeight);
            GraphicsPath myPath1 = Shape.CreateRoundedRectanglePath(r1);
            g.FillPath(EventBackColor, myPath1);
            myPath1.Dispose();



            //头三角形
            GraphicsPath gp = new GraphicsPath();
            gp.Reset();

            // The triangle runs from the tab's right edge at its top down to the body's top-right
            // corner, giving a sloped join between tab and body.
            int X = StartX + SX + HeadWidth + 10 + 1;
            Point p1 = new Point(X, StartY + SY - HeadHeight);
            Point p2 = new Point(X, StartY + SY+ 1);
            Point p3 = new Point(StartX + SX + Width + 1, StartY + SY+1);

            Point[] points = { p1, p2, p3 };
            gp.AddPolygon(points);

            g.FillPath(EventBackColor, gp);
            gp.Dispose();




            // The source label background is inset 1 px from the body; its colour depends on the
            // dark theme flag.
            Rectangle r2 = new Rectangle(StartX + SX + 1 + OffetWidth, StartY + SY + 1, HeadWidth + 2, Height - 2);
            GraphicsPath myPath2 = Shape.CreateRoundedRectanglePath(r2);
            if (SystemData.isBlack) {
                g.FillPath(Brushes.ForestGreen, myPath2);
            } else {
                g.FillPath(Brushes.BurlyWood, myPath2);
            }
            myPath2.Dispose();
            g.DrawString(EventSource,
                GUIset.ExpFont, EventForeColor, StartX + SX + 4 + OffetWidth, StartY + SY + HeadStringYOffset);




            // The type text starts at HeadWidth past the source text offset, so the two labels sit
            // side by side.
            g.DrawString(EventType,
                GUIset.ExpFont, EventForeColor, StartX + SX + HeadWidth + 4 + OffetWidth, StartY + SY + HeadStringYOffset);

        }

    }
}
