namespace n_CMusicForm
{
	//串口音乐窗口, 串口的打开和关闭与串口终端相同
	public class CMusicForm : n_UARTForm.UARTForm
	{
	}
}
