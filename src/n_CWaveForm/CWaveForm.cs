namespace n_CWaveForm
{
	//串口波形窗口, 串口的打开和关闭与串口终端相同
	public class CWaveForm : n_UARTForm.UARTForm
	{
	}
}
