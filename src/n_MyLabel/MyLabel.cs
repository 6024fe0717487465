/*
 * Draws a text-only label with no frame or fill, while mouse moves still update isMouseOn so the
 * inherited enter and leave delegates fire.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyControl;
using n_Shape;
using n_MyPanel;
namespace n_MyLabel{
public class MyLabel : MyControl{
	public MyLabel(MyPanel vowner,string vText):base(vowner){
		BackColor	=Color.Green;
		Text		=vText;
	}
	public override void TextChanged(){}
	public override void KeyPress(char c){}

	public override void Draw(Graphics g,int StartX,int StartY){
		StartX		+=owner.X;
		StartY		+=owner.Y;
		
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
		
		// These assignments replace the hover choice above, so the label looks the same whether or
		// not the mouse is over it.
		b	=BackBrush;
		f	=ForeBrush;
		p	=FramePen;
		F	=Font;
		
		Rectangle r=new Rectangle(StartX+X,StartY+Y,Width,Height);
		GraphicsPath gp=	Shape.CreateRoundedRectanglePath(r);
		gp.Dispose();
		
		g.DrawString(Text,F,f,StartX+X,StartY+Y);
	}


	public override void MouseDown(int mX,int mY){
		if(!MouseIsInside(mX,mY))return;
	}
	public override void MouseUp(int mX,int mY){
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
