/*
 * Represents the head of an endless loop block, with a fixed 80 px width. It draws a vertical
 * stripe down to its closing InsEnd and a rounded header labelled "repeat forever" (反复执行). Clicks
 * and hovers do nothing beyond the visibility check. Indenting, dragging and linking of its body
 * are handled by MyIns.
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



namespace n_ForeverIns
{
    public class ForeverIns : MyIns {
        const int W = 80;

        public ForeverIns() {
            Width = W;
            Height = GUIset.ExpFont.Height + 4;
        }

        public void SetUserValue(string vName, int vX, int vY, int vAngle) {

            this.Name = vName;
 
            this.SX = vX;
            this.SY = vY;
        }

        /// <summary>
        /// The closing marker of this loop; Draw1 reads its SY, so it must be set before the first
        /// draw.
        /// </summary>
        public n_CondiEndIns.CondiEndIns InsEnd;
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            if (isNewTick != 0) { return; }

            // The stripe length is InsEnd.SY - SY. For example, with the header at 100 and the end
            // at 160, the stripe is 60 px.
            g.FillRectangle(FlowBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset, 
                InsEnd.SY - SY );

            // The header height is computed from the font again here rather than taken from
            // Height, but the constructor sets the same value.
            Rectangle r2 = new Rectangle(StartX + SX, StartY + SY, W, GUIset.ExpFont.Height + 4);
            GraphicsPath myPath2 = Shape.CreateRoundedRectanglePath(r2);
            g.FillPath(FlowBackColor, myPath2);

            g.DrawString("反复执行",
                GUIset.ExpFont, FlowForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
        }

    }
}
