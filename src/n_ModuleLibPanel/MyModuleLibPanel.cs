/*
 * Coordinates the module library side panel, made of the tree, the detail box and a scrollbar,
 * through shared static state. Mouse events arrive here first. UserMouseDown activates the panel
 * inside the tree and, when a module in the detail is hovered, passes it to myModuleSelect and
 * clears all hover state. UserMouseMove drags and scrolls, forwards to ModuleTree and
 * ModuleDetail, and hides the panel when the pointer leaves while auto-hide is on. SX,SY are the
 * scroll offset given to both children; SY stays between BottomY, set by ResetScroll, and TopY.
 * Init must run first.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using n_MyObject;
using n_MyObjectList;
using n_GUIset;
using n_OS;
using n_Shape;
using n_HardModule;
using n_UIModule;
using n_GUIcoder;
using n_DescriptionForm;
using n_Head;
using n_MainSystemData;

namespace n_ModuleLibPanel 
{
	public static class MyModuleLibPanel
	{
		public static bool FloatButton=true;
		
		
		public	delegate void myModuleSelectEventHandler(MyObject m,int x,int y);
		public static myModuleSelectEventHandler myModuleSelect;
		
		public delegate void D_HideEvent();
		public static D_HideEvent HideEvent;
		public static int SX,SY;
		
	
		private static int Times;
		public static bool Visible;
		public static bool isMouseDown;
		private static int LastX,LastY;
		public static int TopY,BottomY;
		private static Brush BackBrush;
		private static Pen ScrollPen;
		private static bool isMouseOn;
		public static bool AutoShow;
		private static bool Active;
		private static bool tempSwitch;
		private static SolidBrush floatBrush;
		//初始化
		public static int time;
		public static void  Init()
		{
			Visible=false;
			// Outside click mode this stays true, so plain moves without a button still update
			// hover.
			tempSwitch=!SystemData.ModuleLibClick;
			isMouseOn=false;
			isMouseDown=false;
			Times=0;
			AutoShow=false;
			if(GUIcoder.isMakerLib||GUIset.UserUI) TopY=30;
			else TopY=100;
			BottomY=-200;
			BackBrush=new SolidBrush(GUIset.GetBlueColor(100));
			floatBrush=new SolidBrush( Color.FromArgb(200,Color.WhiteSmoke));
			ScrollPen=new Pen(Color.LightSlateGray,7);
			// The scale applies only while the children initialize, then returns to 1.
			if(SystemData.StartMode==0||SystemData.StartMode==1)HardModule.Scale=1;
			else HardModule.Scale=0.5f;
			ModuleDetail.Init();
			ModuleTree.Init();
			HardModule.Scale=1;
			Active=false;
			SX=0;
			SY=TopY;
		}
		public static bool UserMouseDown(int mX,int mY)
		{
			if(!Visible)return false;
			if(mX<ModuleTree.Width)
			{
				Active=true;
				isMouseOn=true;
			}
			if(SystemData.ModuleLibClick)
			{
				if(ModuleDetail.isMouseOn)
				{
					ModuleDetail.isMouseOn=false;
				}
				// With tempSwitch set, UserMouseMove skips the no-button early return and the
				// first detail forward, so a click refreshes hover state before the selection
				// check below.
				tempSwitch=true;
				UserMouseMove(mX,mY);
				tempSwitch=false;
			}
			if(!isMouseOn)return false;
			isMouseDown=true;
			LastX=mX;LastY=mY;
			Times=0;
			// Passes the module and its base coordinates to the handler, then clears every hover
			// reference so the detail closes.
			if(ModuleDetail.ShowDetail && ModuleDetail.myModuleList.MouseOnObject!=null)
			{
				myModuleSelect(ModuleDetail.myModuleList.MouseOnObject,ModuleDetail.myModuleList.MouseOnBaseX,ModuleDetail.myModuleList.MouseOnBaseY);
				ModuleDetail.isMouseOn=false;
				ModuleDetail.ShowDetail=false;
				ModuleTree.CurrentItemView.isMouseOn=false;
				ModuleTree.CurrentItemView=null;
				ModuleDetail.myModuleList.MouseOnObject.isHighLight=false;
				ModuleDetail.myModuleList.MouseOnObject.isMouseOnBase=false;
				ModuleDetail.myModuleList.MouseOnObject=null;
				ModuleDetail.myModuleList=null;
			}
			return true;
		}
		public static void UserMouseUp(int mX,int mY)
		{
			isMouseDown=false;
			if(!Visible)return;
		}
		public static bool UserMouseMove(int mX,int mY)
		{
			if(!Visible)return false;
			if(!Active)return false;
			if(SystemData.ModuleLibClick)
			{
				if(!tempSwitch)ModuleDetail.UserMouseMove(mX-SX,mY-SY);
			}
			if(!tempSwitch)if(!isMouseDown)return false;
			//----------------------------------------------------------
			if(isMouseDown)
			{
				// Vertical drag scrolls, clamped: TopY 100, BottomY -200, SY 100, dragged up 50
				// gives SY 50.
				SY+=mY-LastY;
				if(SY<BottomY)SY=BottomY;
				if(SY>TopY)SY=TopY;
				// Horizontal drag applies only while the detail shows; SX stays at or below 0 and
				// the tree narrows with it, so SX -50 gives width 160.
				if(mX>SX+ModuleDetail.SX)
				{
				if(ModuleDetail.ShowDetail)
				{
					SX+=mX-LastX;
					if(SX>0)SX=0;
					ModuleTree.Width=SX+210;
				}
				}
				LastX=mX;LastY=mY;
			}
			if(!isMouseDown && !ModuleDetail.isMouseOn)
			{
				ModuleTree.UserMouseMove(mX,mX-SX,mY-SY);
			}
			ModuleDetail.UserMouseMove(mX-SX,mY-SY);
			//----------------------------------------------------------
			if(ModuleDetail.ShowDetail && isMouseDown)
			{
				// Counts held moves; from the fourth one on, the detail's hovered module is
				// cleared.
				if(Times<3)Times++;
				else ModuleDetail.myModuleList.MouseOnObject=null;
			}
			// When the pointer leaves the tree with no detail shown, the panel resets and, under
			// auto-hide, hides.
			if(mX>ModuleTree.Width && !ModuleDetail.ShowDetail)
			{
				if(Head.AutoHide)
				{
					Visible=false;
					if(HideEvent!=null)HideEvent();
				}
				SX=0;
				ModuleTree.Width=210;
				isMouseOn=false;
				Active=false;
			}
			else
			{
				isMouseOn=true;
			}
			if(Visible&&isMouseOn)return true;
			return false;
		}

		public static bool Scroll(int mX,int mY,int Delta)
		{
			if(!Visible)return false;
			
			if(mX>ModuleTree.Width)return false;
			SY+=Delta;
			if(SY<BottomY)SY=BottomY;
			if(SY>TopY)SY=TopY;
			UserMouseMove(mX,mY);
			return true;
		}
		//重新计算滚动边界
		public static void ResetScroll()
		{
			// 50 rows of 30 px with MaxHeight 600 give BottomY -(1500-600+10) = -910.
			BottomY=0-(ModuleTree.CurrentLine*ModuleTree.ItemView.PerHeight-Head.MaxHeight+10);
		}
		
		public static void Draw(Graphics g,int StartX,int StartY)
		{
			if(!Visible)return;
			ModuleTree.Draw(g,SX,SY);
			ModuleDetail.Draw(g,SX,SY);
			// Draw1 runs after the detail, so its output lies on top.
			ModuleTree.Draw1(g,SX,SY);
			int ListHeight=ModuleTree.CurrentLine*ModuleTree.ItemView.PerHeight;
			int BarHeight=Head.MaxHeight-C_HeadLabel.MaxHeight;
			if(TopY-BottomY!=0)
			{
				// Ratio is the scroll position in ten-thousandths; the thumb length is
				// BarHeight²/ListHeight. With BarHeight 500 and ListHeight 1000, the thumb is 250,
				// and halfway gives Trans 125.
				int Ratio=((TopY-SY)*10000)/(TopY-BottomY);
				int Trans=((BarHeight-((BarHeight*BarHeight)/ListHeight))*Ratio)/10000;
				g.DrawLine(ScrollPen,5,TopY+2+Trans,5,C_HeadLabel.MaxHeight+2+ ((BarHeight*BarHeight)/ListHeight)-4+Trans);
			}
			if(FloatButton)
			{
				Rectangle rect=new Rectangle(0,0,ModuleTree.Width-2,ModuleTree.Height);
				g.FillRectangle(floatBrush,rect);
			}
		}
	}
}
