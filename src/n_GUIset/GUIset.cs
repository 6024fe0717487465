/*
 * Builds the shared brushes, pens, fonts and text formats that drawing code reads from static
 * fields. Init derives them from GUIbackColor and SystemData, choosing dark or light variants by
 * SystemData.isBlack. GUIbackColor and SystemData must therefore hold their values before Init
 * runs. The GetBlueColor and GetRedColor helpers scale a single intensity into an RGB color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using n_MainSystemData;

namespace n_GUIset
{
    public static class GUIset
    {
        //图形部分
        public static string SoftLabel;
        public static Color myBackColor;
        public static Brush BackBrush;
        public static Pen BackPen;
        public static Brush BackBrushSim;
        public static Color myFreeAreaColor;
        public static Brush FreeAreaBrush;
        public static Color FormColor;
        public static Brush FormBrush;
        public static Color HeadMessageBackColor;
        public static Brush HideBackBrush;
        public static StringFormat MidFormat;
        public static StringFormat LeftFormat;
        public static StringFormat RightFormat;

        public static Color GUIbackColor;

        public static Pen RF_Pen;
        public static Pen IR_Pen;
        public static Pen NOR_Pen;

        public static Font ExpFont;
        public static Font SimFont;
        public static Font ModuleNameFont;
        public static Font ModuleSimNameFont;
        public static Font DebugFont;
        public static Font FormTextFont;
        public static Font FileDirFont;


        public static Pen WordPen;
        public static Brush WordBrush;

        public static Graphics mg;


        public static Pen 组件高亮边框_Pen1;
        public static Pen 组件高亮边框_Pen2;

        /// <summary>
        /// Nothing here is disposed or rebuilt; calling Init again allocates a new set of objects
        /// and overwrites the fields.
        /// </summary>
        public static void Init()
        {

            // Color is a value type, so this is a copy. Changing GUIbackColor after Init does not
            // update BackBrush or HideBackBrush.
            myBackColor = GUIbackColor;
            BackBrush = new SolidBrush(myBackColor);
            BackBrushSim = new SolidBrush(Color.FromArgb(95, 90, 85));

            HeadMessageBackColor = SystemData.HeadMessageBackColor;

            myFreeAreaColor = Color.FromArgb(240, 240, 240);
            FreeAreaBrush= new SolidBrush(myFreeAreaColor);

            if (SystemData.isBlack == true)
            {
                // In the dark theme the form color is GetBlueColor(80), which is (48, 50, 52)
                // after integer truncation.
                FormColor = GetBlueColor(80);
            }
            else
            {
                FormColor = SystemData.FormColor;
            }
            FormBrush = new SolidBrush(FormColor);

            BackPen = new Pen(FormColor);

            ModuleNameFont = new Font("微软雅黑", 10, FontStyle.Regular);
            ModuleSimNameFont = new Font("微软雅黑", 9, FontStyle.Regular);
            DebugFont = new Font("微软雅黑", 40, FontStyle.Bold);
            SimFont = new Font("微软雅黑", 15, FontStyle.Regular);
            ExpFont = new Font("微软雅黑", 10, FontStyle.Regular);
            FormTextFont = new Font("微软雅黑", 12, FontStyle.Regular);
            FileDirFont = new Font("微软雅黑", 12, FontStyle.Regular);
            WordPen = new Pen(Color.Blue, 1);
            WordBrush = new SolidBrush(Color.FromArgb(210, 210, 240));
            // A Graphics object for the desktop window handle, not tied to any control.
            mg = Graphics.FromHwnd(IntPtr.Zero);

            MidFormat = new StringFormat();
            MidFormat.Alignment = StringAlignment.Center;
            MidFormat.LineAlignment = StringAlignment.Center;

            LeftFormat = new StringFormat();
            LeftFormat.Alignment = StringAlignment.Near;
            LeftFormat.LineAlignment = StringAlignment.Center;

            RightFormat = new StringFormat();
            RightFormat.Alignment = StringAlignment.Far;
            RightFormat.LineAlignment = StringAlignment.Center;

            // Pen1 contrasts with the theme background; Pen2 is the same thick orange-red in both
            // themes.
            if (SystemData.isBlack == true)
            {
                组件高亮边框_Pen1 = new Pen(Color.White, 1);
            }
            else
            {
                组件高亮边框_Pen1 = new Pen(Color.Black, 1);
            }
            组件高亮边框_Pen2 = new Pen(Color.OrangeRed, 3);

            // Same RGB as the back color with alpha 210 of 255, so content behind it stays faintly
            // visible.
            HideBackBrush = new SolidBrush(Color.FromArgb(210, myBackColor.R, myBackColor.G, myBackColor.B));

            // A filled arrowhead shared by all three connection pens, so changing it affects each
            // of them.
            AdjustableArrowCap LineCap = new AdjustableArrowCap(3, 2, true);
            if (SystemData.isBlack == true)
            {
                RF_Pen = new Pen(Color.FromArgb(200, 0, 100, 255), 10);
                RF_Pen.CustomEndCap = LineCap;
                IR_Pen = new Pen(Color.FromArgb(200, 255, 100, 0), 10);
                IR_Pen.CustomEndCap = LineCap;
                NOR_Pen = new Pen(Color.FromArgb(150, 200, 200, 200), 7);
            }
            else
            {
                RF_Pen = new Pen(Color.FromArgb(200, 0, 100, 200), 10);
                RF_Pen.CustomEndCap = LineCap;
                IR_Pen = new Pen(Color.FromArgb(200, 200, 100, 0), 10);
                IR_Pen.CustomEndCap = LineCap;
                NOR_Pen = new Pen(Color.FromArgb(200, 100, 80, 150), 10);
            }
            // Set after the theme branch, so both NOR_Pen variants are dotted and end in the
            // arrow.
            NOR_Pen.DashStyle = DashStyle.Dot;
            NOR_Pen.CustomEndCap = LineCap;


        }
  
        /// <summary>
        /// Scales a into RGB by 60, 63 and 66 percent, with integer truncation. Color.FromArgb
        /// throws for a negative component or one above 255, so a must be 0 through 387.
        /// </summary>
        public static Color GetBlueColor(int a)
        {
            return Color.FromArgb(a * 60 / 100, a * 63 / 100, a * 66 / 100);
        }
        /// <summary>
        /// Percentages 60, 70 and 80; the blue component limits a to 0 through 319.
        /// </summary>
        public static Color GetBlueColor1(int a)
        {
            return Color.FromArgb(a * 60 / 100, a * 70 / 100, a * 80 / 100);
        }

        /// <summary>
        /// Factors out of 255. An a up to 326 keeps blue at most 255; e.g. a = 255 gives (170, 185,
        /// 200).
        /// </summary>
        public static Color GetBlueColor2(int a)
        {
            return Color.FromArgb(a * 170 / 255, a * 185 / 255, a * 200 / 255);
        }

        /// <summary>
        /// Red keeps a, green is two thirds and blue four ninths; e.g. 180 gives (180, 120, 80). a
        /// must be 0 to 255.
        /// </summary>
        public static Color GetRedColor(int a)
        {
            return Color.FromArgb(a, a * 2 / 3, a * 4 / 9);
        }

        public static bool UseOS = true;

        public static bool UserUI = false;
    }
}
