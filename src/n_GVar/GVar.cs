/*
 * Draws and drags a variable node on the editing canvas, together with its attached VPanel.
 * SetUserValue fills in the name, type, storage and value, picks the panel kind, and sizes bitmap
 * and font variables from myImage. Draw1 chooses a shape by VarType. In simulation it decodes the
 * variable's live value from UserModule.BASE at the address found by ResetSim. While isNewTick
 * counts down after creation, the draw methods and MouseUp1 do nothing, and MouseMove1 moves the
 * new node with the cursor.
 */
using System;
using System.Drawing;
using n_MyObject;
using n_GUIset;
using System.Drawing.Drawing2D;
using n_Shape;
using System.Windows.Forms;
using n_VarPanel;
using n_UserModule;
using n_MainSystemData;
using n_VarList;

namespace n_GVar
{
	/// <summary>
	/// Description of GVar.
	/// </summary>
	public class GVar : MyObject
	{
		public string VarType;
		public string StoreType;

		public string Value;
        public bool isConst;

        public Bitmap myImage;

        public int BitmapWidth;
        public int BitmapHeight;

		private Pen 组件高亮边框_Pen1;
		private Pen 组件高亮边框_Pen2;
		private Pen 组件选中边框_Pen1;
		private Pen 组件选中边框_Pen2;

		private Font f;

		private static SolidBrush SelectModulebackBrush;
		private static SolidBrush MouseOnModulebackBrush;
		
		public static void Init()
		{
            MouseOnModulebackBrush = new SolidBrush(Color.FromArgb(90, Color.White));
            SelectModulebackBrush = new SolidBrush(Color.FromArgb(80, Color.Red));
		}
		
		public GVar()
		{
            Value = "";

            VarType = "";
            StoreType = "";
            
            // Every node starts at 130×35 and cannot float. The pens set here are used only by
            // DrawHighLight.
            this.CanFloat = false;

			组件高亮边框_Pen1 = new Pen(Color.White, 1);
			组件高亮边框_Pen2 = new Pen(Color.Green, 3);
			
			组件选中边框_Pen1 = new Pen(Color.White, 2);
			组件选中边框_Pen2 = new Pen(Color.Red, 5);
			
            DebugBackBrush = new System.Drawing.SolidBrush(Color.FromArgb(80, 150, 100, 50));
            DebugTextBrush = new System.Drawing.SolidBrush(Color.FromArgb(150, 200, 150, 50));
			
			f = new Font("宋体", 11);

			Width = 130;
			Height = 35;
		}
		
		public override void Remove()
		{
			// Clears only the first slot that holds this object. If the object is not in
			// ModuleList, nothing changes.
			for (int i = 0; i < myObjectList.ModuleList.Length; i++)
			{
				if (myObjectList.ModuleList[i] == null) continue;
				
				if (myObjectList.ModuleList[i] == this)
				{
					myObjectList.ModuleList[i] = null;
					return;
				}
			}
		}

        private int Addr;

        public void ResetSim()
        {
            // Looks the variable up under the "#." prefix plus its name. The parsed address is
            // what Draw1 reads in simulation, so this must run before a simulated draw.
            int staticIndex = VarList.GetStaticIndex("#." + Name);
            Addr = int.Parse(VarList.GetAddr(staticIndex));
        }
		
		public override bool MouseIsInEX(int mX, int mY)
		{
			// A variable node never reports a hit on an extra region.
			return false;
		}

