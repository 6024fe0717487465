/*
 * Represents a statement block whose content is an EXP expression object. The block's size follows
 * the expression through the ExpChanged event. Mouse clicks and moves are passed to the expression
 * in block-relative coordinates.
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



namespace n_FuncIns {
    public class FuncIns : MyIns {


        public EXP MyEXP;
        public FuncIns() {
           
          
            MyEXP = new EXP(this, 0, 0);
            // The handler is attached in the constructor, before SetUserValue, so any size change
            // reported by the expression resizes the block.
            MyEXP.ExpChanged += new EXP.deleExpChanged(ExpChanged);

        }

        public void SetUserValue(string vName, string vMes, int vX, int vY, int vAngle) {

            this.Name = vName;

            this.Mes = vMes;
            // Mes keeps the raw text, and the same string is handed to MyEXP.
            this.MyEXP.Set(vMes);


            this.SX = vX;
            this.SY = vY;
        }
      
        public string Mes;
         public void ExpChanged() {
            // The block copies the expression's size. When the block already follows another one,
            // the chain is re-laid out from that predecessor so later blocks shift to match the
            // new height.
            Width = MyEXP.Width;
            Height = MyEXP.Height;
            if (PreIns != null)
                FormatLocation(PreIns);
         }
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            // Subtracting SX and SY turns panel coordinates into coordinates relative to the
            // block, which is what the expression receives.
            MyEXP.MouseClick(mX - SX, mY - SY);
         }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
            MyEXP.MouseMove(isMouseOn, mX - SX, mY - SY);
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {

            if (!Visible) return;

            if (isNewTick != 0) { }

            MyEXP.Draw(g, StartX - Width / 2, StartY  - Height / 2);

        }

    }
}
