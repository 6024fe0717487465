/*
 * One simulated part on a hardware module, configured from a text line by SetValue and tied to one
 * entry of the module's DataList. It is drawn scaled by the module's CScale around the module
 * centre. Buttons set their data to 1 on press and to 0 on release or when dragged off. Serial
 * parts call the shared static deleOpenUart hook when clicked, if it is set.
 */
using System;
using System.Drawing;
using n_HardModule;

namespace n_SimulateObj
{
	//模块上的一个仿真部件, 模块文件中的一行: [Simulate] #类型,数据序号,X,Y,宽,高
	//X,Y 相对模块中心, 单位为模块原图的像素; 部件读写模块的 DataList[数据序号]
	//类型: 0 指示灯(数据不为0时以SetColor的颜色点亮), 101 按键(按下为1), 103 串口(点击打开串口终端)
	public class SimulateObj
	{
		public delegate void D_OpenUart();
		public delegate void D_PortValue(int d);
		public delegate int D_PortRead();
		//仿真程序与串口终端之间的通道
		public static D_OpenUart deleOpenUart;
		public static D_PortValue delePortValue;
		public static D_PortRead delePortRead;
		
		public int SimType;
		public int DataIndex;
		HardModule Owner;
		Rectangle R;
		Color LightColor = Color.Red;
		bool isPress;
		
		public SimulateObj(HardModule o)
		{
			Owner = o;
		}
		
		public void SetValue(string Line)
		{
			// For example, #101,2,-10,-5,20,10 makes a button on DataList[2] whose 20x10 box
			// starts 10 left of and 5 above the centre.
			string[] s = Line.Remove(0, 1).Split(',');	//'#'
			SimType = int.Parse(s[0]);
			DataIndex = int.Parse(s[1]);
			R = new Rectangle(int.Parse(s[2]), int.Parse(s[3]), int.Parse(s[4]), int.Parse(s[5]));
		}
		
		public void SetColor(int c)
		{
			// Alpha is forced to 255, so 0x00FF00 gives opaque green.
			LightColor = Color.FromArgb(255, Color.FromArgb(c));
		}
		
		//(x,y) 为模块中心在画面上的位置
		public void Draw(Graphics g, int x, int y)
		{
			float k = Owner.CScale;
			// For example, box (-10,-5,20,10) at k 2 around (100,100) is drawn from (80,90) at
			// 40x20.
			RectangleF r = new RectangleF(x + R.X * k, y + R.Y * k, R.Width * k, R.Height * k);
			int v = Owner.DataList[DataIndex];
			if(SimType == 0) {
				g.FillEllipse(new SolidBrush(LightColor), r);
			}
			else {
				g.FillRectangle(v != 0 ? Brushes.OrangeRed : Brushes.SlateGray, r);
				g.DrawRectangle(Pens.White, r.X, r.Y, r.Width, r.Height);
			}
		}
		
		bool Inside(int x, int y)
		{
			float k = Owner.CScale;
			return x >= R.X * k && x <= R.Right * k && y >= R.Y * k && y <= R.Bottom * k;
		}
		
		//(x,y) 相对模块中心; 返回是否点在部件上
		public bool UserMouseDown(int x, int y)
		{
			// Types below 101, such as lights, never take the mouse.
			if(SimType < 101 || !Inside(x, y)) return false;
			if(SimType == 101) {
				isPress = true;
				Owner.DataList[DataIndex] = 1;
			}
			if(SimType == 103 && deleOpenUart != null) deleOpenUart();
			return true;
		}
		
		//按键被拖出部件时松开
		public void UserMouseMove(int x, int y)
		{
			// A held button is released as soon as the pointer leaves it, before the mouse button
			// goes up.
			if(isPress && !Inside(x, y)) UserMouseUp();
		}
		
		public void UserMouseUp()
		{
			if(!isPress) return;
			isPress = false;
			Owner.DataList[DataIndex] = 0;
		}
		
		public void Close()
		{
			isPress = false;
		}
	}
}
