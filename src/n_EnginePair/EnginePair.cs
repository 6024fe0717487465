/*
 * Holds a static, hover-driven overlay that lays out a library of engine modules in columns and
 * shows a description popup for the hovered one. Init resets the state and subscribes AddNode to
 * the library decoder, so the "引擎类" entry's path list is turned into myModuleList by
 * LoadItemModule. UserMouseMove recomputes the padded bounding box (MinX..MaxY) and forwards hits
 * in list-local coordinates. Draw reuses that box, so it shows the last area measured by a mouse
 * move. UserMouseUp reports the hovered module through myModuleSelect and hides the overlay by
 * clearing ShowDetail.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_GUIcoder;
using n_GUIset;
using n_GVar;
using n_HardModule;
using n_MainSystemData;
using n_MyObject;
using n_OS;
using n_Shape;
using n_UIModule;
using n_UserModule;
using n_DescriptionForm;
using n_MesPanel;
using n_ModuleLibDecoder;
using n_MyObjectList;

namespace n_EnginePair
{
	/// <summary>
	/// Description of EnginePair.
	/// </summary>
	public static class EnginePair
	{
		public delegate void myModuleSelectEventHandler(MyObject m, int x, int y);
		public const int Padding = 70;
		
		private static bool isTest;
		public static bool ShowDetail;
		
		public static int SX;
		public static int SY;
		
		private static int MinX = 0;
		private static int MaxX = 0;
		private static int MinY = 0;
		private static int MaxY = 0;
		
		public static bool isMouseOn;
		
		public static MyObjectList myModuleList;

		private static Brush ModuleMesBackBrush;
		
		public static myModuleSelectEventHandler myModuleSelect;

		public static void Init()
		{
			isTest = false;
			ShowDetail = true;
			
			SX = 20;
			SY = -600;
			
			MinX = 0;
			MaxX = 0;
			MinY = 0;
			MaxY = 0;
			
			isMouseOn = false;
			
			myModuleList = null;

			ModuleMesBackBrush = new SolidBrush(GUIset.GetBlueColor(110));
			
			ModuleLibDecoder.deleAddNode += AddNode;
		}
		
		private static void AddNode(string Name, string Path)
		{
			if (Name == "引擎类")
			{
				myModuleList = LoadItemModule(Path);
			}
		}

		public static bool UserMouseDown(int mX, int mY)
		{
			return false;
		}

		public static void UserMouseUp(int mX, int mY)
		{
			// Clicks are ignored unless isTest is set; Draw has the same gate.
			if (!isTest) return;
			
			if (ShowDetail && myModuleList.MouseOnObject != null)
			{
				// Passes the hovered module and its base coordinates to the subscriber. It then
				// clears ShowDetail and the hover, so the overlay stops drawing after one pick.
				myModuleSelect(myModuleList.MouseOnObject, 
				               myModuleList.MouseOnBaseX, myModuleList.MouseOnBaseY);
				
				ShowDetail = false;
				
				myModuleList.MouseOnObject = null;
			}
		}
		
		public static void UserMouseMove(int mX, int mY)
		{
			if (myModuleList == null) return;
			
			// The box is rebuilt on every move so that it follows the current module positions.
			// Padding widens it on every side, e.g. modules spanning X 70..190 give MinX 0 and
			// MaxX 260.
			Shape.GetArea(myModuleList, ref MinX, ref MinY, ref MaxX, ref MaxY);
			
			MinX -= Padding;
			MaxX += Padding;
			MinY -= Padding;
			MaxY += Padding;
			
			if (mX >= SX + MinX && mX <= SX + MaxX && mY >= SY + MinY && mY <= SY + MaxY)
			{
				// Coordinates are shifted by the overlay origin (SX, SY) so the list sees its own
				// local space.
				myModuleList.UserMouseMove(mX - SX, mY - SY);
			}
		}
		
		private static MyObjectList LoadItemModule(string Path)
		{
			if (Path == null) return null;
			
			MyObjectList mList = new MyObjectList(null);
			
			mList.isShowWarning = false;
            mList.isModuleLib = true;
			
			// Whatever its items, a "var," path yields no list at all.
			if (Path == "var,") return null;
			
			int XPad = EnginePair.Padding;

            // The path is a comma-separated list of module files, and a "<nextcolumn>" entry
            // starts a new column.
            string[] ss = Path.Trim(',').Split(',');

            HardModule[] newModuleList = new HardModule[ss.Length];

            for (int ColIndex = 0; ColIndex < ss.Length; ColIndex++)
            {
                int YPad = EnginePair.Padding;
                int LastMaxWidth = 0;

                int newModuleLen = 0;

                // Shares ColIndex with the outer loop. The break leaves it on the "<nextcolumn>"
                // marker, and the outer loop's increment then steps past that marker.
                for (; ColIndex < ss.Length; ColIndex++)
                {
                    if (ss[ColIndex] == "<nextcolumn>") break;

                    HardModule m = GUIcoder.GetModuleFromMacroFile(OS.ModuleLibPath + ss[ColIndex]);
                    newModuleList[newModuleLen++] = m;

                    if (LastMaxWidth < m.Width) LastMaxWidth = m.Width;

                    // 自动匹配第一个兼容语言
                    int LanguageIndex = 0;
                    // If no language matches SystemData.ModuleLanguage, LanguageIndex stays 0 and
                    // the first language is used.
                    for (int j = 0; j < m.LanguageList.Length; j++)
                    {
                        if (m.LanguageList[j] == SystemData.ModuleLanguage)
                        {
                            LanguageIndex = j;
                            break;
                        }
                    }

                    string sName = m.NameList[LanguageIndex + 2];

                    m.SetUserValue(sName, m.LanguageList[LanguageIndex], 0, YPad, 0, false);
                    mList.Add(m);

                    // Stacks the column vertically with a 50 px gap. For example, starting at 70,
                    // a module of height 40 moves the next one to 160.
                    YPad += m.Height + 50;
                }

                for (int j = 0; j < newModuleLen; j++)
                {
                    // Centres each module of the column in the column's widest width. With XPad 70
                    // and widths 100 and 60, SX becomes 70 and 90, and the next column starts at
                    // 190 (XPad + 100 + 20).
                    newModuleList[j].SX = XPad + LastMaxWidth / 2 - newModuleList[j].Width / 2;
                }

                XPad += LastMaxWidth + 20;
            }
			
			return mList;
		}
		
		public static void Draw(Graphics g, int StartX, int StartY)
		{
			if (!isTest) return;
			
			if (ShowDetail)
			{
				// Uses the padded box left by the last UserMouseMove as the background of the
				// overlay.
				Rectangle r = new Rectangle(StartX + SX + MinX, StartY + SY + MinY, MaxX - MinX, MaxY - MinY);
                GraphicsPath path = Shape.CreateRoundedRectanglePath(r);

                g.FillPath(GUIset.BackBrush, path);
                path.Dispose();

                myModuleList.DrawImage(g, StartX + SX, StartY + SY);

                if (myModuleList.MouseOnObject != null)
                {
                    DrawExtendMes(g, StartX + SX, StartY + SY);
                }
			}
		}

        public static void DrawExtendMes(Graphics g, int StartX, int StartY)
        {
            MyObject o = myModuleList.MouseOnObject;

            ModuleMessage m = null;

            int x0 = StartX + o.SX - 4;
            int y0 = StartY + o.SY - 4;
            int w = o.Width - 1 + 8;
            int h = o.Height - 1 + 8;

            // Draws the hover outline 4 px outside the module, first with the thick pen and then
            // with the thin pen on top.
            g.DrawRectangle(GUIset.组件高亮边框_Pen2, x0, y0, w, h);
            g.DrawRectangle(GUIset.组件高亮边框_Pen1, x0, y0, w, h);

            int id;

            if (o is HardModule)
            {
                HardModule hm = (HardModule)o;
                id = hm.GetLIndex();
                // The description shown is the one in mm at the module's current language index.
                // Objects that are neither HardModule nor UIModule leave m null, so only the
                // outline is drawn.
                m = hm.mm[id];
            }

            if (o is UIModule)
            {
                UIModule m1 = (UIModule)o;
                id = m1.GetLIndex();
                m = m1.mm[id];
            }

            if (m == null) return;

            // The popup sits 20 below the hovered module's bottom edge and is centred on MidX.
            int ModuleBottom = StartY + o.SY + o.Height;
            int Width = 700;

            int X1 = StartX + o.MidX - Width / 2;
            int Y1 = ModuleBottom + 20;

            const int Pading = 10;
            const int d1 = Pading + 10;
            const int d2 = Pading + 40;
            const int d3 = Pading + 10;
            const int d4 = Pading + 40;

            // A small triangle from 15 px above the popup down to 5 px inside it points up at the
            // hovered module.
            Point p1 = new Point(StartX + o.MidX, Y1 - 15);
            Point p2 = new Point(StartX + o.MidX - 10, Y1 + 5);
            Point p3 = new Point(StartX + o.MidX + 10, Y1 + 5);

            Point[] p =
            {
                p1, p2, p3
            };

            g.FillPolygon(ModuleMesBackBrush, p);

            // The popup height is measured in advance from the message at this 700 px width, so
            // the text drawn below should fit the filled box.
            int Height = DescriptionForm.SearchHeight(m, Width);

            Rectangle r = new Rectangle(X1, Y1, Width, Height);
            GraphicsPath path = Shape.CreateRoundedRectanglePath(r);

            g.FillPath(ModuleMesBackBrush, path);
            path.Dispose();

            Y1 += 5;

            g.DrawString(m.UserName + ":", MesPanel.extendHeadFont, Brushes.Orange, X1 + d1, Y1);
            Y1 += 20;

            // Wraps the body text to 650 px (Width − d2) and indents it 50 px, while the heading
            // sits at 20 px.
            SizeF size = GUIset.mg.MeasureString(m.ModuleMes, MesPanel.extendFont, Width - d2);

            RectangleF r2 = new RectangleF(X1 + d2, Y1, size.Width, size.Height);

            g.DrawString(m.ModuleMes, MesPanel.extendFont, Brushes.LightGray, r2);

            Y1 += (int)size.Height;

            for (int i = 0; i < m.MemberMesList.Length; i++)
            {
                // Members whose names start with "OS_" get no entry. Each other member adds 5 + 20
                // px plus its wrapped text height.
                if (m.MemberMesList[i].UserName.StartsWith("OS_")) continue;

                Y1 += 5;
                g.DrawString(m.MemberMesList[i].UserName + ":", MesPanel.extendHeadFont, Brushes.WhiteSmoke, X1 + d3, Y1);
                Y1 += 20;

                size = GUIset.mg.MeasureString(m.MemberMesList[i].Mes, MesPanel.extendFont, Width - d4);

                r2 = new RectangleF(X1 + d4, Y1, size.Width, size.Height);

                g.DrawString(m.MemberMesList[i].Mes, MesPanel.extendFont, Brushes.LightGray, r2);

                Y1 += (int)size.Height;
            }
        }
	}
}