        public override void Draw1(Graphics g, int StartX, int StartY)
		{
            if (isNewTick != 0) return;

			string temp;

			if (myImage == null)
			{
                temp = null;

				if (VarType == "int32")
				{
					// The outer shape is 4 px larger on each side. The name is centred in a filled
					// strip that starts 52 px in, and the type label is drawn left-aligned across
					// the whole shape.
					Rectangle r0 = new Rectangle(StartX + SX - 4, StartY + SY - 4, Width + 8, Height + 8);
					Rectangle r2 = new Rectangle(StartX + SX + 52, StartY + SY, Width - 52, Height);
					
                    GraphicsPath backpath = Shape.CreateRoundedRectanglePath(r0);
                    GraphicsPath backpath2 = Shape.CreateRoundedRectanglePath(r2);
					
					g.FillPath(Brushes.LightSteelBlue, backpath);
					g.DrawPath(Pens.CornflowerBlue, backpath);
					
					g.FillPath(Brushes.CornflowerBlue, backpath2);
					backpath.Dispose();
					backpath2.Dispose();
					
                    temp = "数值类型";
                    g.DrawString(temp, GUIset.ExpFont, Brushes.Black, r0, GUIset.LeftFormat);
                    g.DrawString(Name, GUIset.ExpFont, Brushes.WhiteSmoke, r2, GUIset.MidFormat);
				}
				else if (VarType == "bool")
				{
					Rectangle r0 = new Rectangle(StartX + SX - 4, StartY + SY - 4, Width + 8, Height + 8);
					Rectangle r2 = new Rectangle(StartX + SX + 54, StartY + SY, Width - 54, Height);
					
                    GraphicsPath backpath = Shape.CreateRoundedRectanglePath1(r0);
                    GraphicsPath backpath2 = Shape.CreateRoundedRectanglePath1(r2);
					
					g.FillPath(Brushes.PaleGoldenrod, backpath);
					g.DrawPath(Pens.Goldenrod, backpath);
					
					g.FillPath(Brushes.Goldenrod, backpath2);
					backpath.Dispose();
					backpath2.Dispose();
					
                    temp = "条件类型";
                    g.DrawString(temp, GUIset.ExpFont, Brushes.Black, r0, GUIset.LeftFormat);
                    g.DrawString(Name, GUIset.ExpFont, Brushes.WhiteSmoke, r2, GUIset.MidFormat);
				}
                else if (VarType == "music")
                {
                    // A music variable is forced to a 100×100 square, so its ellipses are circles.
                    // The inner circle is offset 22 px right and 11 px down and is 78 px across.
                    if (Height != Width)
                    {
                        Width = 100;
                        Height = Width;
                    }

                    Rectangle r0 = new Rectangle(StartX + SX - 4, StartY + SY - 4, Width + 8, Height + 8);
                    Rectangle r2 = new Rectangle(StartX + SX + 22, StartY + SY + 11, Width - 22, Width - 22);

                    g.FillEllipse(Brushes.Plum, r0);
                    g.DrawEllipse(Pens.MediumOrchid, r0);

                    g.FillEllipse(Brushes.MediumOrchid, r2);

                    temp = "♬♩";
                    g.DrawString(temp, GUIset.ExpFont, Brushes.Black, r0, GUIset.LeftFormat);
                    g.DrawString(Name, GUIset.ExpFont, Brushes.WhiteSmoke, r2, GUIset.MidFormat);
                }
                else
                {
                }

                DrawDebug(g, StartX, StartY, SX, SY);

                if (G.SimulateMode)
                {
                    if (VarType == "int32" && Addr >= 0)
                    {
                        // Assembles a little-endian 32-bit value from four bytes. For example,
                        // bytes 0x10 0x01 0x00 0x00 give 16 + 256 = 272.
                        long value = UserModule.BASE[Addr];
                        value += (UInt32)(UserModule.BASE[Addr + 1] * 256);
                        value += (UInt32)(UserModule.BASE[Addr + 2] * 256 * 256);
                        value += (UInt32)(UserModule.BASE[Addr + 3] * 256 * 256 * 256);

                        // Treats the high bit as a sign: bytes FF FF FF FF give 0xFFFFFFFF, XOR
                        // gives 0, adding 1 gives 1, and the result is −1.
                        if ((value & 0x80000000) != 0)
                        {
                            value = 0 - ((value ^ 0xFFFFFFFF) + 1);
                        }

                        g.DrawString(value.ToString(), GUIset.SimFont, Brushes.Black, StartX + SX, StartY + SY + 40);
                        // Values in the printable ASCII range 32..127 also show their character,
                        // e.g. 65 shows "( A )".
                        if (value >= 32 && value < 128)
                        {
                            g.DrawString("( " + ((char)value) + " )", GUIset.SimFont, Brushes.Green, StartX + SX + 50, StartY + SY + 40);
                        }
                    }
                    else if (VarType == "bool" && Addr >= 0)
                    {
                        // Any nonzero byte is shown as true.
                        if (UserModule.BASE[Addr] == 0)
                        {
                            // 返回假
                            g.DrawString("否(不成立)", GUIset.SimFont, Brushes.Black, StartX + SX, StartY + SY + 40);
                        }
                        else
                        {
                            g.DrawString("是(成立)", GUIset.SimFont, Brushes.Black, StartX + SX, StartY + SY + 40);
                        }
                    }
                    else
                    {
                    }
                }
            }
            else
            {
                // Variables with an image show the image instead of a shape, with the name 20 px
                // above it in a colour that suits the current theme.
                g.DrawImage(myImage, StartX + SX, StartY + SY);

                if (SystemData.isBlack)
                {
                    g.DrawString(Name, GUIset.ExpFont, Brushes.WhiteSmoke, StartX + SX, StartY + SY - 20);
                }
                else
                {
                    g.DrawString(Name, GUIset.ExpFont, Brushes.Black, StartX + SX, StartY + SY - 20);
                }
            }
            
            // The storage text goes in two lines under the node, at Height + 5 and Height + 25.
            if (StoreType != "")
            {
                // 存储类型
                g.DrawString("变量数据存放在", GUIset.ExpFont, Brushes.SlateGray, StartX + SX, StartY + SY + Height + 5);
                g.DrawString(StoreType, GUIset.ExpFont, Brushes.DimGray, StartX + SX, StartY + SY + Height + 25);
            }

            int id1, id2;

            id1 = Value.IndexOf(' ');
            id2 = Value.IndexOf('\n');
            #region 显示Wave文件名(调试类)
            
            // A Value with a space before its first newline is taken to hold a name. The text
            // starts after the space, and since the length is id2 − id1, the newline itself is
            // included.
            if (id1 != -1 && id2 != -1 && id2 > id1)
            {
                // Wave
                string s = Value.Substring(id1 + 1, id2 - id1);

                if (SystemData.isBlack)
                {
                    g.DrawString("音乐名称: " + s, GUIset.ExpFont, Brushes.WhiteSmoke, StartX + SX, StartY + SY + Height + 5);
                }
                else
                {
                    g.DrawString("音乐名称: " + s, GUIset.ExpFont, Brushes.Purple, StartX + SX, StartY + SY + Height + 5);
                }
            }

            #endregion
        }

