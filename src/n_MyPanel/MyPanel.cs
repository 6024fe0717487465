/*
 * Draws a rounded panel holding child controls and routes mouse events to them, subtracting X and
 * Y to give panel-relative coordinates. Subclasses add controls through AddControl. Hidden
 * controls are neither drawn nor given events.
 */
using System.Collections.Generic;
using System.Drawing;
using n_MyControl;
using n_Shape;

namespace n_MyPanel
{
	//----------------------------------------------------------------------------
	// 说明: 对象右侧的扩展面板, 承载 MyControl 控件; 控件坐标相对于面板
	//----------------------------------------------------------------------------
	public class MyPanel
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;
		public bool Visible;
		protected Brush BackBrush;
		List<MyControl> ControlList;

		public MyPanel()
		{
			Visible=true;
			BackBrush=Brushes.Gray;
			ControlList=new List<MyControl>();
		}
		protected void AddControl(MyControl c)
		{
			ControlList.Add(c);
		}
		public void Draw(Graphics g,int StartX,int StartY)
		{
			if(!Visible)return;
			g.FillPath(BackBrush,Shape.CreateRoundedRectanglePath(new Rectangle(StartX+X,StartY+Y,Width,Height)));
			foreach(MyControl c in ControlList)
			{
				if(c.Visible)c.Draw(g,StartX,StartY);
			}
		}
		public bool MouseIsInside(int mX,int mY)
		{
			// Edges count as inside, so the hit area is Width + 1 by Height + 1 pixels.
			return mX>=X && mX<=X+Width && mY>=Y && mY<=Y+Height;
		}
		// 返回真表示点击落在面板上, 已被处理
		public bool MouseDown(int mX,int mY)
		{
			if(!Visible || !MouseIsInside(mX,mY))return false;
			foreach(MyControl c in ControlList)
			{
				// Every visible control receives the press, whether or not the mouse is over it,
				// and the click is claimed whenever it lands on a visible panel.
				if(c.Visible)c.MouseDown(mX-X,mY-Y);
			}
			return true;
		}
		public void MouseUp(int mX,int mY)
		{
			// Release goes to the controls even when the panel is hidden or the mouse is outside,
			// so a press can end anywhere.
			foreach(MyControl c in ControlList)
			{
				if(c.Visible)c.MouseUp(mX-X,mY-Y);
			}
		}
		// 所有控件都收到移动消息, 以便鼠标离开时清除悬停状态
		public bool MouseMove(int mX,int mY)
		{
			foreach(MyControl c in ControlList)
			{
				if(c.Visible)c.MouseMove(mX-X,mY-Y);
			}
			return Visible && MouseIsInside(mX,mY);
		}
	}
}
