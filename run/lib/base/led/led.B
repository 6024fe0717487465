//[配置信息开始],
//[组件文件] led.M,
//[语言列表] c,
//[组件名称] LED 指示灯,
//[仿真类型] 1,
//[元素子项] function_void OS_init OS_init,
//[元素子项] function_void on 点亮,
//[元素子项] function_void off 熄灭,
//[元素子项] function_void toggle 反转,
//[配置信息结束],

unit driver
{
	public link unit D {}
	public uint16 ID;
}
public void OS_init()
{
	driver.D.D0_DIR = 1;
	driver.D.D0_OUT = 0;
}
public void 点亮()
{
	driver.D.D0_OUT = 1;
}
public void 熄灭()
{
	driver.D.D0_OUT = 0;
}
public void 反转()
{
	driver.D.D0_OUT = !driver.D.D0_OUT;
}
