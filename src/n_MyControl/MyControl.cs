/*
 * Holds the shared state of the custom controls painted onto a MyPanel: position, size, text,
 * visibility, three free message fields and the normal and hover drawing tools, leaving drawing
 * and input to subclasses. Setting a color property builds the matching pen or brush at once.
 * Setting Text can resize the control and then calls the subclass's TextChanged. isMouseOn raises
 * the enter and leave delegates on changes, and FocusObject is one static slot naming the control
 * that has keyboard focus.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyPanel;
using n_GUIset;
using n_Shape;

namespace n_MyControl{
public abstract class MyControl{
	public static MyControl	FocusObject;
	public int	X;
	public int	Y;
	public int	Width;
	public int	Height;
	public bool	AutoSize;

	public bool	ignoreTextChanged;
	string	vvText;
	public string Text{
		get{
			return vvText;
		}
		set{
			vvText	=value;
			
			if(AutoSize){
				// Width is measured with the bold hover font, so hovered text still fits; AutoSize
				// must already be true when Text is assigned, because the width is computed only
				// here.
				Width	=(int)GUIset.mg.MeasureString(vvText,hFont).Width;
			}
			
			//这里为什么要屏蔽TextChanged()呢？
			//因为有时候是程序需要给控件的Text重新赋值，并不是要触发TextChanged的动作发生
			if(ignoreTextChanged){
				// The flag silences just one assignment and is cleared here, so each silent
				// assignment must set it again.
				ignoreTextChanged	=false;
			}
			else{
				TextChanged();
			}
		}
	}
	
	
	public bool	Visible;

	
	
	public int	iMes;
	public string	sMes;
	public bool		bMes;
	
	
	Color	vvFrameColor;
	protected Pen	FramePen;
	public Color FrameColor{
		set{
			// Frame colors drop any alpha and are fully opaque, unlike the back and fore colors,
			// which take Opacity as alpha.
			vvFrameColor=Color.FromArgb(value.R,value.G,value.B);
			FramePen=new Pen(vvFrameColor);
		}
	}	

	Color	vvhFrameColor;
	protected Pen	hFramePen;
	public Color hFrameColor{
		set{
			vvhFrameColor	=Color.FromArgb(value.R,value.G,value.B);
			hFramePen		=new Pen(vvhFrameColor);
		}
	}	


	Color	vvBackColor;
	protected SolidBrush	BackBrush;
	public Color BackColor{
		set{
			vvBackColor=Color.FromArgb(Opacity,value.R,value.G,value.B);
			BackBrush	=new SolidBrush(vvBackColor);
		}
	}	

	Color	vvhBackColor;
	protected SolidBrush	hBackBrush;
	public Color hBackColor{
		set{
			vvhBackColor=Color.FromArgb(Opacity,value.R,value.G,value.B);
			hBackBrush	=new SolidBrush(vvhBackColor);
		}
	}	


	Color	vvForeColor;
	protected SolidBrush	ForeBrush;
	public Color ForeColor{
		set{
			vvForeColor=Color.FromArgb(Opacity,value.R,value.G,value.B);
			ForeBrush	=new SolidBrush(vvForeColor);
		}
	}
	
	Color	vvhForeColor;
	protected SolidBrush	hForeBrush;
	public Color hForeColor{
		set{
			vvhForeColor=Color.FromArgb(Opacity,value.R,value.G,value.B);
			hForeBrush	=new SolidBrush(vvhForeColor);
		}
	}

	
	
	protected MyPanel	owner;
	public abstract void TextChanged();
	public abstract void KeyPress(char c);
	public abstract void Draw(Graphics g,int StartX,int StartY);
	public abstract void MouseDown(int mX,int mY);
	public abstract void MouseUp(int mX,int mY);
	public abstract void MouseMove(int mX,int mY);
	
	public delegate void deleMouseEnter(object sender);
	public delegate void deleMouseLeave(object sender);
	public deleMouseEnter	MyMouseEnter;
	public deleMouseLeave	MyMouseLeave;
	
	
	
	
	bool vvisMouseOn;
	public bool isMouseOn{
		get{
			return vvisMouseOn;
		}
		set{
			// Handlers run before the new value is stored and only on a real change; setting the
			// same value twice fires nothing.
			if(vvisMouseOn==true && value==false){	//变成false时的事件
				if(MyMouseLeave!=null){
					MyMouseLeave(this);
				}
			}
			if(vvisMouseOn==false && value==true){	//变成true时的事件
				if(MyMouseEnter!=null){
					MyMouseEnter(this);
				}
			}
			vvisMouseOn	=value;
		}
	}

	
	protected Font	Font;
	protected Font	hFont;
	int				Opacity;	//不透明度
	
	public MyControl(MyPanel vowner){
		owner	=vowner;
		
		// Opacity must be assigned before the color setters below, which read it as alpha; 190 of
		// 255 makes fills partly see-through.
		Opacity		=190;
		Visible		=true;
		Text		="";
		X			=0;
		Y			=0;
		Width		=50;
		Height		=25;
		iMes		=0;
		sMes		=null;
		bMes		=false;
		AutoSize	=false;
		ignoreTextChanged	=false;
		isMouseOn	=false;

		Font		=new Font("微软雅黑",10);
		hFont		=new Font("微软雅黑",10,FontStyle.Bold);
		
		FrameColor	=Color.Gray;
		hFrameColor	=Color.White;
		
		BackColor	=Color.Gray;
		hBackColor	=Color.DarkGray;
		
		ForeColor	=Color.Black;
		hForeColor	=Color.DarkBlue;
		
	}
	
	public bool MouseIsInside(int mX,int mY){
		// Edges are inclusive: with X=5 and Width=40, every mX from 5 through 45 counts as inside.
		if(mX>=X && mX<=(X+Width) && mY>=Y && mY<=(Y+Height)){
			return true;
		}
		return false;
	}

}
}
