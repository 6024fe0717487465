/*
 * Main window of the design platform: it hosts three panels (design, digital sample, factory) that
 * the tab labels swap in and out, opens project files into a GFilePanel inside the design panel,
 * and wires that panel's header buttons back to its own file commands. The constructor also sets
 * static delegates on ControlCenter, SimulateObj and UARTForm, so simulation and serial windows
 * call into this form. Bytes from the UART window go through SendData into a ring buffer that the
 * simulation drains with PortRead, while simulated output goes back through PortValue. The
 * constructor stores the start file name, and the Load handler then opens it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using n_OS;

namespace v_GForm
{	
	public class GForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Panel of the currently open file; null until the first OpenFile, and replaced on every
		/// later open.
		/// </summary>
		private n_GFilePanel.GFilePanel myGFilePanel;
		n_SimPanel.SimPanel SPanel;
		
		private string AFileName;
		/// <summary>
		/// Ring buffer shared by SendData (writes at CIndex) and PortRead (reads at RIndex); it is
		/// empty when the two indexes are equal.
		/// </summary>
		private static byte[] PortBuffer;
		private int CIndex;
		private int RIndex;
		
		//移动边界大小,这个范围内的可以移动
		private const int MovePadding = 5;
		
		//窗体边界的大小,拉窗体时需要用到这个
		private const int TopPadding = 5;
		private const int LeftPadding = 5;
		private const int RightPadding = 5;
		private const int BottomPadding = 5;
		
		//单片机拥有最大缓存区
		private const int MaxLength = 500;
		
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The delegates are static, so the most recently constructed GForm receives all simulation
		/// and UART callbacks.
		/// </summary>
		public GForm(string StartFileName)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			n_ControlCenter.ControlCenter.deleUseSerialPort = UseSerialPort;
			
			n_SimulateObj.SimulateObj.deleOpenUart = OpenUart;
			n_SimulateObj.SimulateObj.delePortValue = PortValue;
			n_SimulateObj.SimulateObj.delePortRead = PortRead;
			
			n_UARTForm.UARTForm.deleGetSimStatus = GetSimStatus;
			n_UARTForm.UARTForm.deleSendData = SendData;
			
			PortBuffer = new byte[MaxLength];
			CIndex = 0;
			RIndex = 0;
			
			AFileName = StartFileName;
			if(AFileName == null){
				AFileName = n_StartFile.StartFile.SFile;
			}
			U.U.CPForm = new n_ClearChipForm.ClearChipForm();
			
			// Each content panel fills panel3 when it is the one added there by a tab click.
			panelDesign.Dock = DockStyle.Fill;
			panelDigital.Dock = DockStyle.Fill;
			panelFact.Dock = DockStyle.Fill;
			
			SPanel = G.SimBox.SPanel;
			panelDigital.Controls.Add(SPanel);
		}
		protected void WndProc0(ref Message m)
		{
			//以下内容是移动窗体用的
            
			if (m.Msg == 0x0085) {
				
			}else if (m.Msg == 0x0083) {
				
			}else if (m.Msg == 0x0086) {// 这个消息是激活窗体的
				if (m.WParam == (IntPtr)0){
					//窗体失去焦点的情况
					m.Result = (IntPtr)1;
				}
			}else if (m.Msg == 0x0084) {// 这个消息是窗体移动的
				// Point(int) takes X from the low 16 bits and Y from the high 16 bits, and both
				// are compared with the form's screen-based Left, Top, Right and Bottom.
				Point vPoint = new Point((int)m.LParam);
				int x = vPoint.X;
				int y = vPoint.Y;
				// Corners are tested before edges, so a point near two edges gets the corner code:
				// with Left=100 and Top=50, the point (103,52) passes x<=105 and y<=55 and yields
				// 13.
				if (x <= Left + MovePadding && y <= Top + MovePadding) {
					m.Result = (IntPtr)13;
					// topLeft
				} else if (x >= Right - MovePadding && y <= Top + MovePadding) {
					m.Result = (IntPtr)14;
					// topRight
				} else if (x >= Right - MovePadding && y >= Bottom - MovePadding) {
					m.Result = (IntPtr)17;
					// bottomRight
				} else if (x <= Left + MovePadding && y >= Bottom - MovePadding) {
					m.Result = (IntPtr)16;
					// bottomLeft
				} else if (x <= Left + MovePadding) {
					m.Result = (IntPtr)10;
					// left
				} else if (y <= Top + MovePadding) {
					m.Result = (IntPtr)12;
					// top
				} else if (x >= Right - MovePadding) {
					m.Result = (IntPtr)11;
					// right
				} else if (y >= Bottom - MovePadding) {
					m.Result = (IntPtr)15;
					// bottom
				} else {
					m.Result = (IntPtr)2; // always in client area
				}
			}else{
				base.WndProc(ref m);
			}
		}
		
		/// <summary>
		/// The settings window is created once and reused on later calls.
		/// </summary>
		void Setting()
		{
			if(U.U.SysBox == null){
				U.U.SysBox = new n_SysForm.SysForm();
			}
			
			U.U.SysBox.Run();
		}
		
		void OpenFile()
		{
			// A non-empty ExtMes blocks opening existing files; NewFile and SaveAsFile are not
			// gated here.
			if(n_MainSystemData.SystemData.ExtMes != ""){
					//比赛时不允许打开已有文件
				System.Windows.Forms.MessageBox.Show("比赛版本不允许打开已有的程序文件");
				return;
			}
			
			OpenFileDialog dlg = new OpenFileDialog();
			
			dlg.Filter = n_CCode.CCode.Filter;
			
			dlg.Title = "请选择文件";
			// The dialog starts in the current file's folder unless the open code is still the
			// start file.
			if(!G.ccode.isStartFile)
				dlg.InitialDirectory = G.ccode.FilePath;
			if (dlg.ShowDialog() == DialogResult.OK) {
				OpenFile(false,dlg.FileName);
			}
		}
		void NewFile()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = n_CCode.CCode.Filter;
			dlg.Title = "保存文件";
			dlg.FileName = n_CCode.CCode.GetLinkboyFileName();
			
			if (dlg.ShowDialog() == DialogResult.OK) {
				string NewName = dlg.FileName;
				// The extension check ignores case, so "demo" becomes "demo." plus OS.LinkboyFile,
				// while a name already ending in it is kept as is.
				if(!NewName.ToLower().EndsWith("."+OS.LinkboyFile)){
					NewName = NewName+"."+OS.LinkboyFile;
				}
				// The new project starts as a copy of the start file; the dialog has confirmed an overwrite.
				System.IO.File.Copy(n_StartFile.StartFile.SFile,NewName,true);
				OpenFile(false,NewName);
			}
		}
		
		void SaveAsFile()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = n_CCode.CCode.Filter;
			dlg.Title = "文件另存为...";
			dlg.FileName =n_CCode.CCode.GetLinkboyFileName();;
			
			if (dlg.ShowDialog() == DialogResult.OK) {
				string NewName = dlg.FileName;
				
				if(!NewName.ToLower().EndsWith("."+OS.LinkboyFile)){
					NewName = NewName+"."+OS.LinkboyFile;
				}
				
				// The GUI text is rebuilt from the panel before saving, so the saved file holds
				// the user text followed by the current graphical state.
				G.ccode.GUItext = myGFilePanel.GPanel.VarToText();
				G.ccode.SetCode( G.ccode.UserText+G.ccode.GUItext);
				
				VIO.SaveTextFile(NewName,G.ccode.GetCode());
				// IgnoreSave is true because the content was just written, so the old file closes
				// without a save prompt.
				OpenFile(true,NewName);
				
				MessageBox.Show("当前文档已经关闭, 其内容已经另存为新文档, 您现在编辑的文档为另存后的文档:"+NewName,"文档编辑提示");
			}
		}
		
		void ToolBox()
		{
			if(U.U.ToolBox == null){
				U.U.ToolBox = new n_IToolForm.ToolForm();
			}
			
			U.U.ToolBox.Run();
		}
		
		void OpenUart()
		{
			if(U.U.UARTBox == null){
				U.U.UARTBox = new n_UARTForm.UARTForm();
			}
			
			U.U.UARTBox.Run();
		}
		
		
		/// <summary>
		/// Only the low 8 bits survive the cast, so 300 becomes 44; UARTBox must already exist.
		/// </summary>
		void PortValue(int d)
		{
			U.U.UARTBox.AddByte((byte)d);
		}
		/// <summary>
		/// Simulation is stopped before the panel is asked to close, and a refusal from TryClose
		/// keeps the form open.
		/// </summary>
		void GFormFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(G.SimulateMode) n_ControlCenter.ControlCenter.StopSim();
			
			if(myGFilePanel!=null){
				if(!myGFilePanel.TryClose()){
					e.Cancel = true;
				}
			}
		}
		
		public void OpenFile(bool IgnoreSave,string FileName)
		{
			if(myGFilePanel!= null){
				// If the user cancels TryClose, the current file stays open and nothing changes.
				// With IgnoreSave the old panel is closed too, without the save prompt.
				if(IgnoreSave) myGFilePanel.ccode.isChanged = false;
				if(!myGFilePanel.TryClose())
					return;
				panelDesign.Controls.Remove(myGFilePanel);
				
			}
			// The start file is never added to the recent-files list.
			if(FileName != n_StartFile.StartFile.SFile){
				n_LaterFilesManager.LaterFilesManager.AddFile(FileName);
			}
			
			// The new panel is sized from the form and published as G.CGPanel, which other code
			// reads as the current graphics panel.
			myGFilePanel = new n_GFilePanel.GFilePanel(FileName,this.Width,this.Height);
			G.CGPanel = myGFilePanel.GPanel;
			
			// Null arguments are passed just to make the header lay itself out once for the new
			// size.
			G.CGPanel.GHead.SizeChanged(null,null);
			myGFilePanel.GPanel.GHead.Setting = Setting;
			myGFilePanel.GPanel.GHead.DeleNewFile = NewFile;
			myGFilePanel.GPanel.GHead.DeleOpenFile = OpenFile;
			myGFilePanel.GPanel.GHead.DeleSaveAsFile = SaveAsFile;
			myGFilePanel.GPanel.GHead.DeleToolBox = ToolBox;
			
			myGFilePanel.GPanel.GHead.TargetForm = this;
			
			myGFilePanel.GPanel.STip.OpenFile = d_OpenFile;
			
			// Clear, not Remove, so the design panel holds only the new file panel.
			panelDesign.Controls.Clear();
			panelDesign.Controls.Add(myGFilePanel);
			G.CGPanel.Invalidate();
			
			
			// Simulation is stopped so it does not keep running against the previous file.
			if(G.SimulateMode) n_ControlCenter.ControlCenter.StopSim();
			
		}
		/// <summary>
		/// Open handler given to STip; after opening, it points the code's path at
		/// AppState.StartFileName when one is set.
		/// </summary>
		void d_OpenFile(bool IgnoreSave,string FileName)
		{
			OpenFile(IgnoreSave,FileName);
			// When AppState.StartFileName is set, the code is no longer treated as the start file and
			// takes its path from that name.
			if(AppState.StartFileName != null){
				G.ccode.isStartFile = false;
				G.ccode.PathAndName = AppState.StartFileName;
				G.ccode.GetFileNameAndPath();
			}
		}
		
		/// <summary>
		/// For each serial window, it creates the window if it is missing, and when that window
		/// reports isOpen it calls its open-port click handler. Any exception stops the remaining
		/// steps and only shows a message.
		/// </summary>
		void UseSerialPort()
		{
			try{
				if(U.U.UARTBox == null){
					U.U.UARTBox = new n_UARTForm.UARTForm();
				}
				if(U.U.UARTBox.isOpen){
					U.U.UARTBox.Button打开串口Click(null,null);
				}
				
				if(U.U.CWaveBox == null){
					U.U.CWaveBox = new n_CWaveForm.CWaveForm();
				}
				if(U.U.CWaveBox.isOpen){
					U.U.CWaveBox.Button打开串口Click(null,null);
				}
				if(U.U.CMusicBox == null){
					U.U.CMusicBox = new n_CMusicForm.CMusicForm();
				}
				if(U.U.CMusicBox.isOpen){
					U.U.CMusicBox.Button打开串口Click(null,null);
				}
			}catch{
				MessageBox.Show("初始化串口控件类时遇到了一点问题, 暂不影响您使用, 但建议您向我们反馈此问题, 以便后续改进");
			}
		}
		/// <summary>
		/// Only the graphics panel is repainted; layout follows docking.
		/// </summary>
		void GFormResize(object sender, System.EventArgs e)
		{
			if(myGFilePanel!=null)
				myGFilePanel.GPanel.Invalidate();
		}
		
		bool GetSimStatus()
		{
			return G.SimulateMode;
		}
		
		void SendData(byte b)
		{
			// Unread bytes sit between RIndex and CIndex; the index wraps at MaxLength, so a write
			// at 499 lands in slot 499 and the next one in slot 0. When full (MaxLength-1 unread
			// bytes) the new byte is dropped, so CIndex never catches up with RIndex.
			if((CIndex + 1) % MaxLength == RIndex)
				return;
			PortBuffer[CIndex] = b;
			CIndex++;
			CIndex %= MaxLength;
		}
		
		/// <summary>
		/// It returns -1 when empty, otherwise a value from 0 to 255, so callers can tell "no data"
		/// from a zero byte.
		/// </summary>
		int PortRead()
		{
			if(RIndex == CIndex)
				return -1;
			byte ret = PortBuffer[RIndex];
			RIndex++;
			RIndex %= MaxLength;
			return ret;
		}
		
		/// <summary>
		/// In the competition build (ExtMes non-empty), any requested file other than the start
		/// file is replaced by the start file, with a notice.
		/// </summary>
		void GFormLoad(object sender, System.EventArgs e)
		{
			if(AFileName != null){
				if(n_MainSystemData.SystemData.ExtMes != ""){
					//比赛时不允许打开已有文件
					if(AFileName != n_StartFile.StartFile.SFile){
						AFileName = n_StartFile.StartFile.SFile;
						System.Windows.Forms.MessageBox.Show("比赛版本不允许打开已有的程序文件");
					}
				}
				
				OpenFile(true,AFileName);
			}
			if(n_MainSystemData.SystemData.ShowNewVersion){
				U.U.VersionBox = new n_VersionForm.VersionForm();
				U.U.VersionBox.Show();
			}
		}
		
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panelFact;
		private System.Windows.Forms.Panel panelDigital;
		private System.Windows.Forms.Label label数字样品;
		private System.Windows.Forms.Label label专家系统;
		private System.Windows.Forms.Label label智能工厂;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panelDesign;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Tab switch: panel3 is cleared and only the chosen panel is added back. The other panels
		/// stay referenced by their fields, so they can be re-added later.
		/// </summary>
		void Label专家系统Click(object sender, System.EventArgs e)
		{
			panelDesign.Visible = true;
			panelDigital.Visible = false;
			panelFact.Visible = false;
			
			panel3.Controls.Clear();
			panel3.Controls.Add(panelDesign);
		}
		
		void Label数字样品Click(object sender, System.EventArgs e)
		{
			panelDesign.Visible = false;
			panelDigital.Visible = true;
			panelFact.Visible = false;
			
			panel3.Controls.Clear();
			panel3.Controls.Add(panelDigital);
			
			// The sample panel is recalculated and focused each time this tab is shown, so it
			// receives keyboard input.
			SPanel.ResetCal();
			SPanel.Focus();
		}
		
		void Label智能工厂Click(object sender, System.EventArgs e)
		{
			panelDesign.Visible = false;
			panelDigital.Visible = false;
			panelFact.Visible = true;
			panel3.Controls.Clear();
			panel3.Controls.Add(panelFact);
		}

		// 清理所有正在使用的资源。
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on explicit disposal, not from a finalizer.
			if( disposing ){
				if (components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label智能工厂 = new System.Windows.Forms.Label();
			this.label专家系统 = new System.Windows.Forms.Label();
			this.label数字样品 = new System.Windows.Forms.Label();
			this.panelDesign = new System.Windows.Forms.Panel();
			this.panelDigital = new System.Windows.Forms.Panel();
			this.panelFact = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.SlateGray;
			this.panel1.Controls.Add(this.label3);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(859, 49);
			this.panel1.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.LightGray;
			this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label3.Font = new System.Drawing.Font("微软雅黑", 15F);
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(859, 49);
			this.label3.TabIndex = 1;
			this.label3.Text = "物联网产品原型 智能设计平台";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panel2.Controls.Add(this.label智能工厂);
			this.panel2.Controls.Add(this.label专家系统);
			this.panel2.Controls.Add(this.label数字样品);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 49);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(859, 49);
			this.panel2.TabIndex = 2;
			// 
			// label智能工厂
			// 
			this.label智能工厂.BackColor = System.Drawing.Color.LightSalmon;
			this.label智能工厂.Dock = System.Windows.Forms.DockStyle.Right;
			this.label智能工厂.Font = new System.Drawing.Font("微软雅黑", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label智能工厂.Location = new System.Drawing.Point(600, 0);
			this.label智能工厂.Name = "label智能工厂";
			this.label智能工厂.Size = new System.Drawing.Size(259, 49);
			this.label智能工厂.TabIndex = 2;
			this.label智能工厂.Text = "智慧工厂";
			this.label智能工厂.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label智能工厂.Click += new System.EventHandler(this.Label智能工厂Click);
			// 
			// label专家系统
			// 
			this.label专家系统.BackColor = System.Drawing.Color.LimeGreen;
			this.label专家系统.Font = new System.Drawing.Font("微软雅黑", 15F);
			this.label专家系统.Location = new System.Drawing.Point(0, 0);
			this.label专家系统.Name = "label专家系统";
			this.label专家系统.Size = new System.Drawing.Size(248, 49);
			this.label专家系统.TabIndex = 0;
			this.label专家系统.Text = "智能专家系统";
			this.label专家系统.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label专家系统.Click += new System.EventHandler(this.Label专家系统Click);
			// 
			// label数字样品
			// 
			this.label数字样品.BackColor = System.Drawing.Color.CornflowerBlue;
			this.label数字样品.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label数字样品.Font = new System.Drawing.Font("微软雅黑", 15F);
			this.label数字样品.Location = new System.Drawing.Point(0, 0);
			this.label数字样品.Name = "label数字样品";
			this.label数字样品.Size = new System.Drawing.Size(859, 49);
			this.label数字样品.TabIndex = 1;
			this.label数字样品.Text = "数字化样品";
			this.label数字样品.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label数字样品.Click += new System.EventHandler(this.Label数字样品Click);
			// 
			// panelDesign
			// 
			this.panelDesign.BackColor = System.Drawing.Color.DarkSeaGreen;
			this.panelDesign.Location = new System.Drawing.Point(17, 36);
			this.panelDesign.Name = "panelDesign";
			this.panelDesign.Size = new System.Drawing.Size(243, 207);
			this.panelDesign.TabIndex = 3;
			this.panelDesign.Visible = false;
			// 
			// panelDigital
			// 
			this.panelDigital.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panelDigital.Location = new System.Drawing.Point(286, 79);
			this.panelDigital.Name = "panelDigital";
			this.panelDigital.Size = new System.Drawing.Size(243, 207);
			this.panelDigital.TabIndex = 4;
			this.panelDigital.Visible = false;
			// 
			// panelFact
			// 
			this.panelFact.BackColor = System.Drawing.Color.Salmon;
			this.panelFact.Location = new System.Drawing.Point(570, 89);
			this.panelFact.Name = "panelFact";
			this.panelFact.Size = new System.Drawing.Size(243, 207);
			this.panelFact.TabIndex = 5;
			this.panelFact.Visible = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panelFact);
			this.panel3.Controls.Add(this.panelDesign);
			this.panel3.Controls.Add(this.panelDigital);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 98);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(859, 380);
			this.panel3.TabIndex = 6;
			// 
			// GForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.Silver;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(859, 478);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.ForeColor = System.Drawing.Color.Black;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "GForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "物联网产品原型 智能设计平台";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GFormFormClosing);
			this.Load += new System.EventHandler(this.GFormLoad);
			this.Resize += new System.EventHandler(this.GFormResize);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
