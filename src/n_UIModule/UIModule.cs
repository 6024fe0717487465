/*
 * A movable, resizable client-side control built from a loaded hardware module. The constructor
 * copies the instance fields from MyFileObject up to object out of the source module, then sets up
 * ports and a panel. A press on the body moves the control, and a press on one of three size
 * handles resizes it. Both paths accumulate unsnapped Base values and let myObjectList snap the
 * result. Drawing is skipped while isNewTick is nonzero.
 */
using System;
using System.Drawing;
using System.Reflection;
using n_MyObject;
using n_MyFileObject;
using n_MyFileObjectPanel;
using n_HardModule;
using n_GUIset;
using n_MainSystemData;
using n_SG_MySprite;
using n_SG_MyBitmapBox;

namespace n_UIModule
{
	//----------------------------------------------------------------------------
	// 说明: 客户端(电脑端)界面控件, 由 [isClientModule] 的模块生成; 可拖动, 可缩放, 自动对齐
	//----------------------------------------------------------------------------
	public class UIModule : MyFileObject
	{
		const int SizePadding=9;
		const int MinSize=10;

		public bool isClientControlPad;
		public n_SG_MyControl.MyControl myControl;

		// 拖动时未对齐的位置和尺寸, 由 MyObjectList.AutoSetLocation/AutoSetSize 读取
		public int BaseX;
		public int BaseY;
		public int BaseWidth;
		public int BaseHeight;

		Image SourceImage;
		int MouseOnSizePort;
		int MouseSelectSizePort;

		public UIModule(HardModule h)
		{
			// 接过已载入模块的全部对象数据
			for(Type t=typeof(MyFileObject);t!=typeof(object);t=t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly))
				{
					f.SetValue(this,f.GetValue(h));
				}
			}
			isClientControlPad=h.isClientControlPad;
			SourceImage=h.SourceImage;
			CanFloat=true;
			MouseOnSizePort=-1;
			MouseSelectSizePort=-1;
			// The control type is the image name, and only Sprite and BitmapBox get a runtime
			// control object, so others leave myControl null.
			if(GetControlType()=="Sprite")myControl=new MySprite();
			if(GetControlType()=="BitmapBox")myControl=new MyBitmapBox();

