//[配置信息开始],
//[组件文件] buzzer.M,
//[语言列表] c,
//[组件名称] BUZZER 蜂鸣器,
//[仿真类型] 1,
//[元素子项] function_void OS_init OS_init,
//[元素子项] function_void beep 鸣叫,
//[元素子项] function_void stop 停止,
//[配置信息结束],

unit driver
{
	public link unit S {}
	public uint16 ID;
}
public void OS_init()
{
	driver.S.D0_DIR = 1;
	driver.S.PWM = 0;
}
//端口输出一半占空比的方波
public void 鸣叫()
{
	driver.S.PWM = 128;
}
public void 停止()
{
	driver.S.PWM = 0;
}
