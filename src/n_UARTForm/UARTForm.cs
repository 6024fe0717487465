/*
 * Serial terminal window. Run refreshes the port list and shows the form, and the button opens a
 * 9600-baud port or closes it. Received bytes are appended to the text box on the UI thread. Send
 * turns the text into UTF-8 bytes and passes them to the simulator through static delegates while
 * simulation runs, or otherwise to the open port. A close by the user only hides the form, so it
 * can be shown again.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace n_UARTForm
{
	//串口终端; 仿真时不打开串口, 收发经过主窗体的缓冲区
	public class UARTForm : Form
	{
		public delegate bool D_GetSimStatus();
		public delegate void D_SendData(byte b);
		public static D_GetSimStatus deleGetSimStatus;
		public static D_SendData deleSendData;
		
		public bool isOpen;
		SerialPort Port;
		ComboBox PortBox;
		Button OpenButton;
		TextBox RecBox, SendBox;
		
		public UARTForm()
		{
			Text = "串口终端";
			ClientSize = new Size(420, 300);
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 30;
			PortBox = new ComboBox();
			PortBox.Width = 120;
			OpenButton = NewButton(top, "打开串口", 130, Button打开串口Click);
			top.Controls.Add(PortBox);
			Panel bottom = new Panel();
			bottom.Dock = DockStyle.Bottom;
			bottom.Height = 30;
			SendBox = new TextBox();
			SendBox.Width = 300;
			bottom.Controls.Add(SendBox);
			AcceptButton = NewButton(bottom, "发送", 310, (s, e) => Send());
			RecBox = new TextBox();
			RecBox.Multiline = true;
			RecBox.ReadOnly = true;
			RecBox.ScrollBars = ScrollBars.Vertical;
			RecBox.Dock = DockStyle.Fill;
			Controls.Add(RecBox);
			Controls.Add(top);
			Controls.Add(bottom);
			FormClosing += (s, e) => { if(e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
		}
		
		static Button NewButton(Control p, string t, int x, EventHandler h)
		{
			Button b = new Button();
			b.Text = t;
			b.Left = x;
			b.Click += h;
			p.Controls.Add(b);
			return b;
		}
		
		public void Run()
		{
			PortBox.Items.Clear();
			PortBox.Items.AddRange(SerialPort.GetPortNames());
			Show();
			Activate();
		}
		
		//显示收到的一个字节
		public void AddByte(byte b)
		{
			// Each byte becomes the char with the same code, with no decoding across bytes.
			RecBox.AppendText(((char)b).ToString());
		}
		
		//打开或者关闭串口
		public void Button打开串口Click(object sender, EventArgs e)
		{
			if(isOpen) {
				Port.Close();
				isOpen = false;
				OpenButton.Text = "打开串口";
				return;
			}
			try {
				Port = new SerialPort(PortBox.Text, 9600);
				Port.Open();
			}
			catch(Exception ex) {
				MessageBox.Show("串口打开失败: " + ex.Message);
				return;
			}
			// DataReceived fires on a worker thread, so the bytes are read there and handed to
			// AddByte through BeginInvoke.
			Port.DataReceived += (s, ev) => {
				byte[] buf = new byte[Port.BytesToRead];
				Port.Read(buf, 0, buf.Length);
				BeginInvoke((Action)(() => { foreach(byte x in buf) AddByte(x); }));
			};
			isOpen = true;
			OpenButton.Text = "关闭串口";
		}
		
		void Send()
		{
			byte[] buf = Encoding.UTF8.GetBytes(SendBox.Text);
			// Simulation takes precedence over an open port, and deleSendData gets one byte per
			// call.
			if(deleGetSimStatus != null && deleGetSimStatus()) {
				foreach(byte b in buf) deleSendData(b);
			}
			else if(isOpen) {
				Port.Write(buf, 0, buf.Length);
			}
			else {
				MessageBox.Show("请先打开串口");
				return;
			}
			// The box is cleared only after a send.
			SendBox.Text = "";
		}
	}
}
