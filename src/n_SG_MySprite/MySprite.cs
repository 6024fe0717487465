using n_SG_MyControl;

namespace n_SG_MySprite
{
	// 精灵控件: ExtendValue 为 ValueSet 格式的参数 (RolX, RolY, FowardAngle, Bounce)
	public class MySprite : MyControl
	{
		public string ExtendValue="";
		public int DL_EageHitType;
	}
}
