using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using n_GUIcoder;


using n_MyObject;
using n_MyObjectList;
using n_ImageSet;
using n_MainSystemData;
using n_OS;
using n_GuiShare;
using n_ImagePanel;
using n_Resource;
using n_Language;
using n_GUIcoder;
using n_StringList;
using n_OneString;
using n_SoundSub;
using n_IndexItem;
using n_EXP;
using n_f3BMPpanel;
using n_MathIns;
using n_IfElseIns;
using n_ForeverIns;
using n_CondiEndIns;
using n_WhileIns;
using n_ChangeValue;
using n_FlowIns;
using n_FuncIns;
using n_SetValueIns;
using n_MoveToIns;
using n_SensorIns;
using n_ElseIns;
using n_ButtonIns;
using n_TouchIns;
using n_SpecifyIns;
using n_ImageArea;
using n_CommandBlock;
using n_BasicObject;
using n_SpecifyMusicIns;
using n_ConfigFileList;
using n_AutoPaint;
using n_Shape;
using n_UserFunction;
using n_UserFunctionIns;
using n_MusicImageObject;
using n_GUIlib;
using n_MusicPlayer;
using n_MusicImageConnect;
using n_UserImageObject;
using n_ImageSelectObject;
using n_ImageSensorIns;
using n_ImageTouchIns;
using n_CameraSensorIns;
using n_FaceSensorIns;
using n_GUIFrame;
using n_GUIset;
using n_AllUserData;
using n_UserFunctionProject;
using n_UserFunctionMacroIns;
using n_ImageOrganIns;
using n_ImageSpectrumIns;
using n_LoopIns;
using n_MouseGestureIns;
using n_EventIns;
using n_EventBuildInMusicIns;
using n_ListEXP;
using n_UserFunctionObject;
using n_listEXPlib;
using n_EXPlib;
using n_MyIns;



namespace n_ForeverIns
{
    /// <summary>
    /// Endless loop header. Its body runs from the next block down to InsEnd.
    /// </summary>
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
        /// Must be set before drawing, because Draw1 reads InsEnd.SY to size the loop's side bar.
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

            // The bar height is the distance to the end block, so it follows the body as it grows
            // or shrinks.
            g.FillRectangle(FlowBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset, 
                InsEnd.SY - SY );

            Rectangle r2 = new Rectangle(StartX + SX, StartY + SY, W, GUIset.ExpFont.Height + 4);
            GraphicsPath myPath2 = Shape.CreateRoundedRectanglePath(r2);
            g.FillPath(FlowBackColor, myPath2);

            g.DrawString("反复执行",
                GUIset.ExpFont, FlowForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
        }

    }
}