			SetIPortListOwner(this);
			RefreshIPortList();
			VPanel=new MyFileObjectPanel(this);
			RefreshPanelLocation();
		}
		public string GetControlType()
		{
			return ImageName;
		}
		// 放在控制面板上的可视控件; 其余(音源, 键盘等)只有功能没有界面
		public bool isGUIControl()
		{
			string t=GetControlType();
			// Any type other than these four counts as a visible control, including unknown ones.
			return t!="MIDI" && t!="KeyBoard" && t!="Sound" && t!="KeyTrig";
		}
		public override void Remove()
		{
			CommonRemove();
		}
		public override bool MouseIsInEX(int mX,int mY)
		{
			return false;
		}
		public override void Draw1(Graphics g,int StartX,int StartY)
		{
			if(isNewTick!=0)return;

			g.DrawString(Name,GUIset.ModuleNameFont,SystemData.isBlack?Brushes.White:Brushes.LightSlateGray,StartX+SX,StartY+SY-18);
			Rectangle r=new Rectangle(StartX+SX,StartY+SY,Width,Height);
			if(isGUIControl())
			{
				g.FillRectangle(BackBrush,r);
				g.DrawRectangle(FramePen,r);
				g.DrawString(Text,TextFont,ForeBrush,r);
			}
			else
			{
				g.DrawImage(SourceImage,r);
			}
			if(isMouseOnBase && !G.SimulateMode)
			{
				g.DrawRectangle(GUIset.组件高亮边框_Pen1,r.X-4,r.Y-4-ExYHPadding,Width+7,Height+ExYHPadding+ExYLPadding+7);
			}
		}
		public override void Draw2(Graphics g,int StartX,int StartY)
		{
			if(isNewTick!=0)return;

			foreach(IPort p in IPortList)
			{
				if(p.isLink && p.TargetIPort!=null)
				{
					// A wire is drawn from this control's center to the center of the owner of
					// each linked target port.
					g.DrawLine(GUIset.NOR_Pen,StartX+MidX,StartY+MidY,StartX+p.TargetIPort.Owner.MidX,StartY+p.TargetIPort.Owner.MidY);
				}
			}
			if(myObjectList.MouseOnObject==this)DrawInterface(g,StartX,StartY);
		}
		public override void Draw3(Graphics g,int StartX,int StartY)
		{
		}
		public override void DrawHighLight(Graphics g,int StartX,int StartY)
		{
			if(isNewTick!=0)return;

			if(CanResize())
			{
				for(int i=3;i<=5;i++)
				{
					Rectangle r=GetRectangleOfSizePort(i);
					r.Offset(StartX,StartY);
					g.FillRectangle(i==MouseOnSizePort?Brushes.Orange:Brushes.LightGreen,r);
					g.DrawRectangle(Pens.Green,r);
				}
			}
			if(!isMousePress)VPanel.Draw(g,StartX,StartY);
		}
		public override bool MouseDown1(int mX,int mY)
		{
			if(!MouseIsInside(mX,mY))
			{
				isHighLight=false;
				return false;
			}
			// A press on a port is handled by the port and starts no drag or resize.
			if(IPortListMouseDown(mX,mY))return true;

			if(myObjectList.MouseOnObject==this)
			{
				isMousePress=true;
				MouseSelectSizePort=MouseOnSizePort;
				Last_mX=mX;
				Last_mY=mY;
				BaseX=SX;
				BaseY=SY;
				BaseWidth=Width;
				BaseHeight=Height;
				if(MouseSelectSizePort==-1)myObjectList.ScanLocation(this);
				else myObjectList.ScanSize(this);
			}
			return true;
		}
		public override void MouseUp1(int mX,int mY)
		{
			if(isNewTick!=0)return;

			isMousePress=false;
			MouseSelectSizePort=-1;
		}
		public override int MouseMove1(int mX,int mY)
		{
			// 新添加的控件: SX,SY 中是抓取偏移, 首次移动时放到鼠标下并开始拖动
			if(isNewTick==MaxNewTick)
			{
				isNewTick--;
				isMousePress=true;
				// Example: a grab offset of 20,10 with the mouse at 300,200 places the control at
				// 280,190.
				SX=mX-SX;
				SY=mY-SY;
				BaseX=SX;
				BaseY=SY;
				Last_mX=mX;
				Last_mY=mY;
				myObjectList.ScanLocation(this);
				RefreshPanelLocation();
				return 2;
			}
			if(isNewTick>0)isNewTick--;

			// Once pressed, moves are followed even when the mouse leaves the control.
			if(!MouseIsInside(mX,mY) && !isMousePress)return 0;

			foreach(IPort p in IPortList)
			{
				if(p.isMouseInPort(mX,mY))myObjectList.MouseOnIPort=p;
			}
			if(!isMousePress)
			{
				MouseOnSizePort=GetNumberOfSizePort(mX,mY);
				return 1;
			}
			// Deltas come from the last mouse position, so the Base values accumulate raw movement
			// while SX, SY or Width, Height hold the snapped result.
			int dx=mX-Last_mX;
			int dy=mY-Last_mY;
			Last_mX=mX;
			Last_mY=mY;
			if(MouseSelectSizePort==-1)
			{
				BaseX+=dx;
				BaseY+=dy;
				int x=0,y=0;
				myObjectList.AutoSetLocation(this,ref x,ref y);
				SX=x;
				SY=y;
			}
			else
			{
				// 3 右边, 4 右下角, 5 下边
				if(MouseSelectSizePort!=5)BaseWidth=Math.Max(MinSize,BaseWidth+dx);
				if(MouseSelectSizePort!=3)BaseHeight=Math.Max(MinSize,BaseHeight+dy);
				int w=0,h=0;
				myObjectList.AutoSetSize(this,ref w,ref h);
				Width=w;
				Height=h;
				RefreshIPortList();
			}
			RefreshPanelLocation();
			return 2;
		}
		// 尺寸会被保存的控件才能缩放
		bool CanResize()
		{
			return isGUIControl() && GetControlType()!="MachineArm";
		}
		int GetNumberOfSizePort(int mX,int mY)
		{
			for(int i=3;CanResize() && i<=5;i++)
			{
				if(GetRectangleOfSizePort(i).Contains(mX,mY))return i;
			}
			return -1;
		}
		// 缩放手柄在控件内侧: 3 右边中点, 4 右下角, 5 下边中点
		Rectangle GetRectangleOfSizePort(int Index)
		{
			// Example: with SX 100 and Width 60, handles 3 and 4 start at x 151 and span 9 pixels
			// to the right edge.
			int x=Index==5?MidX-SizePadding/2:SX+Width-SizePadding;
			int y=Index==3?MidY-SizePadding/2:SY+Height-SizePadding;
			return new Rectangle(x,y,SizePadding,SizePadding);
		}
	}
}
