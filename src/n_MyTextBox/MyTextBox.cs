/*
 * Implements a single-line text input drawn as a plain rectangle that takes keyboard focus through
 * the static MyControl.FocusObject slot. A click inside selects all the text and starts a 300 ms
 * timer that toggles a highlight flag and repaints G.CGPanel, giving a blinking frame and a prompt
 * box beside the field. KeyPress replaces the selection or appends, applies the isName or isNumber
 * filters and reassigns Text, which raises MyTextChanged on every edit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using n_CharType;
using n_MyControl;
using n_Shape;
using n_MyPanel;

namespace n_MyTextBox{
public class MyTextBox : MyControl{
	public delegate void deleTextChanged(object sender);
	public deleTextChanged	MyTextChanged;
	System.Windows.Forms.Timer t;
	
	
	int	SelectStart;
	int	SelectLength;
	bool	isFocusHighLight;
	Font	MessageTextFont;
	
	public bool	isName;
	public bool	isNumber;

	void TimerTick(object sender, EventArgs e){
		// The timer stops itself once focus moves elsewhere, so blinking lasts only while this box
		// is focused.
		if(FocusObject==this){
			isFocusHighLight	=!isFocusHighLight;
		}
		else{
			isFocusHighLight	=false;
			t.Enabled			=false;
		}
		G.CGPanel.Invalidate();
	}
	
	public MyTextBox(MyPanel vowner,string vText) : base(vowner){
		MessageTextFont	=new Font("宋体",15,FontStyle.Bold);

		
		
		ForeColor	=Color.Black;
		hForeColor	=Color.Black;
		FrameColor	=Color.Gray;
		hFrameColor	=Color.Black;
		hBackColor	=Color.White;
		BackColor	=Color.LightGray;
		
		AutoSize	=false;
		
		
		// Silences TextChanged for the initial text, so MyTextChanged does not fire during
		// construction.
		ignoreTextChanged=true;
		Text		=vText;
		
		isName		=false;
		isNumber	=false;
		
		SelectStart	=0;
		SelectLength	=0;
		isFocusHighLight=false;

		
		t=new System.Windows.Forms.Timer();
		t.Interval	=300;
		t.Enabled	=false;
		t.Tick	+=new EventHandler(this.TimerTick);
	}

	public override void TextChanged(){
		if(MyTextChanged!=null){
			MyTextChanged(this);
		}
	}

	
	public override void KeyPress(char c){
		string s;
		string tail;
		// The text is split into the part before the selection and the part after it. Example:
		// "abcd", start 1, length 2 gives s="a", tail="d".
		if(SelectStart==this.Text.Length){
			s		=this.Text;
			tail	="";
		}
		else{
			s		=this.Text.Remove(SelectStart);
			tail	=this.Text.Remove(0,SelectStart+SelectLength);
		}

		
		// Backspace deletes the last character before the selection; with the whole text selected
		// s is empty, so the text is simply cleared.
		if(c==8){
			if(s.Length!=0){
				s=s.Remove(s.Length-1,1);
			}
		}
		else if(c=='\r'){
			// Enter drops focus but Text is still reassigned below, so MyTextChanged fires once
			// more with the same text.
			FocusObject	=null;
		}
		else if(c>=' '){
			if(isName==true){
				if(!CharType.isLetterOrNumber(c))return;
			}
			if(isNumber==true){
				if(!CharType.isLetterOrNumber(c) && (c!='-' && c!='.'))return;
			}
			
			s+=c;
		}
		// Example: after a click on "abc" (start 0, length 3), typing x gives s="", tail="" and
		// Text "x" with start 1; typing y then takes the end-of-text branch and gives "xy".
		this.Text		=s+tail;
		SelectStart		=this.Text.Length;
		SelectLength	=0;
	}

	public override void Draw(Graphics g,int StartX,int StartY){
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
		F=Font;
		
		
		if(MyControl.FocusObject==this){
			b=Brushes.Gray;
		}
		
		if(isFocusHighLight){
			p	=Pens.OrangeRed;
			b	=Brushes.White;
		}
		
		
		
		
		Rectangle r=new Rectangle(StartX+X,StartY+Y,Width,Height);
		
		g.FillRectangle(b,StartX+X,StartY+Y,Width,Height);	//背景颜色
		g.DrawRectangle(p,StartX+X,StartY+Y,Width,Height);	//边框颜色
		
		// SelectStart is 0 only from the click until a key leaves some text, so the prompt box
		// shows while the whole text is still selected.
		if(SelectStart==0 && MyControl.FocusObject==this){
			if(isFocusHighLight){
				g.DrawString(
					this.Text,
					F,
					Brushes.OrangeRed,
					StartX+X,
					StartY+Y+5
				);

				// The prompt box sits 30 px right of the field, starts one field height above it,
				// and is 150 px wide and three heights tall.
				g.FillRectangle(
					Brushes.White,
					StartX+X+Width+30,
					StartY+Y-(Height),
					150,
					Height*3
				);
				g.DrawRectangle(
					Pens.OrangeRed,
					StartX+X+Width+30,
					StartY+Y-(Height),
					150,
					Height*3
				);
				g.DrawString(
					"请通过键盘输入信息",
					F,
					Brushes.OrangeRed,
					StartX+X+Width+40,
					StartY+Y+5
				);
			}
			else{
				g.DrawString(this.Text,F,Brushes.WhiteSmoke,StartX+X,StartY+Y+5);
			}
		}
		else{
			g.DrawString(this.Text,F,f,StartX+X,StartY+Y+5);
		}
	}

	public override void MouseDown(int mX,int mY){
		if(!MouseIsInside(mX,mY))return;
		
		MyControl.FocusObject=this;
		
		SelectStart		=0;
		SelectLength		=this.Text.Length;
		t.Enabled		=true;
	}
	public override void MouseUp(int mX,int mY){}
	public override void MouseMove(int mX,int mY){
		if(MouseIsInside(mX,mY)){
			isMouseOn=true;
		}
		else{
			isMouseOn=false;
		}
	}
}
}
