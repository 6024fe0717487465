/*
 * A movable module picture on a canvas, positioned by its center (X, Y) and sized from its
 * background image. SetBackImage must come before Draw, ChangeSize or GetCurrentImage, since all
 * of them read ModuleBackImage. A mouse press inside the box starts a drag, each move shifts the
 * center by the cursor delta, and mouse up ends the drag. ToText writes the descriptive fields and
 * flags as "//[key] value," lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace n_UserModule
{
    public class UserModule
    {
        public string Version;
         public string Name;
       
        public System.Drawing.Image ModuleBackImage;
        public string ImagePath;
        public string UserName;
        public string ImageList;
        public string DriverFilePath;
        public string Config;

        public int X;
        public int Y;

        public int Width;
        public int Height;

        public bool isControlModule;
        public bool isClientModule;
        public bool isClientControlPad;
        public bool isClientChannel;
        public bool isVHRemoModule;
        public bool isYuanJian;
        public bool CanSwap;
        
        bool isMousePress;
        int Last_mX, Last_mY;
        bool isMouseIn;
         

        public delegate int D_PortRead();
        public static D_PortRead delePortRead;

        public delegate string D_SetValue(string Mes);
        public static D_SetValue deleSetValue;

        public static byte[] BASE;

        private Pen 组件高亮边框_Pen1;
        private Pen 组件高亮边框_Pen2;
        private Font f;


        /// <summary>
        /// Takes only the name and the center; Width and Height stay 0 until an image is set. The
        /// border pens and the name font are created per instance.
        /// </summary>
        public UserModule(string vName, int vX, int vY)
        {

            Name = vName;
            
            X = vX;
          Y = vY;
          Version = null;
          isMousePress = false;
          isMouseIn = false;
          isControlModule = false;
          isClientModule = false;
          isClientControlPad = false;
          isClientChannel = false;
          UserName = null;
          ImageList = null;
          DriverFilePath = null;
                     
           
            组件高亮边框_Pen1 = new Pen(Color.Silver, 1);
            组件高亮边框_Pen2 = new Pen(Color.Blue, 3);
          
            f = new Font("宋体",14,FontStyle.Bold);
        }

        /// <summary>
        /// Resets the size to the image's own width and height; the literal 0 selects the int
        /// overload of ChangeSize.
        /// </summary>
        public void SetBackImage(Image BackImage)
        {
            ModuleBackImage = BackImage;
            ChangeSize(0);
        }

        /// <summary>
        /// Appending to the initial null works because string concatenation treats null as empty.
        /// Bools print as True or False, and the version entry is the fixed value 1. The three
        /// driver entries appear only when DriverFilePath is set, and the config entry only when
        /// Config is set.
        /// </summary>
        public string ToText()
        {
            string Mes = null;
            Mes+="//[Version] 1,\n";
            Mes+="//[基本名称] "+Name+",\n";
            Mes+="//[背景图片路径] "+ImagePath+",\n";
            Mes+="//[isControlModule] "+isControlModule+",\n";
            Mes+="//[isClientModule] "+isClientModule+",\n";
            Mes+="//[isClientControlPad] "+isClientControlPad+",\n";
            Mes+="//[isClientChannel] "+isClientChannel+",\n";
            Mes+="//[isVHRemoModule] "+isVHRemoModule+",\n";
            Mes+="//[isYuanJian] "+isYuanJian+",\n";
            Mes+="//[CanSwap] "+CanSwap+",\n";
            Mes+="//[Size] "+Width+" "+Height+",\n";

            if (DriverFilePath != null)
            {
                Mes += "//[DriverFilePath] " + DriverFilePath + ",\n";
                Mes += "//[UserName] " + UserName + ",\n";
                Mes += "//[ImageList] " + ImageList + ",\n";
            }
            if (Config != null)
            {
                Mes += "//[Config] " + Config + ",\n";
            }
            return Mes;
        }

        /// <summary>
        /// Returns a new Bitmap drawn from the background image, so the caller owns it and can
        /// dispose it independently.
        /// </summary>
        public Bitmap GetCurrentImage()
        {
            return new Bitmap(ModuleBackImage);
        }
        /// <summary>
        /// Draws the image in the box centered on (X, Y), a one-pixel silver border around the same
        /// box, and the name in white 28 pixels above its top edge.
        /// </summary>
        public void Draw(Graphics g)
        {
            int cx = X - Width / 2;
            int cy =  Y - Height/2 ;
            g.DrawImage(ModuleBackImage,cx, cy,Width,Height);
           
            g.DrawRectangle(组件高亮边框_Pen1, X - Width / 2, Y- Height / 2, Width, Height);




            g.DrawString(Name, f, Brushes.White, X - Width / 2, Y - Height / 2-28);
        }

        /// <summary>
        /// Bounds around the center are inclusive; for X 50 and Width 11, the accepted x range is
        /// 45 through 55.
        /// </summary>
        public bool isMouseInModule(int mX, int mY)
        {

            if (mX >= X -Width / 2 && mX <= X+ Width / 2 && mY >= Y- Height/2 && mY <= Y + Height/2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only a left press inside the box starts a drag. It stores the press point as the
        /// reference for the next move and returns true, so the caller knows the module took the
        /// press.
        /// </summary>
        public bool UserMouseDown(MouseEventArgs e, int mX, int mY)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (isMouseInModule(mX, mY))
                {
                    isMousePress = true;
                    Last_mX = mX;
                    Last_mY = mY;
                    return true;
                }
            }
            if (e.Button == MouseButtons.Right)
            {
            }
            return false;
        }

        public void UserMouseUp(MouseEventArgs e, int mX, int mY)
        {
            if (isMousePress == true)
                isMousePress = false;

        }

        /// <summary>
        /// Hover state is updated on every move. During a drag, the center shifts by the delta from
        /// the last point, which then becomes the new reference. For example, a press at (100,100)
        /// followed by a move to (110,95) moves the module 10 right and 5 up.
        /// </summary>
        public void UserMouseMove(MouseEventArgs e, int mX, int mY)
        {
            isMouseIn = isMouseInModule(mX, mY);
            if (isMousePress == true)
            {
                X += mX - Last_mX;
                Y += mY - Last_mY;
                Last_mX = mX;
                Last_mY = mY;
            }
        }


        /// <summary>
        /// Adds wioff to the image width and keeps the aspect ratio: a 200x100 image with wioff -50
        /// becomes 150x75.
        /// </summary>
        public void ChangeSize(int wioff)
        {
            Width = ModuleBackImage.Width + wioff;
            Height = (int)((double)ModuleBackImage.Height * (double)Width / ModuleBackImage.Width);
        }

        /// <summary>
        /// Scales the image width and keeps the aspect ratio: a 200x100 image at 1.5 becomes
        /// 300x150. Both casts truncate toward zero.
        /// </summary>
        public void ChangeSize(float scale)//这是按比例加减。
        {
            Width = (int)(ModuleBackImage.Width * scale);
            Height = (int)((double)ModuleBackImage.Height * (double)Width / ModuleBackImage.Width);
        }

    }
}
