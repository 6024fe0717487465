//[配置信息开始],
//[组件文件] board.M,
//[语言列表] c,
//[组件名称] board 主控板,
//[模块型号] MEGA328,
//[仿真类型] 1,
//[元素子项] function_void OS_init OS_init,
//[元素子项] function_void OS_ClearWatchDog OS_ClearWatchDog,
//[配置信息结束],

//主控板: 每个端口是一个引脚单元, 模块的 driver.端口 绑定到这里
//D0_DIR 方向(1为输出), D0_OUT 输出, D0_IN 输入, PWM 占空比
public unit D2 { public link bit D0_DIR -> #.DDRD.2; public link bit D0_OUT -> #.PORTD.2; public link bit D0_IN -> #.PIND.2; }
public unit D3 { public link bit D0_DIR -> #.DDRD.3; public link bit D0_OUT -> #.PORTD.3; public link bit D0_IN -> #.PIND.3; public link uint8 PWM -> #.OCR2B; }
public unit D4 { public link bit D0_DIR -> #.DDRD.4; public link bit D0_OUT -> #.PORTD.4; public link bit D0_IN -> #.PIND.4; }
public unit D5 { public link bit D0_DIR -> #.DDRD.5; public link bit D0_OUT -> #.PORTD.5; public link bit D0_IN -> #.PIND.5; public link uint8 PWM -> #.OCR0B; }
public unit D6 { public link bit D0_DIR -> #.DDRD.6; public link bit D0_OUT -> #.PORTD.6; public link bit D0_IN -> #.PIND.6; public link uint8 PWM -> #.OCR0A; }
public unit D7 { public link bit D0_DIR -> #.DDRD.7; public link bit D0_OUT -> #.PORTD.7; public link bit D0_IN -> #.PIND.7; }
public unit D8 { public link bit D0_DIR -> #.DDRB.0; public link bit D0_OUT -> #.PORTB.0; public link bit D0_IN -> #.PINB.0; }
public unit D9 { public link bit D0_DIR -> #.DDRB.1; public link bit D0_OUT -> #.PORTB.1; public link bit D0_IN -> #.PINB.1; public link uint8 PWM -> #.OCR1AL; }
public unit A0 { public link bit D0_DIR -> #.DDRC.0; public link bit D0_OUT -> #.PORTC.0; public link bit D0_IN -> #.PINC.0; }
public unit A1 { public link bit D0_DIR -> #.DDRC.1; public link bit D0_OUT -> #.PORTC.1; public link bit D0_IN -> #.PINC.1; }
public unit A2 { public link bit D0_DIR -> #.DDRC.2; public link bit D0_OUT -> #.PORTC.2; public link bit D0_IN -> #.PINC.2; }

//定时器0和2为快速PWM, 看门狗约0.5秒
public void OS_init()
{
	#.TCCR0A = 0x03;
	#.TCCR0B = 0x03;
	#.TCCR2A = 0x03;
	#.TCCR2B = 0x04;
	#.WDTCSR = 0x18;
	#.WDTCSR = 0x0D;
}
public void OS_ClearWatchDog()
{
	#asm "WDR"
}
