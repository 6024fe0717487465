/*
 * Lays out and draws a counted-loop block: 重复, an editable expression and 次 on a rounded header,
 * with a vertical bar down to the matching end block. A change to the expression resizes the
 * header and runs layout again. Clicks and moves are passed to the expression in coordinates
 * relative to the block.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using n_EXP;
using n_Shape;
using n_GUIset;
using n_MyIns;
using n_CondiEndIns;

namespace n_LoopIns {
    /// <summary>
    /// Counted loop header: "重复 &lt;exp&gt; 次". Its body runs from the next block down to InsEnd.
    /// </summary>
    public class LoopIns : MyIns {

        public EXP MyEXP;
        public CondiEndIns InsEnd;

        public LoopIns() {
            MyEXP = new EXP(this, EXPStartX, HeadRectYOffset);
            MyEXP.ExpChanged += new EXP.deleExpChanged(ExpChanged);
        }

        public void SetUserValue(string vName, string vMes, int vX, int vY, int vAngle) {
            this.Name = vName;
            this.MyEXP.Set(vMes);
            this.SX = vX;
            this.SY = vY;
        }

        // The header grows with its expression, and the blocks below are laid out again.
        public void ExpChanged() {
            // Width is the expression's start offset, plus the expression width, plus the width of
            // 次, plus a 4 px margin.
            Width = EXPStartX + MyEXP.Width + (int)GUIset.mg.MeasureString("次", GUIset.ExpFont).Width + 4;
            Height = MyEXP.Height;
            // Layout is run again from the previous block, or from this block when there is none.
            FormatLocation(PreIns ?? this);
        }
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            // Subtracting SX and SY gives the expression mouse coordinates relative to this block.
            MyEXP.MouseClick(mX - SX, mY - SY);
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
            MyEXP.MouseMove(isMouseOn, mX - SX, mY - SY);
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            if (isNewTick != 0) { return; }

            // The bar is LineOffset wide and starts LineOffset below the header top, reaching down
            // to the end block's SY, so InsEnd must be set before drawing.
            g.FillRectangle(FlowBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset, InsEnd.SY - SY);

            GraphicsPath myPath = Shape.CreateRoundedRectanglePath(new Rectangle(StartX + SX, StartY + SY, Width, Height));
            g.FillPath(FlowBackColor, myPath);

            int y = StartY + SY + (Height - GUIset.ExpFont.Height) / 2;
            g.DrawString("重复", GUIset.ExpFont, FlowForeColor, StartX + SX + 3, y);
            g.DrawString("次", GUIset.ExpFont, FlowForeColor, StartX + SX + EXPStartX + MyEXP.Width + 2, y);

            MyEXP.Draw(g, StartX - Width / 2, StartY - Height / 2);
        }
    }
}
