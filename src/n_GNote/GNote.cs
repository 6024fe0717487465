/*
 * Draws a rounded note box holding wrapped text, in dark or light theme colours, that the user can
 * drag or resize sideways with a left and a right handle. MouseDown1 records the pointer and the
 * grabbed handle, and MouseMove1 then either shifts the box or changes its width. Each width
 * change calls RefreshHeight, so the height always follows the wrapped text. A freshly created
 * note (isNewTick equal to MaxNewTick) jumps centred under the cursor on its first move, and
 * drawing stays suppressed until isNewTick reaches zero. SetUserValue creates the NotePanel that
 * DrawHighLight draws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using n_GUIset;
using n_MyObject;

using n_NotePanel;

using n_Shape;



namespace n_GNote
{
    public class GNote : MyObject
    {
        /// <summary>
        /// Side length of each handle square, and the margin by which the hit area reaches past the
        /// body.
        /// </summary>
        const int SizePadding = 9;
        /// <summary>
        /// Inset of the text from the left and top edges; the "- 20" widths elsewhere take this
        /// inset off both sides.
        /// </summary>
        const int NotePadding = 10;

        public string Value;

        Font f;

        /// <summary>
        /// Index of the handle under the pointer, or -1 for none.
        /// </summary>
        int MouseOnSizePort;
        /// <summary>
        /// Handle grabbed at the last press; -1 means the press drags the whole note.
        /// </summary>
        int MouseSelectSizePort;

        int BSX;
        int BSY;
        /// <summary>
        /// Running width during a resize, updated only when a step passes the minimum-width check.
        /// </summary>
        int BaseWidth;
        int BaseHeight;
        int BaseX;
        int BaseY;

        public GNote()
        {
            CanFloat = true;

            f = new System.Drawing.Font("宋体", 12.0f);

            MouseOnSizePort = -1;
            MouseSelectSizePort = -1;

            BSX = 0;
            BSY = 0;
            BaseWidth = 0;
            BaseHeight = 0;
            BaseX = 0;
            BaseY = 0;


            // Default size; RefreshHeight later replaces Height with the measured text height.
            Width = 120;
            Height = 30;

            Value = "";

            ExXPadding = NotePadding;

        }
        /// <summary>
        /// Clears only the first slot that holds this object, leaving a null hole in the list;
        /// empty slots are skipped.
        /// </summary>
        public override void Remove()
        {
            for (int i = 0; i < myObjectList.ModuleList.Length; i++)
            {
                if (myObjectList.ModuleList[i] == null)
                {
                }
                else
                {
                    if (myObjectList.ModuleList[i] == this)
                    {
                        myObjectList.ModuleList[i] = null;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Widened by SizePadding on every side so the handles, which sit outside the body, still
        /// count as hits. With SX = 100 and Width = 120, mX must lie strictly between 91 and 229.
        /// </summary>
        public override bool MouseIsInEX(int mX, int mY)
        {
            if ((mX < (SX + Width + SizePadding) && mX > (SX - SizePadding) && mY < (SY + Height + SizePadding) && mY > (SY - SizePadding)))
            {// bool 矩形类算法1
                return true;
            }
            return false;
        }

        public override void Draw1(Graphics g, int StartX, int StartY)
        {
            if (isNewTick != 0) //非正式样品
            {
                return;
            }

            //-----------计算--------
            Rectangle Rect1 = new Rectangle((StartX + SX), (StartY + SY), (Width - 1), (Height - 1));
            // One pixel narrower and shorter than the note so the outline stays inside its area.
            System.Drawing.Drawing2D.GraphicsPath Path1 = Shape.CreateRoundedRectanglePath(Rect1);
            Rectangle Rect2;

            if (n_MainSystemData.SystemData.isBlack)
            {//深色主题
                g.FillPath(Brushes.SlateGray, Path1);
                g.DrawPath(Pens.DarkSlateGray, Path1);

                // Same width as the wrap width in RefreshHeight, so the drawn text fits the height
                // computed there.
                Rect2 = new Rectangle((StartX + SX + NotePadding), (StartY + SY + NotePadding), (Width - 20), (Height - 20));
                g.DrawString(Value, f, Brushes.LightGray, Rect2);
            }
            else
            {//浅色主题
                g.FillPath(Brushes.LightBlue, Path1);
                g.DrawPath(Pens.CadetBlue, Path1);

                Rect2 = new Rectangle((StartX + SX + NotePadding), (StartY + SY + NotePadding), (Width - 20), (Height - 20));
                g.DrawString(Value, f, Brushes.DarkSlateGray, Rect2);
            }


        }
        public override void Draw2(Graphics g, int StartX, int StartY)
        {
            if (isNewTick != 0) //非正式样品
            {
                return;
            }

        }
        public override void Draw3(Graphics g, int StartX, int StartY)
        {
            if (isNewTick != 0) //非正式样品
            {
                return;
            }


        }
        public override void DrawHighLight(Graphics g, int StartX, int StartY)
        {
            if (isNewTick != 0) //非正式样品
            {
                return;
            }

            // Handles show while the note is idle or being resized, and hide during a plain drag.
            if (!isMousePress || (isMousePress && MouseSelectSizePort != -1))
            {
                // Only positions 3 (right middle) and 7 (left middle) of the eight are used.
                for (int i = 0; i < 8; i++)
                {
                    if (i == 3 || i == 7)
                    { //四边测试
                        Rectangle Rect1 = GetRectangleOfSizePort(i);

                        if (MouseOnSizePort == i)
                        {//高亮
                            g.FillRectangle(Brushes.Orange, (StartX + Rect1.X), (StartY + Rect1.Y), (Rect1.Width - 1), (Rect1.Height - 1));
                            g.DrawRectangle(Pens.OrangeRed, (StartX + Rect1.X), (StartY + Rect1.Y), (Rect1.Width - 1), (Rect1.Height - 1));
                        }
                        else
                        { //非高亮
                            g.FillRectangle(Brushes.LightGreen, (StartX + Rect1.X), (StartY + Rect1.Y), (Rect1.Width - 1), (Rect1.Height - 1));
                            g.DrawRectangle(Pens.Green, (StartX + Rect1.X), (StartY + Rect1.Y), (Rect1.Width - 1), (Rect1.Height - 1));
                        }
                    }
                }
            }
            // The attached panel is drawn only when no button is held.
            if (isMousePress)
            {
                return;
            }

            VPanel.Draw(g, StartX, StartY);
        }

        public override bool MouseDown1(int mX, int mY)
        {
            if (!MouseIsInside(mX, mY))
            {
                return false;
            }

            isMousePress = true;

            // The start state is captured only when the list reports this note under the pointer.
            if (myObjectList.MouseOnObject == this)
            {
                MouseSelectSizePort = MouseOnSizePort;

                Last_mX = mX;
                Last_mY = mY;

                BaseX = SX;
                BaseY = SY;

                BSX = SX;
                BSY = SY;
                BaseWidth = Width;
                BaseHeight = Height;
            }

            return true;
        }
        public override void MouseUp1(int mX, int mY)
        {
            // Ignored during the new-placement countdown, so the pressed state set in MouseMove1
            // survives the release.
            if (isNewTick == 0)
            {

                isMousePress = false;

                ignoreHit = false;
            }
        }

        /// <summary>
        /// Returns 0 when the pointer is outside and nothing is held, 1 when merely hovering, and 2
        /// when placing, dragging or resizing.
        /// </summary>
        public override int MouseMove1(int mX, int mY)
        {
            // First move after creation: centre the note on the cursor and act as if already
            // pressed.
            if (isNewTick == MaxNewTick)
            {
                isNewTick -= 1;

                isMousePress = true;

                // With Width 120, Height 30 and the cursor at (500, 300), SX becomes 440 and SY
                // 285.
                this.SX = (mX - Width / 2);  //                                  方法解析 使撞击点 到 撞击定位点的距离为0
                this.SY = (mY - Height / 2);

                RefreshPanelLocation();

                this.Last_mX = mX;
                this.Last_mY = mY;
                return 2;
            }
            else
            {
                if (isNewTick > 0)
                {
                    isNewTick -= 1;
                }
                if (!MouseIsInside(mX, mY) && !isMousePress)
                {
                    return 0;
                }

                // Updated on every move, even while pressed.
                MouseOnSizePort = GetNumberOfSizePort(mX, mY);

                if (!isMousePress)
                {
                    return 1;
                }
                //正在被移动--------
                if (MouseSelectSizePort == -1)
                {
                    // Moves by the delta since the previous event, then advances the reference
                    // point.
                    this.SX += (mX - Last_mX);
                    this.SY += (mY - Last_mY);

                    this.Last_mX = mX;
                    this.Last_mY = mY;
                    RefreshPanelLocation();
                }
                else
                {
                    // Starts from BaseWidth, not Width, so a rejected step leaves the stored width
                    // unchanged.
                    int B_Width = BaseWidth;

                    switch (MouseSelectSizePort)
                    {
                        case 3:
                            B_Width += (mX - Last_mX);

                            break;
                        case 7:
                            // The left handle shrinks the width and, once the width check below
                            // accepts the step, moves SX by the same delta, so the right edge
                            // stays fixed.
                            B_Width -= (mX - Last_mX);
                            break;

                    }

                    // Minimum width is 11. A rejected step does not advance Last_mX, so later
                    // deltas are measured from the last accepted point. With BaseWidth 15,
                    // dragging the right handle 6 px left gives 9 and is refused; moving 2 px back
                    // gives a delta of -4, so 11 is accepted.
                    if (B_Width >= 11)
                    {
                        if (MouseSelectSizePort == 7) this.SX += (mX - Last_mX);
                        BaseWidth = B_Width;
                        Last_mX = mX;
                    }


                    // A new width rewraps the text, so the height must be measured again.
                    Width = BaseWidth;
                    RefreshHeight();
                }


                return 2;
            }
        }

        /// <summary>
        /// Sets content, position and width, then creates the panel before the height is computed.
        /// </summary>
        public void SetUserValue(string vName, string vValue, int vX, int vY, int vWidth)
        {
            Name = vName;
            Value = vValue;

            this.SX = vX;
            this.SY = vY;
            Width = vWidth;


            VPanel = new NotePanel(this);

            RefreshHeight();

        }
        public void RefreshHeight()
        {
            // Measures the text wrapped to Width - 20 and adds 20 for the top and bottom inset. A
            // measured 36.8 becomes 36 + 20 = 56.
            Height = (int)GUIset.mg.MeasureString(Value, f, Width - 20).Height + 20;

            RefreshPanelLocation();
        }

        /// <summary>
        /// Checks the right handle before the left; returns -1 when the point is in neither.
        /// </summary>
        int GetNumberOfSizePort(int mX, int mY)
        {
            Rectangle Rect1;

            for (int i = 0; i < 8; i++)
            {
                if (i == 3 || i == 7)
                {

                    Rect1 = GetRectangleOfSizePort(i);

                    if (Rect1.Contains(mX, mY))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Indices run clockwise from the top-left corner (0) to the left middle (7), and every
        /// square lies just outside the body. SizePadding / 2 is 4 in integer division, so the side
        /// handles start 4 px above MidY.
        /// </summary>
        Rectangle GetRectangleOfSizePort(int Index)
        {
            switch (Index)
            {
                case 0:
                    return (new System.Drawing.Rectangle((SX - SizePadding), (SY - SizePadding), SizePadding, SizePadding));
                case 1:
                    return (new System.Drawing.Rectangle((MidX - (SizePadding / 2)), (SY - SizePadding), SizePadding, SizePadding));
                case 2:
                    return (new System.Drawing.Rectangle((SX + Width), (SY - SizePadding), SizePadding, SizePadding));
                case 3:
                    return (new System.Drawing.Rectangle((SX + Width), (MidY - (SizePadding / 2)), SizePadding, SizePadding));
                case 4:
                    return (new System.Drawing.Rectangle((SX + Width), (SY + Height), SizePadding, SizePadding));
                case 5:
                    return (new System.Drawing.Rectangle((MidX - (SizePadding / 2)), (SY + Height), SizePadding, SizePadding));
                case 6:
                    return (new System.Drawing.Rectangle((SX - SizePadding), (SY + Height), SizePadding, SizePadding));
                case 7:
                    return (new System.Drawing.Rectangle((SX - SizePadding), (MidY - (SizePadding / 2)), SizePadding, SizePadding));
                default:
                    return (new System.Drawing.Rectangle());
            }

        }

    }
}
