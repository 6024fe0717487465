/*
 * For example, screen point (0, -10) gives R 10 and angle 90, and GetXY with angle 90 and R 10
 * gives about (0, 10).
 */
using System;

namespace n_RA
{
	// 直角坐标与极坐标互换, 角度单位为度; GetR 按屏幕坐标(Y向下)取角, GetXY 给出Y向上的坐标
	public static class RA
	{
		public static float GetR(out float Angle,float X,float Y)
		{
			Angle=(float)(Math.Atan2(-Y,X)*180/Math.PI);
			return (float)Math.Sqrt(X*X+Y*Y);
		}
		public static void GetXY(out float X,out float Y,float Angle,float R)
		{
			double a=Angle*Math.PI/180;
			X=(float)(R*Math.Cos(a));
			Y=(float)(R*Math.Sin(a));
		}
	}
}
