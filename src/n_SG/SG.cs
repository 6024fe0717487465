using System.Drawing;

namespace n_SG
{
	//画布的绘图对象: ImagePanel 每次绘制前指向当前的 Graphics
	public static class SG
	{
		public static Graphics g;

		//绕点(x,y)旋转 angle 度, 调用者用 Save/Restore 恢复
		public static void Rotate(float x, float y, float angle)
		{
			g.TranslateTransform(x, y);
			g.RotateTransform(angle);
			g.TranslateTransform(-x, -y);
		}
	}
}
