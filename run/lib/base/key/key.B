//[配置信息开始],
//[组件文件] key.M,
//[语言列表] c,
//[组件名称] KEY 按键,
//[仿真类型] 1,
//[元素子项] event pressed 按下时,
//[元素子项] event released 松开时,
//[元素子项] var_bool down 已按下,
//[元素子项] function_void OS_init OS_init,
//[元素子项] function_void OS_run OS_run,
//[配置信息结束],

unit driver
{
	public link unit K {}
	public uint16 ID;
}
public const uint16 OS_time = 10;
public uint8 OS_EventFlag;
public bool 已按下;

public void OS_init()
{
	driver.K.D0_DIR = 0;
	driver.K.D0_OUT = 1;
	已按下 = false;
}
//每10毫秒读一次端口(按下为低电平), 按下和松开各置一个事件位
public void OS_run()
{
	bool d = driver.K.D0_IN == 0;
	if( d == 已按下 ) {
		return;
	}
	已按下 = d;
	if( d ) {
		OS_EventFlag.0(bit) = 1;
	}
	else {
		OS_EventFlag.1(bit) = 1;
	}
}
