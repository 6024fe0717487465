/*
 * Draws a clickable on-screen button onto a caller's Graphics and tracks its hover and press state
 * from mouse coordinates that a host forwards. The host calls MouseMove to refresh isMouseOn
 * through a hit test, then MouseDown and MouseUp, which invoke the assigned delegates only while
 * the pointer is over the button. Draw then picks fills, images and a tooltip bubble from
 * ButtonType and those two flags. Position comes from SetLocation or the public X and Y fields.
 * The button never repaints itself, so the host must call Draw again after each state change for
 * it to show.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace n_Head_MtButton
{
    public class C_MyButton
    {
        public delegate void D_MouseDownEvent();
        /// <summary>
        /// Invoked from MouseDown only while the pointer is over the button; if it is left null,
        /// isPress also never becomes true, so pressed looks never appear.
        /// </summary>
        public D_MouseDownEvent MouseDownEvent;
        public delegate void D_MouseUpEvent();
        /// <summary>
        /// Invoked from MouseUp only when the pointer is still over the button at release.
        /// </summary>
        public D_MouseUpEvent MouseUpEvent;

        public bool isMouseOn;

        /// <summary>
        /// Fills both the tooltip bubble and its pointer triangle; it must be set whenever Text is
        /// set on a ScaleImage or SwitchImage button, because those branches use it without a null
        /// check.
        /// </summary>
        public Brush TipBrush;
        /// <summary>
        /// While tempValue is non-null, SwitchImage drawing uses tempBackImage0 for the idle and
        /// pressed looks and tempBackImage for hover, in place of BackImage, BackImage1 and
        /// BackImage2, and the tooltip shows tempValue instead of Text.
        /// </summary>
        public Image tempBackImage0;
        public Image tempBackImage;
        public string tempValue;

        public Image BackImage;
        /// <summary>
        /// BackImage1 is the SwitchImage hover image and BackImage2 the pressed image; only the
        /// three-path constructor loads them.
        /// </summary>
        Image BackImage1;
        Image BackImage2;

        /// <summary>
        /// For BackColor buttons BackBrush0 is the idle fill and BackBrush the hover fill; either
        /// may be null to skip that fill.
        /// </summary>
        public Brush BackBrush0;
        public Brush BackBrush;

        public string Text;

        /// <summary>
        /// Optional picture shown inside the SwitchImage tooltip below the text, scaled to the
        /// bubble width.
        /// </summary>
        public Image D2Image;

        /// <summary>
        /// Set in MouseDown after a handled press and cleared in MouseUp; SwitchImage and UText
        /// drawing give it priority over hover.
        /// </summary>
        bool isPress;

        public enum E_ButtonType
        {
            BackColor,
            ScaleImage,
            SwitchImage,
            Text,

            UText,
        }

        public bool Visible;
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public E_ButtonType ButtonType;
        public C_MyButton(E_ButtonType bt, string path,
                        int width, int height,
                        Brush backBrush)
        {
            this.ButtonType = bt;
            this.Width = width;
            this.Height = height;
            this.BackBrush = backBrush;
            if (path != null) {
                this.BackImage = new Bitmap(path);
            }
            isPress = false;
            isMouseOn = false;
            Visible = true;
            Text = null;
            // A width and height of both zero mean the size is taken from the loaded image, so in
            // that case path must not be null.
            if (Width == 0 && Height == 0)
            {
                Width = BackImage.Width;
                Height = BackImage.Height;
            }
        }
        /// <summary>
        /// Loads the idle, hover and pressed images used by SwitchImage; any of the three paths may
        /// be null to skip that image.
        /// </summary>
        public C_MyButton(E_ButtonType bt, string path,
                        string path1, string path2,
                        int width, int height,
                        Brush backBrush)
        {
            this.ButtonType = bt;
            this.Width = width;
            this.Height = height;
            this.BackBrush = backBrush;
            if (path != null) {
                this.BackImage = new Bitmap(path);
            }
            if (path1 != null) {
                this.BackImage1 = new Bitmap(path1);
            }
            if (path2 != null) {
                this.BackImage2 = new Bitmap(path2);
            }
            isMouseOn = false;
            Visible = true;
            Text = null;
            if (Width == 0 && Height == 0)
            {
                Width = BackImage.Width;
                Height = BackImage.Height;
            }
        }
        /// <summary>
        /// Image-free button for the Text, UText or BackColor styles; it has no zero-size fallback,
        /// so the given size is used as is.
        /// </summary>
        public C_MyButton(E_ButtonType bt,
                        int width, int height,
                        Brush backBrush)
        {
            this.ButtonType = bt;
            this.Width = width;
            this.Height = height;
            this.BackBrush = backBrush;
            Visible = true;
            isMouseOn = false;
            Text = null;
        }
        /// <summary>
        /// Always sized from the image at path, so path is required here.
        /// </summary>
        public C_MyButton(E_ButtonType bt, string path,
                        Brush backBrush)
        {
            this.ButtonType = bt;
            this.BackBrush = backBrush;
            this.BackImage = new Bitmap(path);
            this.Width = BackImage.Width;
            this.Height = BackImage.Height;
            isMouseOn = false;
            Visible = true;
            Text = null;
            if (Width == 0 && Height == 0)
            {
                Width = BackImage.Width;
                Height = BackImage.Height;
            }
        }
        public void SetLocation(Point p)
        {
            X = p.X;
            Y = p.Y;
        }

        public void Draw(Graphics g)
        {
            if (Visible == false) return;
            if (ButtonType == E_ButtonType.BackColor)
            {
                // The brush fill is one pixel smaller than the button, and BackImage is then
                // stretched over the full Width by Height on top of it.
                if (isMouseOn)
                {
                    if (BackBrush != null) g.FillRectangle(BackBrush, X, Y, Width - 1, Height - 1);
                }
                else
                {
                    if (BackBrush0 != null) g.FillRectangle(BackBrush0, X, Y, Width - 1, Height - 1);
                }
                if (BackImage != null) g.DrawImage(BackImage, X, Y, Width, Height);
            }
            else if (ButtonType == E_ButtonType.ScaleImage)
            {
                // Hover grows the image by one pixel on every side and idle shrinks it by one, so
                // a 40-wide button draws 42 pixels from X-1 when hovered and 38 pixels from X+1
                // otherwise.
                if (isMouseOn)
                {
                    g.DrawImage(BackImage, X - 1, Y - 1, Width + 2, Height + 2);
                }
                else
                {
                    g.DrawImage(BackImage, X + 1, Y + 1, Width - 2, Height - 2);
                }
                // The bubble's left edge sits at the button's horizontal center, 20 pixels below
                // its bottom, sized to the measured text plus 10 pixels each way; the triangle
                // spanning 10 to 25 pixels below the bottom joins button and bubble.
                if (Text != null && isMouseOn)
                {
                    int aw = (int)n_GUIset.GUIset.mg.MeasureString(Text, n_GUIset.GUIset.ExpFont).Width + 10;
                    int ah = (int)n_GUIset.GUIset.mg.MeasureString(Text, n_GUIset.GUIset.ExpFont).Height + 10;
                    Rectangle r = new Rectangle(X + Width / 2, Y + Height + 20, aw, ah);
                    GraphicsPath p1 = n_Shape.Shape.CreateRoundedRectanglePath(r);
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    Point p0 = new Point(X + Width / 2, Y + Height + 10);
                    Point p2 = new Point(X + Width / 2, Y + Height + 25);
                    Point p3 = new Point(X + Width / 2 + 15, Y + Height + 25);
                    Point[] ps = new Point[] { p0, p2, p3 };
                    g.FillPolygon(TipBrush, ps);
                    g.FillPath(TipBrush, p1);
                    g.DrawString(Text, n_GUIset.GUIset.ExpFont, Brushes.WhiteSmoke, r, sf);
                    p1.Dispose();
                    sf.Dispose();
                }
            }
            else if (ButtonType == E_ButtonType.SwitchImage)
            {
                // In both image sets a press outranks hover.
                if (tempValue != null)
                {
                    if (isPress)
                    {
                        g.DrawImage(tempBackImage0, X, Y, Width, Height);
                    }
                    else if (isMouseOn)
                    {
                        g.DrawImage(tempBackImage, X, Y, Width, Height);
                    }
                    else
                    {
                        g.DrawImage(tempBackImage0, X, Y, Width, Height);
                    }
                }
                else
                {
                    if (isPress)
                    {
                        g.DrawImage(BackImage2, X, Y, Width, Height);
                    }
                    else if (isMouseOn)
                    {
                        g.DrawImage(BackImage1, X, Y, Width, Height);
                    }
                    else
                    {
                        g.DrawImage(BackImage, X, Y, Width, Height);
                    }
                }

                if (Text != null && isMouseOn)
                {
                    // A set tempValue replaces Text in the bubble, but Text must still be non-null
                    // for the bubble to appear at all.
                    string ss = Text;
                    if (tempValue != null)
                    {
                        ss = tempValue;
                    }
                    int aw = (int)n_GUIset.GUIset.mg.MeasureString(ss, n_GUIset.GUIset.ExpFont).Width + 10;
                    int ah = (int)n_GUIset.GUIset.mg.MeasureString(ss, n_GUIset.GUIset.ExpFont).Height + 10;
                    Rectangle r = new Rectangle(X + Width / 2, Y + Height + 20, aw, ah);
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    Point p0 = new Point(X + Width / 2, Y + Height + 10);
                    Point p2 = new Point(X + Width / 2, Y + Height + 25);
                    Point p3 = new Point(X + Width / 2 + 15, Y + Height + 25);
                    Point[] ps = new Point[] { p0, p2, p3 };
                    g.FillPolygon(TipBrush, ps);
                    if (D2Image != null)
                    {
                        // The bubble grows by the image height scaled to the bubble width, plus
                        // 20: with aw 100 and a 200 by 100 image, 100 * 100 / 200 = 50, so ah
                        // grows by 70. The multiply runs before the integer divide.
                        ah += D2Image.Height * aw / D2Image.Width + 20;
                        Rectangle r2 = new Rectangle(X + Width / 2, Y + Height + 20, aw, ah);
                        GraphicsPath p1 = n_Shape.Shape.CreateRoundedRectanglePath(r2);
                        g.FillPath(TipBrush, p1);
                        p1.Dispose();

                        // The image is drawn 50 pixels below the bubble top.
                        g.DrawString(ss, n_GUIset.GUIset.ExpFont, Brushes.WhiteSmoke, r, sf);
                        g.DrawImage(D2Image, X + Width / 2 + 1, Y + Height + 20 + 50, aw - 1, D2Image.Height * aw / D2Image.Width);
                    }
                    else
                    {
                        GraphicsPath p1 = n_Shape.Shape.CreateRoundedRectanglePath(r);
                        g.FillPath(TipBrush, p1);
                        g.DrawString(ss, n_GUIset.GUIset.ExpFont, Brushes.WhiteSmoke, r, sf);
                        p1.Dispose();

                    }
                    sf.Dispose();
                }

            }
            else if (ButtonType == E_ButtonType.Text)
            {
                // Plain fill with black text inset 20 by 5 pixels; hover and press do not change
                // the look.
                g.FillRectangle(BackBrush, X, Y, Width, Height);
                g.DrawString(Text, n_GUIset.GUIset.ExpFont, Brushes.Black, X + 20, Y + 5);
            }
            else if (ButtonType == E_ButtonType.UText)
            {
                // Pressed draws blue, hovered slate blue, otherwise BackBrush, with light text
                // inset 5 by 5.
                if (isPress)
                {
                    g.FillRectangle(Brushes.Blue, X, Y, Width, Height);
                }
                else if (isMouseOn)
                {
                    g.FillRectangle(Brushes.SlateBlue, X, Y, Width, Height);
                }
                else
                {
                    g.FillRectangle(BackBrush, X, Y, Width, Height);
                }
                g.DrawString(Text, n_GUIset.GUIset.ExpFont, Brushes.WhiteSmoke, X + 5, Y + 5);
            }
        }

        /// <summary>
        /// Returns true only when a hovered press reached a handler, so the host can tell the click
        /// was consumed; hover must already be current from MouseMove, since mX and mY are not
        /// tested here.
        /// </summary>
        public bool MouseDown(int mX, int mY)
        {
            if (Visible == false) return false;
            if (isMouseOn && MouseDownEvent != null)
            {
                MouseDownEvent();
                isPress = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// isPress is cleared even when the release lands off the button, in which case
        /// MouseUpEvent is skipped.
        /// </summary>
        public void MouseUp(int mX, int mY)
        {
            if (Visible == false) return;
            if (isMouseOn && MouseUpEvent != null)
            {
                MouseUpEvent();
            }
            isPress = false;
        }
        /// <summary>
        /// Must run before MouseDown and MouseUp, which read only the isMouseOn set here.
        /// </summary>
        public void MouseMove(int mX, int mY)
        {
            if (Visible == false) return;
            isMouseOn = MouseIsInside(mX, mY);
        }
        bool MouseIsInside(int mX, int mY)
        {
            // Both edges are inclusive, so a button at X 10 with Width 50 accepts mX from 10
            // through 60.
            if (mX >= X && mX <= X + Width && mY >= Y && mY <= Y + Height)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


    }
}
