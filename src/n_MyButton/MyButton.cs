/*
 * Draws a clickable button as a filled rounded rectangle with its text at the top-left corner.
 * Mouse moves update the inherited isMouseOn flag, which switches drawing to the hover pens,
 * brushes and bold font. Presses and releases inside the bounds invoke MyMouseDown or MyMouseUp
 * with the button as sender.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyControl;
using n_Shape;
using n_MyPanel;
namespace n_MyButton{
public class MyButton : MyControl{
	public delegate void deleMouseDown(object sender);
	public delegate void deleMouseUp(object sender);
	public deleMouseDown	MyMouseDown;
	public deleMouseUp		MyMouseUp;

	public MyButton(MyPanel vowner) : base(vowner){
		Width	=40;
		Height	=20;
		
		FrameColor	=Color.DarkBlue;
		hFrameColor	=Color.Blue;
		
		BackColor	=Color.LightGray;
		hBackColor	=Color.White;
		
		ForeColor	=Color.Black;
		hForeColor	=Color.Blue;
		
	}

	public override void TextChanged(){
		
	}
	public override void KeyPress(char c){}

	public override void Draw(Graphics g,int StartX,int StartY){
		// The owning panel's position is added first and the control's own X/Y later, so X/Y stay
		// relative to the panel.
		StartX	+=owner.X;
		StartY	+=owner.Y;
		
		Brush b;
		Brush f;
		Pen p;
		Font F;
		
		if(isMouseOn){
			b	=hBackBrush;
			f	=hForeBrush;
			p	=hFramePen;
			F	=hFont;
		}
		else{
			b	=BackBrush;
			f	=ForeBrush;
			p	=FramePen;
			F	=Font;
		}
		
		
		Rectangle r=new Rectangle(StartX+X,StartY+Y,Width,Height);
		GraphicsPath gp=	Shape.CreateRoundedRectanglePath(r);
		
		g.FillPath	(b,gp);	//背景颜色
		g.DrawPath	(p,gp);	//边框颜色
		gp.Dispose();
		
		g.DrawString(Text,F,f,StartX+X,StartY+Y);
	}


	public override void MouseDown(int mX,int mY){
		// Presses outside the bounds are dropped here, so the caller need not hit-test before
		// forwarding.
		if(!MouseIsInside(mX,mY))return;
		
		if(MyMouseDown!=null){
			MyMouseDown(this);
		}
	}
	public override void MouseUp(int mX,int mY){
		if(!MouseIsInside(mX,mY))return;
		
		if(MyMouseUp!=null){
			MyMouseUp(this);
		}
	}
	public override void MouseMove(int mX,int mY){
		if(MouseIsInside(mX,mY)){
			isMouseOn	=true;
		}
		else{
			isMouseOn	=false;
		}
	}
}
}
