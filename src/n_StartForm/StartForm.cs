/*
 * A borderless, topmost splash window that reports loading progress. The constructor chooses a
 * background image by user profile, fixes the form to that image's size, adds a drawing panel and
 * creates the pens. Callers call SetFullMes once with the full text and the step count, then call
 * AddMessage once per finished step. Each call repaints the whole picture onto the panel's
 * graphics: background, moving ship, text and progress bar. Clicking the panel hides the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using c_BufferPanel_old;
using n_OS;

namespace n_StartForm{
	public class StartForm : System.Windows.Forms.Form{
		/// <summary>
		/// Left x of the progress bar and of the text. SetFullMes leaves the same margin on the
		/// right.
		/// </summary>
		const int LineXX = 21;
		BufferPanel GPanel;


		Font fText;
		
		Bitmap back;
		Bitmap ship;
		
		
		
		
		
		
		
		//一些笔
		Pen BackPen1,BackPen2,BackPen3;	
		Pen ForePenA1,ForePenA2,ForePenA3;	
		Pen ForePenB1,ForePenB2,ForePenB3;	
		Pen ForePenC1,ForePenC2,ForePenC3;	

		bool BackBlack = false;
		
		
		/// <summary>
		/// FullMes is drawn dim and MesString collects the received messages. CurrentIndex counts
		/// finished steps out of FullIndex, and Per is the bar length per step in pixels.
		/// </summary>
		string FullMes;
		string MesString;
		int CurrentIndex;
		public int FullIndex;
		float Per;
		public bool NotLinkboy;
		
		int sX = 200;
		int sY = 290;
		
		Brush logoBrush;
		
		

		
		
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public StartForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// The default or Zenbeto profile loads art from the resource folder, including the
			// ship. Any other profile loads only its own start.png, so ship stays null.
			if(OS.DefaultUser == null || OS.DefaultUser == "Zenbeto"){
				back = new Bitmap(OS.SystemRoot + "Resource" + OS.PATH_S + "StartBox" + OS.PATH_S + OS.USER+".png");
				ship = new Bitmap(OS.SystemRoot + "Resource" + OS.PATH_S + "StartBox" + OS.PATH_S + "ship.png");
			}else{
				back = new Bitmap(OS.SystemPrePath + OS.DefaultUser + OS.PATH_S + "start.png");
			}
			// The form is locked to the background image's size, so the image fills it exactly.
			Size = new Size(back.Width,back.Height);
			MaximumSize = Size;
			MinimumSize = Size;
			GPanel = new BufferPanel(back.Width,back.Height);
			GPanel.Click += new EventHandler( StartFormClick);
			this.Controls.Add(GPanel);
			
			MesString = "";
			CurrentIndex = 0;
			FullIndex = 0;
			
			
			Color c1 = Color.WhiteSmoke;
			Color c2 = Color.OrangeRed;
			
			
			fText = new Font("微软雅黑",10f);
			
			BackPen1 = new Pen(c1,1f);
			BackPen1.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			BackPen1.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			BackPen2 = new Pen(c1,3f);
			BackPen2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			BackPen2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			BackPen3 = new Pen(c1,5f);
			BackPen3.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			BackPen3.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenC1 = new Pen(c2,1f);
			ForePenC1.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenC1.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenC2 = new Pen(c2,3f);
			ForePenC2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenC2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenC3 = new Pen(c2,5f);
			ForePenC3.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenC3.EndCap = System.Drawing.Drawing2D.LineCap.Round;



			
			ForePenA1 = new Pen(Color.White,1f);
			ForePenA1.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenA1.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenA2 = new Pen(Color.Red,3f);
			ForePenA2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenA2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenA3 = new Pen(Color.DarkRed,5f);
			ForePenA3.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenA3.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			
			
			ForePenB1 = new Pen(Color.White,1f);
			ForePenB1.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenB1.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenB2 = new Pen(Color.Blue,3f);
			ForePenB2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenB2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			
			ForePenB3 = new Pen(Color.DarkBlue,5f);
			ForePenB3.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			ForePenB3.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			logoBrush = new SolidBrush(Color.FromArgb(150,40,130,180));
			
		}
		
		
		
		
		public void Run(){
			Visible = true;
			GPanel.Invalidate();
			Refresh();
		}
		
		public void SetFullMes(string vFullMes,int N){
			FullMes = vFullMes;
			FullIndex = N;
			// Spreads the bar over the width minus both 21-pixel margins. For example, a width of
			// 500 and N of 10 gives a Per of 45.8.
			Per = (float)(Width - 42) / (float)N;
			// A null message repaints without counting a step, so the dim text and the empty track
			// appear at once.
			AddMessage(null);
		}
		
		public void AddMessage(string m){

			int vY = 160;
			int Y = Height - 10;
			
			
			if(m != null){
				MesString += m;
				CurrentIndex += 1;
			}
			GPanel.g.DrawImage(back,0,0);
			// The ship image is loaded only for the default or Zenbeto profile, so other profiles
			// get no animation.
			if(ship != null){	
				// Starting at (200,290), the ship moves 5 right and 10 up on each call, so after
				// three calls it sits at (215,260).
				sX += 5;
				sY -= 10;
				GPanel.g.DrawImage(ship,new Rectangle(sX,sY,153,197));
			}
			if(BackBlack){
				// Both strings start at the same point, so the received text is painted over the
				// dim full text in a lighter colour.
				GPanel.g.DrawString(FullMes,fText,Brushes.Gray,21,Height-vY);
				GPanel.g.DrawString(MesString,fText,Brushes.White,21,Height-vY);
			}else{
				GPanel.g.DrawString(FullMes,fText,Brushes.SlateGray,21,Height-vY);
				GPanel.g.DrawString(MesString,fText,Brushes.WhiteSmoke,21,Height-vY);
			}
			
			// A 5-pixel track spans all steps, 10 pixels above the bottom edge. A 3-pixel line
			// over it grows to CurrentIndex*Per. With Per at 45.8 and three steps done, the line
			// ends near x 158.
			GPanel.g.DrawLine(BackPen3,LineXX,Y,LineXX+(int)(FullIndex*Per),Y);
			GPanel.g.DrawLine(ForePenC2,LineXX,Y,LineXX + CurrentIndex * Per,Y);
			
			// Forces an immediate repaint, so each step shows without waiting for the message
			// loop.
			this.Refresh();
			
		}
		
		
		
		void StartFormClick(Object sender, EventArgs e){
			Visible = false;
		}
		
		
		
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null){ 
					components.Dispose();
				}
				// Releases the images, font, brush and twelve pens made in the constructor. The
				// ship is checked for null because only some profiles load it.
				back.Dispose();
				if(ship != null) ship.Dispose();
				fText.Dispose();
				logoBrush.Dispose();
				foreach(Pen p in new Pen[]{BackPen1,BackPen2,BackPen3,ForePenA1,ForePenA2,ForePenA3,ForePenB1,ForePenB2,ForePenB3,ForePenC1,ForePenC2,ForePenC3}) p.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartForm));
			this.SuspendLayout();
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleDimensions = ((System.Drawing.SizeF)(resources.GetObject("$this.AutoScaleDimensions")));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoSize = ((bool)(resources.GetObject("$this.AutoSize")));
			this.AutoSizeMode = ((System.Windows.Forms.AutoSizeMode)(resources.GetObject("$this.AutoSizeMode")));
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = null;
			this.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("$this.BackgroundImageLayout")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = null;
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Name = "StartForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.RightToLeftLayout = ((bool)(resources.GetObject("$this.RightToLeftLayout")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
