/*
 * Represents the "else" divider inside an if-else block. It is linked back to its IfElseIns
 * through InsStart and forward to the closing marker through InsEnd. Clicking it removes the else
 * branch by asking the owning if-else to DisableElse. It draws as a rounded rectangle labelled
 * "else" (否则), which changes to "delete else" (删否则) while the mouse is over it.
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


namespace n_ElseIns {
    public class ElseIns : MyIns{
        const int W = 49;

        public ElseIns() {
            Width = W;
            // Height follows the expression font plus 4 px, the same rule the other markers use,
            // so FormatLocation stacks them evenly.
            Height = GUIset.ExpFont.Height + 4;
        }

        public void SetUserValue(string vName, int vX, int vY, int vAngle) {

            this.Name = vName;

            this.SX = vX;
            this.SY = vY;
        }
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return; 
            // InsStart must be set before a click arrives; removing the branch is delegated
            // entirely to the if-else block.
            InsStart.DisableElse();
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
        }

        public n_IfElseIns.IfElseIns InsStart;
        public n_CondiEndIns.CondiEndIns InsEnd;
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return; 

            if (isNewTick != 0) { return; }

            Rectangle r2 = new Rectangle(StartX + SX, StartY + SY, W, Height);
            GraphicsPath myPath2 = Shape.CreateRoundedRectanglePath(r2);
            g.FillPath(FlowBackColor, myPath2);
            myPath2.Dispose();
            // isMouseOn is refreshed by MyIns.MouseMove1 on every mouse move, so the label
            // switches as the pointer enters or leaves.
            if(isMouseOn) {
                  
                g.DrawString("删否则",
                      GUIset.ExpFont, FlowForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);

            } else {


                g.DrawString("否则",
                    GUIset.ExpFont, FlowForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
            }
        }
    }
}