        public override void Draw2(Graphics g, int StartX, int StartY)
		{
            if (isNewTick != 0) return;
        }

        public override void Draw3(Graphics g, int StartX, int StartY)
        {
            if (isNewTick != 0) return;
        }

        public override void DrawHighLight(Graphics g, int StartX, int StartY)
		{
            if (isNewTick != 0) return;
			
            // No highlight is drawn while the node is being dragged. Otherwise the thick green pen
            // is drawn first, then the thin white pen inside it, and the panel is drawn last.
            if (isMousePress) return;

			int mX0 = StartX + SX - 4;
			int mY0 = StartY + SY - 4;
			int mX1 = Width - 1 + 8;
			int mY1 = Height - 1 + 8;

			g.DrawRectangle(组件高亮边框_Pen2, mX0, mY0, mX1, mY1);
			g.DrawRectangle(组件高亮边框_Pen1, mX0, mY0, mX1, mY1);

            VPanel.Draw(g, StartX, StartY);
        }
		
		public override bool MouseDown1(int mX, int mY)
		{
            // Any press inside the node is consumed, but dragging starts only when the press is on
            // the base area.
            if (!MouseIsInside(mX, mY)) return false;
			
			if (isMouseOnBase == true)
			{
                isMousePress = true;
				
				Last_mX = mX;
				Last_mY = mY;
			}
			
			return true;
		}

        public override void MouseUp1(int mX, int mY)
        {
            // During the new-node countdown, releasing the mouse does not end the drag.
            if (isNewTick != 0) return;

            isMousePress = false;
            ignoreHit = false;
        }
		
