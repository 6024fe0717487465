/*
 * Five port directions, with NONE as the default zero value.
 */
namespace n_UserModule
{
	// 端口引线方向; 名称按原样写入模块文件
	public enum E_DirType
	{
		NONE,
		UP,
		DOWN,
		LEFT,
		RIGHT
	}
}
