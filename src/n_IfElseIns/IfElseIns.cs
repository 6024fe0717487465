using System.Drawing;
using System.Drawing.Drawing2D;

using n_EXP;
using n_Shape;
using n_GUIset;
using n_MyIns;
using n_CondiEndIns;
using n_GUICommon;

namespace n_IfElseIns {
    /// <summary>
    /// If header: "如果 &lt;exp&gt;". The body ends at InsEnd, or at ElseIns when an else part is added.
    /// </summary>
    public class IfElseIns : MyIns {

        public EXP MyEXP;
        public CondiEndIns InsEnd;
        public n_ElseIns.ElseIns ElseIns;

        public IfElseIns() {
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
            Width = EXPStartX + MyEXP.Width + 4;
            Height = MyEXP.Height;
            FormatLocation(PreIns ?? this);
        }
        /// <summary>
        /// Adds an else part just before InsEnd, so the if body stays as it is and the else body
        /// starts empty.
        /// </summary>
        public void EnableElse() {
            n_ElseIns.ElseIns e = new n_ElseIns.ElseIns();
            e.SetUserValue(GUICommon.SearchName(G.CGPanel), SX, InsEnd.SY, 0);
            G.CGPanel.myModuleList.Add(e);
            e.PreIns = InsEnd.PreIns;
            e.PreIns.NextIns = e;
            e.NextIns = InsEnd;
            InsEnd.PreIns = e;
            e.InsStart = this;
            e.InsEnd = InsEnd;
            ElseIns = e;
            FormatLocation(this);
        }
        /// <summary>
        /// Removes the else block; the blocks of the else body join the if body.
        /// </summary>
        public void DisableElse() {
            ElseIns.PreIns.NextIns = ElseIns.NextIns;
            ElseIns.NextIns.PreIns = ElseIns.PreIns;
            ElseIns.Remove();
            ElseIns = null;
            FormatLocation(this);
        }
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            MyEXP.MouseClick(mX - SX, mY - SY);
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
            MyEXP.MouseMove(isMouseOn, mX - SX, mY - SY);
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            if (isNewTick != 0) { return; }

            g.FillRectangle(FlowBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset, InsEnd.SY - SY);

            GraphicsPath myPath = Shape.CreateRoundedRectanglePath(new Rectangle(StartX + SX, StartY + SY, Width, Height));
            g.FillPath(FlowBackColor, myPath);

            int y = StartY + SY + (Height - GUIset.ExpFont.Height) / 2;
            g.DrawString("如果", GUIset.ExpFont, FlowForeColor, StartX + SX + 3, y);

            MyEXP.Draw(g, StartX - Width / 2, StartY - Height / 2);
        }
    }
}