		public override int MouseMove1(int mX, int mY)
		{
            // for new tick
            if (isNewTick == MaxNewTick)
            {
                isNewTick--;

                isMousePress = true;

                SX = mX - this.Width / 2;
                SY = mY - this.Height / 2;

                RefreshPanelLocation();

                Last_mX = mX;
                Last_mY = mY;

                return 2;
            }

            if (isNewTick > 0)
            {
                isNewTick--;
            }

            if (!MouseIsInside(mX, mY) && !isMousePress) return 0;
			
			if (!isMousePress) return 1;
			
			// Moves by the cursor's change since the last event and keeps the attached panel next
			// to the node.
			SX += mX - Last_mX;
			SY += mY - Last_mY;

			RefreshPanelLocation();
			
			Last_mX = mX;
			Last_mY = mY;

			return 2;
		}

        public void SetUserValue(string vName, string vType, string vStoreType, string vvalue, bool visConst, int vX, int vY)
        {
            Name = vName;

            VarType = vType;
            StoreType = vStoreType;

            Value = vvalue;
            isConst = visConst;

            this.SX = vX;
            this.SY = vY;

            // Bitmap and font variables get default pixel sizes (8×8 and 8050) and a bitmap panel.
            // Their node size then comes from myImage, which must be set by this point.
            if (VarType == "bitmap")
            {
                BitmapWidth = 8;
                BitmapHeight = 8;

                VPanel = new VarBitmapPanel(this);

                this.Width = myImage.Width;
                this.Height = myImage.Height;
            }
            else if (VarType == "font")
            {
                BitmapWidth = 80;
                BitmapHeight = 50;

                VPanel = new VarBitmapPanel(this);

                this.Width = myImage.Width;
                this.Height = myImage.Height;
            }
            else
            {
                VPanel = new VarPanel(this);
            }

            RefreshPanelLocation();
        }

        /// <summary>
        /// The Width and Height parameters hide the properties. Here they set only BitmapWidth and
        /// BitmapHeight, and the node size still comes from myImage.
        /// </summary>
        public void SetUserValue(string vName, string vType, string vStoreType, string vvalue, bool visConst, int vX, int vY, int Width, int Height)
        {
            Name = vName;

            VarType = vType;
            StoreType = vStoreType;

            Value = vvalue;
            isConst = visConst;

            this.SX = vX;
            this.SY = vY;

            BitmapWidth = Width;
            BitmapHeight = Height;

            if (VarType == "bitmap")
            {
                // Rewrites bitmap values that lack the "V1_RightDown" header; an empty value is
                // left as it is.
                if (!Value.StartsWith("V1_RightDown"))
                {
                    if (Value != "")
                    {
                        string[] s1 = Value.Split('\n');
                        string[] e = s1[0].Split(',');

                        int x, y;

                        // In the first line, the two fields after a leading "RightDown" field, or
                        // else the first two fields, are the width x and height y.
                        if (e[0] != "RightDown")
                        {
                            x = int.Parse(e[0]);
                            y = int.Parse(e[1]);
                        }
                        else
                        {
                            x = int.Parse(e[1]);
                            y = int.Parse(e[2]);
                        }

                        // x is split into a low byte and a high byte. For example, x=300 and y=16
                        // give "V1_RightDown,0,0,44,1,16,0,0,0,0,\n".
                        string _buff = "V1_RightDown,0,0," + x % 0x100 + "," + x / 0x100 + "," + y + ",0,0,0,0,\n";

                        for (int i = 1; i < s1.Length; i++)
                        {
                            // The remaining lines are rejoined with "\n" and no trailing newline,
                            // so the data after the header is kept.
                            if (i == s1.Length - 1)
                            {
                                _buff += s1[i];
                            }
                            else
                            {
                                _buff += s1[i] + "\n";
                            }
                        }

                        Value = _buff;
                    }
                }

                VPanel = new VarBitmapPanel(this);

                this.Width = myImage.Width;
                this.Height = myImage.Height;
            }
            else if (VarType == "font")
            {
                VPanel = new VarBitmapPanel(this);

                this.Width = myImage.Width;
                this.Height = myImage.Height;
            }
            else
            {
                VPanel = new VarPanel(this);
            }

            RefreshPanelLocation();
        }
	}
}
