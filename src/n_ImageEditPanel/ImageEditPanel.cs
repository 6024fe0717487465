/*
 * Shows one bitmap with zoom and pan, and edits it with the mouse. A left press either flood-fills
 * a region of similar colour (Flag 1) or stamps the pen shape (Flag 2). A right drag pans, and
 * UserMouseWheel zooms; Rol, SwapX and SwapY rotate and mirror the bitmap. SetImage or
 * FastSetImage must run before any edit, because they create MaskBitmap, PointSet and the shared
 * Graphics g that the tools draw through. Every left press first pushes a copy of BackBitmap into
 * the undo ring, and changes repaint only by enabling timer t, whose tick turns itself off and
 * invalidates the panel once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;
using n_ImageEditForm;
namespace n_ImageEditPanel
{
	public class ImageEditPanel : Panel
	{

		public delegate void D_CommonEvent(int t);
		/// <summary>
		/// Callback to the owner. The only code sent is T_RolDisable, when a rotated image is first
		/// edited.
		/// </summary>
		public D_CommonEvent CommonEvent;
		   
		public int PenW;
		public Color PenColor;
		public bool isRoundPen;
		
		private Pen DrawPen;
 		private SolidBrush DrawBrush;
 		
        const int T_RolDisable = 1;
		public Timer t;
		
		const int Per = 10;
		public  Drawing2D.HatchBrush BackBrush;
		
		private Pen EageLine;
		
		private bool LeftisPress;
		
		public Bitmap[] UndoList;
		int UndoIndex;
		
		public Bitmap BackBitmap;
		private Bitmap MaskBitmap;
		
		/// <summary>
		/// Queue for the flood fill. CIndex is the next entry to expand and Length is the count
		/// queued. It has one slot per pixel, and each pixel is masked before it is queued, so no
		/// pixel enters twice.
		/// </summary>
		private Point[] PointSet;
		private int CIndex , Length;
		private Color SeedColor;
		
		/// <summary>
		/// Bitmap point of the previous press or erase step, used as the far end of the AutoLine
		/// segment.
		/// </summary>
		private int Last_X , Last_Y;
		
		private int BWidth,BHeight;
		
		/// <summary>
		/// Per-channel RGB tolerance for the fill; 0 matches only the exact colour.
		/// </summary>
		public int RC_H;
 		/// <summary>
 		/// Active tool: 1 fills and 2 stamps. Any other value makes a left press only take an undo
 		/// snapshot.
 		/// </summary>
 		public int Flag;
		/// <summary>
		/// StartX and StartY are the screen position of the bitmap's top-left corner, and FlScale
		/// is screen pixels per bitmap pixel.
		/// </summary>
		private int StartX,StartY;
		private int RightLastX,RightLastY;
		private bool RightisPress;
		private float FlScale;
		private int MouseX,MouseY;
		

		public bool AutoLine;
		public bool isRol;
		/// <summary>
		/// Padded, unrotated copy that every Rol call draws from, so successive angles replace each
		/// other instead of adding up.
		/// </summary>
		public Bitmap RolTempBitmap;



		public Graphics g;
 		Brush PointBrush;
 		Form1 Fm;
		public ImageEditPanel(Form1 fm , int Width , int Height)
		{
			Fm = fm;
			this.BorderStyle = BorderStyle.None;
			this.BackColor = Color.Black;
			    this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
			this.Dock = DockStyle.Fill;
			this.ImeMode = ImeMode.NoControl;
			
			this.Width = Width;
			this.Height = Height;
			
			
			this.Cursor = new Cursor(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource", "myPointEdit.cur"));
			
			
			this.MouseMove += new MouseEventHandler(UserMouseMove);
			this.MouseUp += new MouseEventHandler(UserMouseUp);
			this.MouseDown += new MouseEventHandler(UserMouseDown);

			
			BackBrush = new Drawing2D.HatchBrush(Drawing2D.HatchStyle.Percent05,Color.WhiteSmoke,Color.DarkGray);
			EageLine = new Pen(Color.Gray);
			EageLine.DashStyle = Drawing2D.DashStyle.Dot;
			EageLine.DashOffset = 5;
			
			PenColor = Color.Black;
			PenW = 1;
			isRoundPen = false;
			RefreshPen();
			
			
			// Undo is a ring of 30 snapshots and one empty slot; once it is full, the oldest
			// snapshot is overwritten.
			UndoList = new Bitmap[31];
			UndoIndex = 0;
			AutoLine = false;

			
			Flag = 0;
			
			LeftisPress = false;
			RightisPress = false;
			RightLastX = 0;
			RightLastY = 0;
			
			StartX = 0;StartY = 0;
			FlScale = 1;
			
			// Semi-transparent blue used for the pen-size preview square under the cursor.
			PointBrush = new SolidBrush(Color.FromArgb(100,0,0,255));

			t = new Timer();
            // The shortest interval, so a burst of events that each enable the timer still ends in
            // one Invalidate.
            t.Interval = 1;
            t.Tick += new EventHandler(MPanel_Refresh);
            t.Enabled = false;

		}
		public void SetImage(Bitmap b)
		{
			
			BackBitmap = b;
			BWidth = BackBitmap.Width;
			BHeight = BackBitmap.Height;
			MaskBitmap = new Bitmap(BWidth,BHeight);
			PointSet = new Point[BWidth*BHeight];
			
			// Centres the bitmap: a 200-wide image in an 800-wide panel gives StartX 300. A bitmap
			// larger than the panel gives a negative offset.
			StartX = (this.Width - BWidth)/2 ;
			StartY = (this.Height - BHeight)/2;
			FlScale =1;
			g = Graphics.FromImage(BackBitmap);
		}

		/// <summary>
		/// Unlike SetImage, this keeps StartX, StartY and FlScale, so the view doesn't jump on
		/// undo.
		/// </summary>
		public void FastSetImage(Bitmap b)
		{
			
			BackBitmap = b;
			BWidth = BackBitmap.Width;
			BHeight = BackBitmap.Height;
			MaskBitmap = new Bitmap(BWidth,BHeight);
			PointSet = new Point[BWidth*BHeight];
			
			
			g = Graphics.FromImage(BackBitmap);
		}
		protected override void OnPaint(PaintEventArgs e)
		{

		  	e.Graphics.InterpolationMode = Drawing2D.InterpolationMode.NearestNeighbor;
		  	// Keeps each scaled source pixel on a whole block starting at StartX, matching the
		  	// grid drawn in ShowImage.
		  	e.Graphics.PixelOffsetMode = Drawing2D.PixelOffsetMode.Half;
		  	
			ShowImage(e.Graphics);
			//设置插值算法为: 最近点差值 (NearestNeighbor), 不产生平滑过渡, 适合图片的缩放
		}
		public void ShowImage(Graphics g)
		{
			g.FillRectangle(BackBrush,0,0,this.Width,this.Height);

			if(BackBitmap!=null)
			{
				g.DrawImage(BackBitmap , StartX , StartY , (int)(BackBitmap.Width*FlScale) , (int)(BackBitmap.Height*FlScale));
				
				if(FlScale >= 8)
				{//当放大倍数较大时, 绘制网格
					int bw = (int)FlScale;
					
					// Starting at StartX % bw puts lines at StartX + k*bw, on pixel borders. For
					// example, StartX 35 and bw 8 give lines at 3, 11, 19 and so on.
					for(int i = StartX%bw; i < this.Width ; i+=bw)
					{
						g.DrawLine(EageLine,i , 0 , i , this.Height);
					}
					for(int i = StartY%bw; i < this.Height ; i+=bw)
					{
						g.DrawLine(EageLine,0 , i , this.Width , i );
					}					
				}
				
				g.DrawRectangle(Pens.Gray , StartX , StartY , (int)(BackBitmap.Width*FlScale) , (int)(BackBitmap.Height*FlScale));
			}
			
			int mx = StartX + (int)(MouseX*FlScale);
			int my = StartY + (int)(MouseY*FlScale);
			int w = (int)(PenW * FlScale);
			int h = (int)(PenW * FlScale);
			// Preview of the pen footprint. PenW/2 is integer division, so PenW 3 at FlScale 4
			// gives an offset of 4 and a square of 12.
			g.FillRectangle(PointBrush ,mx - (int)(PenW/2*FlScale) , my - (int)(PenW/2*FlScale) , w , h);
			
		}
		public  void Rol(int angle)
		{
			int W = BackBitmap.Width;
			int MaxW = BackBitmap.Width;
			int H = BackBitmap.Height;
			// On the first call, pads the image into a centred square with side 1.5 times its
			// longer side. A 200x100 image becomes 300x300 and is drawn at (50,100). The
			// half-diagonal of the content is at most about 0.71 of that side, under the square's
			// half-side of 0.75, so no angle clips it.
			if(!isRol)
			{
				if(W<BackBitmap.Height)
				{
					W = BackBitmap.Height;
				}
				W = (W * 15)/Per;
				Bitmap b = new Bitmap(BackBitmap);
		        
				BackBitmap = new Bitmap(W,W);
				Graphics gr = Graphics.FromImage(BackBitmap);
				gr.DrawImage(b  , (W - MaxW)/2,(W - H)/2);
				gr.Dispose();
				b.Dispose();
			
				RolTempBitmap  = new Bitmap(BackBitmap);
				SetImage(BackBitmap);
			}
			
			
			Graphics g = Graphics.FromImage(BackBitmap);
			g.SmoothingMode = Drawing2D.SmoothingMode.HighSpeed;
			
			// Pivots around the square's centre. When isRol is already set, W is the square's
			// width.
			g.TranslateTransform((float)(W/2), (float)(W/2)); //设置图片中心点
			g.RotateTransform(angle); //旋转
			g.TranslateTransform((float)((-W)/2), (float)((-W)/2)); //恢复图片位置
			
			// Clear ignores the transform and wipes the whole bitmap, so pixels from the previous
			// angle don't remain.
			g.Clear(Color.Transparent);
			
			g.DrawImage(RolTempBitmap,0,0); //绘制图片
			g.Dispose();
			
			t.Enabled = true;
			isRol = true;
		}
		public void SwapX()
		{
			// Draws from a copy, because BackBitmap is both the source and the target.
			Bitmap b = new Bitmap(BackBitmap);
			Graphics g = Graphics.FromImage(BackBitmap);
			g.SmoothingMode = Drawing2D.SmoothingMode.HighSpeed;
			
			g.Clear(Color.Transparent);
			// The negative width draws the image leftwards from x = b.Width, which mirrors it
			// horizontally.
			g.DrawImage(b,b.Width,0,0-b.Width,b.Height);
			g.Dispose();
			b.Dispose();
			
			
			
			t.Enabled = true;
		}
		public void SwapY()
		{
			Bitmap b = new Bitmap(BackBitmap);
			Graphics g = Graphics.FromImage(BackBitmap);
			g.SmoothingMode = Drawing2D.SmoothingMode.HighSpeed;
			
			g.Clear(Color.Transparent);
			g.DrawImage(b,0,b.Height,b.Width,0- b.Height);
			g.Dispose();
			b.Dispose();
			
			
			t.Enabled = true;
		}
		
		public void Undo()
		{
			// Steps back through the ring. If the slot before is empty, there is no older
			// snapshot, so the index goes back and nothing changes.
			UndoIndex--;
			if(UndoIndex < 0)
			{
				UndoIndex = UndoList.Length - 1;
			}
			if(UndoList[UndoIndex]==null)
			{
				UndoIndex = (UndoIndex + 1) % UndoList.Length;
				return;
			}
			// The snapshot object itself becomes BackBitmap, and the next left press saves a copy
			// of it back into this slot.
			FastSetImage(UndoList[UndoIndex]);
			
			t.Enabled = true;
		}
		public void Redo()
		{}
		/// <summary>
		/// Must be called after PenColor, PenW or isRoundPen change, because Erase draws only with
		/// DrawPen and DrawBrush. The old objects are disposed first.
		/// </summary>
		public void RefreshPen()
		{
			DrawPen?.Dispose();
			DrawBrush?.Dispose();
			DrawPen= new Pen(this.PenColor , (float)PenW);
 			if(isRoundPen)
 			{
				DrawPen.StartCap = Drawing2D.LineCap.Round;
				DrawPen.EndCap = Drawing2D.LineCap.Round;
 			}
 			else
 			{
				DrawPen.StartCap = Drawing2D.LineCap.Square;
				DrawPen.EndCap = Drawing2D.LineCap.Square;
 			}
			DrawBrush = new SolidBrush(PenColor);
		}
		/// <summary>
		/// Draws a red grid with one line every Per pixels across the panel, then draws every
		/// eighth line again.
		/// </summary>
		private void DrawCross(Graphics g)
		{
			
				int w = this.Width/Per;
				int h = this.Height/Per;
				
				for(int i =0;i<=w;i++)
				{
					int x = i*Per;
					g.DrawLine(Pens.Red,x,0,x,this.Height-1);
				}
				for(int i =0;i<=h;i++)
				{
					int y = i*Per;
					g.DrawLine(Pens.Red,0,y,this.Width-1,y);
				}
				
				for(int i =0;i<=w;i++)
				{
					int x = i*Per;
					if(i%8==0)
					{
						g.DrawLine(Pens.Red,x,0,x,this.Height-1);
					}
				}
				for(int i =0;i<=h;i++)
				{
					int y = i*Per;
					if(i%8==0)
					{
						g.DrawLine(Pens.Red,0,y,this.Width-1,y);
					}
				}
			
		}
		private void MPanel_Refresh(object sender, System.EventArgs e)
		{
            t.Enabled = false;
			this.Invalidate();
		}





		/// <summary>
		/// Zooms about the cursor. The bitmap point under (px,py) is found before scaling and
		/// placed back under it afterwards. For example, px 300, StartX 100 and scale 1 give p.X
		/// 200; after doubling, StartX becomes 300 - 400 = -100.
		/// </summary>
		public void UserMouseWheel(int px , int py , int Delta)
		{
			if(RightisPress == false)
			{
				
				//缩放图片
				Point p = GetBitmapLocation(px , py);
				
				if(Delta > 0)
				{
					FlScale *= 2;
				}
				else
				{
					// Zoom out stops at 1, so FlScale stays a power of two of at least 1.
					if(FlScale >= 2)
					{
						FlScale /=2;
					}
				}
				StartX = px - (int)(p.X * FlScale); //调整开始位置
				StartY = py - (int)(p.Y * FlScale);
				
			}
			else
			{
				// While the right button is held, the wheel changes the pen size through the form
				// instead.
				Fm.ChangeEraseSize(Delta);
			}
			
			t.Enabled = true;
		}
		private void UserMouseDown(object sender, MouseEventArgs e)
		{
			//当鼠标左击
			if(e.Button == MouseButtons.Left)
			{
				// The snapshot is taken on every left press, before any change and even when the
				// press is off the image.
				UndoList[UndoIndex] = new Bitmap(BackBitmap);
				UndoIndex++;
				UndoIndex %= UndoList.Length;
				// The slot after the newest snapshot stays empty, so undo stops at the oldest.
				UndoList[UndoIndex] = null;
				
 				// The first edit after rotating ends rotation mode, so the next Rol pads the
 				// current image again.
 				if(isRol)
 				{
 					MessageBox.Show("请注意: 因为旋转图片会导致图片像素细节失真, 且没有必要对图片进行多次旋转, 所以接下来您无法再次对图片进行旋转操作了.","您只有一次调整图片角度的机会, 现已用完");
 					
 					if(CommonEvent!=null)
 					{
 						CommonEvent.Invoke(T_RolDisable);
 					}
 					
 					isRol = false;
 				}
				
				
				
				LeftisPress = true;
				
				//获取图片坐标
				Point p = GetBitmapLocation(e.X , e.Y);
				
				int cx = p.X;
				int cy = p.Y;
				
				Last_X = cx;
				Last_Y = cy;
				
				// Last_X and Last_Y are already set, so a later drag's AutoLine can start from an
				// off-image point.
				if(cx<0 || cy<0 || cx>=BWidth || cy>=BHeight)
				{
					return; //不在图片上点击
				}
 				if(Flag == 1)
 				{//笔刷
 					// The clicked colour becomes the reference for the whole fill.
 					SeedColor = BackBitmap.GetPixel(cx,cy);
 					TrimBack(cx , cy);
 				}
                else if (Flag == 2)
                {//橡皮
                    Erase(  cx,   cy);
                }
				
			}
			//当鼠标右击
			if(e.Button == MouseButtons.Right)
			{//设置坐标偏移量
				RightLastX = e.X;
				RightLastY = e.Y;
				RightisPress = true;
			}
			
			this.t.Enabled = true;
		}
		private void UserMouseUp(object sender, MouseEventArgs e)
		{
		
			//当左键松开时
			if(e.Button == MouseButtons.Left)
			{
				LeftisPress = false;
			}
			//当右键松开
			if(e.Button == MouseButtons.Right)
			{
				RightisPress = false;
			}
			
			this.t.Enabled = true;
		}
		private void UserMouseMove(object sender, MouseEventArgs e)
		{
			// Stored even off the image, so the preview square follows the cursor everywhere.
			Point p = GetBitmapLocation(e.X , e.Y);

            MouseX = p.X;
            MouseY = p.Y;
            
            
			//当鼠标左击时拖动
			if(LeftisPress)
			{
				int cx = p.X;
				int cy = p.Y;
 				if(Flag == 1)
 				{//笔刷
 				}
                else if (Flag == 2)
                {//橡皮
                    // Last_X is updated after each stamp, so with AutoLine on, consecutive drag
                    // points are joined by a line.
                    Erase(  cx,   cy);
                	Last_X = cx;
                	Last_Y = cy;
                }
			
			}
			//当鼠标右击时拖动
			if(RightisPress)
			{//图片位置移动
				// Moves the image by the cursor's movement since the last event.
				StartX += e.X - RightLastX;
				StartY += e.Y - RightLastY;
				
				RightLastX = e.X;
				RightLastY = e.Y;
			}
			
			this.t.Enabled = true;
		}
        /// <summary>
        /// 选区
        /// </summary>
		private void TrimBack(int cx,int cy)
		{
 			// Breadth-first fill over 4-connected neighbours. Each pixel is recoloured with
 			// PenColor and marked in a fresh mask as it is queued. The loop ends when every queued
 			// point has been expanded; the seed guarantees at least one pass.
 			CIndex = 0;
 			Length = 0;
 			
			MaskBitmap = new Bitmap(BWidth,BHeight);
			
			MaskPoint(cx , cy);
			
			PointSet[Length] = new Point(cx,cy);
			Length ++;
			
			do
			{
				int tx = PointSet[CIndex].X;
				int ty = PointSet[CIndex].Y;
				CIndex ++;
				//左
				if(tx - 1 >=0)
				{
					AddPoint(tx-1  , ty);
				}
				//右
				if(tx + 1 < BWidth)
				{
					AddPoint(tx+1  , ty);
				}
				//上
				if(ty - 1 >=0)
				{
					AddPoint(tx  , ty-1);
				}
				//下
				if(ty + 1 < BHeight)
				{
					AddPoint(tx  , ty+1);
				}
			}
			while(CIndex != Length);
		}
		private void AddPoint(int x , int y)
		{
			// Skips pixels already reached or outside the colour tolerance.
			if(isDeal(x,y) || !isSame(x,y))
			{
				return;
			}
			else
			{
				MaskPoint(x,y);
				
				PointSet[Length] = new Point(x , y);
				Length ++;
			}
		}
		private bool isDeal(int x , int y)
		{
			// MaskBitmap starts fully transparent, so any opaque mask pixel means "already
			// reached".
			return MaskBitmap.GetPixel(x,y).A!=0;
		}
		private bool isSame(int x , int y)
		{
			//判定是否相同
			Color c = BackBitmap.GetPixel(x,y);
			// Transparency must match first: a fully transparent pixel never joins a
			// non-transparent seed, and the reverse also holds. Then each channel is compared.
			// With RC_H 10 and seed (100,100,100), the pixel (105,92,110) matches.
			if((c.A == 0 && SeedColor.A!=0) || (c.A != 0 && SeedColor.A==0))
				return false;
			int sR = Math.Abs(c.R - SeedColor.R);
			int sG = Math.Abs(c.G - SeedColor.G);
			int sB = Math.Abs(c.B - SeedColor.B);
		
			if(sR<=RC_H && sG<=RC_H && sB<=RC_H) 
			{
				return true;
			}
			else
				return false;
			
			
		}
		
        /// <summary>
        /// 标记为处理
        /// </summary>
		private void MaskPoint(int x , int y)
		{
			BackBitmap.SetPixel(x,y,PenColor);
			MaskBitmap.SetPixel( x , y , Color.Red);
		}
		
		
        /// <summary>
        /// ps橡皮擦
        /// </summary>
		private void Erase(int cx , int cy)
		{
			if(DrawPen.Color == Color.Transparent)
			{//清除模式
				// SourceCopy writes the transparent colour straight into the pixels; SourceOver
				// with a transparent brush would leave them unchanged.
				g.CompositingMode = Drawing2D.CompositingMode.SourceCopy;
			}
			else
			{//普通模式
				g.CompositingMode = Drawing2D.CompositingMode.SourceOver;
			}
			
			if(isRoundPen)
			{//圆笔
 				// Centres the stamp on the point. With PenW 5, it covers cx-2 to cx+2.
 				g.FillEllipse(DrawBrush,(cx - PenW/2),cy-PenW/2,PenW,PenW);
			}
			else
			{
 				g.FillRectangle(DrawBrush,(cx - PenW/2),cy-PenW/2,PenW,PenW);
			}
			if(AutoLine)
			{
				g.DrawLine(DrawPen , cx, cy,Last_X,Last_Y);
			}
		}
		private Point GetBitmapLocation(int x,int y)
		{
			// Screen-to-bitmap mapping. With StartX 100 and FlScale 4, screen x 120 gives bitmap x
			// 5.
			x = (int)((x - StartX)/FlScale);
			y = (int)((y - StartY)/FlScale);
			return new Point(x,y);
		}
		
	}
}
