/*
 * Draws and handles the marker at the bottom of a block, which works either as a linkable joint or
 * as a plain "end" bar, depending on CanLinked. When linkable and its start block is an if-else
 * without an else branch, hovering shows an "add else" label (加否则), and clicking creates the else
 * through EnableElse. When not linkable it draws "end" (结束). It uses event colours if the block it
 * closes is an EventIns, and user colours otherwise.
 */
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
using n_EventIns;
using n_MyIns;


namespace n_CondiEndIns {
    public class CondiEndIns : MyIns {
        const int W = 49;
        /// <summary>
        /// When true, MyIns lets blocks be attached after this marker through the add button or as
        /// a drop target. When false, the marker is skipped for linking and drawn as a closing bar.
        /// </summary>
        public bool CanLinked;

        public CondiEndIns() {
            Width = W;
            Height = 20;
            CanLinked = true;
        }

        public void SetUserValue(string vName, int vX, int vY, int vAngle) {

            this.Name = vName;

            this.SX = vX;
            this.SY = vY;
            // Height is reset from the expression font here, replacing the fixed 20 set in the
            // constructor.
            Height = GUIset.ExpFont.Height + 4;

        }

        /// <summary>
        /// The block this marker closes; both the click and the hover label check whether it is an
        /// IfElseIns.
        /// </summary>
        public MyIns InsStart;
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            if (InsStart is IfElseIns) {
                IfElseIns temp = (IfElseIns)InsStart;
                // EnableElse runs only while no else exists, so repeated clicks never add a second
                // one.
                if (temp.ElseIns == null)
                    temp.EnableElse();
            }
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            // A nonzero isNewTick means the block is still in its creation ticks, so nothing is
            // drawn yet.
            if (isNewTick != 0) { return; }
            Rectangle r2 = new Rectangle(StartX + SX, StartY + SY, W, Height);
            GraphicsPath myPath2 = Shape.CreateRoundedRectanglePath(r2);
            if (CanLinked) {
                g.FillPath(FlowBackColor, myPath2);

                // The hover label uses the same condition as the click, so it only appears when a
                // click would add an else.
                if (isMouseOn) {
                    if (InsStart is IfElseIns) {
                        IfElseIns temp = (IfElseIns)InsStart;
                        if (temp.ElseIns == null)
                            g.DrawString("加否则",
                              GUIset.ExpFont, FlowForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
                    }
                }

            } else {
                // A non-linkable end takes its colour from its start block.
                if (InsStart is EventIns) {
                    g.FillPath(EventBackColor, myPath2);
                } else {
                    g.FillPath(UserBackColor, myPath2);
                }
                g.DrawString("结束",
                    GUIset.ExpFont, EventForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
            }
        }

    }
}
