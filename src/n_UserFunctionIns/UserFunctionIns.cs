using System.Drawing;
using System.Drawing.Drawing2D;

using n_Shape;
using n_GUIset;
using n_MyIns;
using n_CondiEndIns;

namespace n_UserFunctionIns {
    /// <summary>
    /// Top-level user function header. UserName is the signature, e.g. "?void 闪烁 ?int32 A 次":
    /// the return type, then name words where "?type name" pairs are parameters. A call to it is
    /// the expression "?void @USER 闪烁 ( ?int32 ) 次", compiled as 闪烁_次((x)).
    /// </summary>
    public class UserFunctionIns : MyIns {

        public CondiEndIns InsEnd;
        public string RType;

        // Return type box at the left (a click there folds the body) and the shown signature.
        int TypeWidth;
        string ShowText;

        string vUserName;
        public string UserName {
            get { return vUserName; }
            set {
                vUserName = value;
                string[] w = value.Split(' ');
                RType = w[0];
                ShowText = "";
                for (int i = 1; i < w.Length; i++) {
                    if (w[i].StartsWith("?")) {
                        i++;
                        ShowText += "(" + w[i] + ") ";
                    } else {
                        ShowText += w[i] + " ";
                    }
                }
                ShowText = ShowText.TrimEnd(' ');
                TypeWidth = (int)GUIset.mg.MeasureString(RType.TrimStart('?'), GUIset.ExpFont).Width + 6;
                Width = TypeWidth + (int)GUIset.mg.MeasureString(ShowText, GUIset.ExpFont).Width + 10;
            }
        }

        public UserFunctionIns() {
            Height = GUIset.ExpFont.Height + 4;
        }

        public void SetUserValue(string vName, string vUserName, int vX, int vY, int vAngle, bool sf) {
            this.Name = vName;
            this.UserName = vUserName;
            this.SX = vX;
            this.SY = vY;
            this.ShowFollow = sf;
        }

        /// <summary>
        /// Splits the signature into the C-like function name (one "_" per parameter) and the
        /// parameter list "type name, ...".
        /// </summary>
        void Split(out string name, out string param, bool withType) {
            string[] w = UserName.Split(' ');
            name = "";
            param = "";
            for (int i = 1; i < w.Length; i++) {
                if (w[i].StartsWith("?")) {
                    name += "_";
                    param += (param == "" ? "" : ", ") + (withType ? w[i].Remove(0, 1) + " " : "") + w[i + 1];
                    i++;
                } else {
                    name += w[i];
                }
            }
        }
        public string GetFuncDefine() {
            string name, param;
            Split(out name, out param, true);
            return RType.Remove(0, 1) + " " + name + "(" + (param == "" ? "" : " " + param + " ") + ")";
        }
        public string GetFuncDefinePython() {
            string name, param;
            Split(out name, out param, false);
            return "def " + name + "(" + param + "):";
        }

        /// <summary>
        /// A click on the type box folds or unfolds the body; a click on the signature edits it.
        /// </summary>
        public override void UserMouseClick(int mX, int mY) {
            if (!Visible) return;
            if (mX - SX < TypeWidth) {
                ShowFollow = !ShowFollow; SetFollowVisible(ShowFollow);
                return;
            }
            string s = G.UserFuncEXPBox.Run(UserName);
            if (s != null) UserName = s;
        }
        public override void UserMouseMove(bool isMouseOn, int mX, int mY) {
            if (!Visible) return;
        }
        public override void Draw1(Graphics g, int StartX, int StartY) {
            if (!Visible) return;

            if (isNewTick != 0) { return; }

            if (ShowFollow) {
                g.FillRectangle(UserBackColor, StartX + SX, StartY + SY + LineOffset, LineOffset, InsEnd.SY - SY);
            }
            GraphicsPath myPath = Shape.CreateRoundedRectanglePath(new Rectangle(StartX + SX, StartY + SY, Width, Height));
            g.FillPath(UserBackColor, myPath);
            GraphicsPath myPath1 = Shape.CreateRoundedRectanglePath(new Rectangle(StartX + SX + 1, StartY + SY + 1, TypeWidth, Height - 2));
            g.FillPath(EventNameBackColor, myPath1);

            g.DrawString(RType.TrimStart('?'), GUIset.ExpFont, EventForeColor, StartX + SX + 3, StartY + SY + HeadStringYOffset);
            g.DrawString(ShowText, GUIset.ExpFont, EventForeColor, StartX + SX + TypeWidth + 5, StartY + SY + HeadStringYOffset);
        }
    }
}
