using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using n_ImageEditPanel;
namespace n_ImageEditForm
{
	public class Form1 : Form
	{
		ImageEditPanel EditPanel;
		NumericUpDown PenWBox, RolBox;
		string FilePath;
		
		public Form1(string path)
		{
			Text = "ImageEdit";
			ClientSize = new Size(1000, 600);
			EditPanel = new ImageEditPanel(this, ClientSize.Width, ClientSize.Height);
			EditPanel.CommonEvent = t => { if(t == 1) RolBox.Enabled = false; };
			// 画布不能取得焦点, 滚轮由窗体收到后转给画布
			MouseWheel += (s, e) => {
				Point p = EditPanel.PointToClient(Cursor.Position);
				EditPanel.UserMouseWheel(p.X, p.Y, e.Delta);
			};
			
			ToolStrip ts = new ToolStrip();
			AddButton(ts, "打开", (s, e) => {
				OpenFileDialog d = new OpenFileDialog();
				if(d.ShowDialog() == DialogResult.OK) Open(d.FileName);
			});
			AddButton(ts, "保存", (s, e) => Save());
			ToolStripComboBox tool = new ToolStripComboBox();
			tool.DropDownStyle = ComboBoxStyle.DropDownList;
			tool.Items.AddRange(new object[] { "无", "填充", "画笔" });
			tool.SelectedIndexChanged += (s, e) => EditPanel.Flag = tool.SelectedIndex;
			tool.SelectedIndex = 0;
			ts.Items.Add(tool);
			AddButton(ts, "颜色", (s, e) => {
				ColorDialog d = new ColorDialog();
				if(d.ShowDialog() == DialogResult.OK) SetColor(d.Color);
			});
			AddButton(ts, "透明", (s, e) => SetColor(Color.Transparent));
			PenWBox = AddNum(ts, "大小", 1, 200, 1, v => { EditPanel.PenW = v; EditPanel.RefreshPen(); });
			AddButton(ts, "圆笔", (s, e) => { EditPanel.isRoundPen = ((ToolStripButton)s).Checked; EditPanel.RefreshPen(); }).CheckOnClick = true;
			AddButton(ts, "连线", (s, e) => EditPanel.AutoLine = ((ToolStripButton)s).Checked).CheckOnClick = true;
			AddNum(ts, "容差", 0, 255, 0, v => EditPanel.RC_H = v);
			RolBox = AddNum(ts, "角度", -180, 180, 0, v => EditPanel.Rol(v));
			AddButton(ts, "左右翻转", (s, e) => EditPanel.SwapX());
			AddButton(ts, "上下翻转", (s, e) => EditPanel.SwapY());
			AddButton(ts, "撤销", (s, e) => EditPanel.Undo());
			
			// 先加画布, 后加的工具条先停靠, 画布填满其余部分
			Controls.Add(EditPanel);
			Controls.Add(ts);
			
			if(path != null) Open(path);
			else EditPanel.SetImage(new Bitmap(64, 64));
		}
		
		// 右键按住时滚轮改变笔宽, 每格一级
		public void ChangeEraseSize(int delta)
		{
			PenWBox.Value = Math.Max(PenWBox.Minimum, Math.Min(PenWBox.Maximum, PenWBox.Value + Math.Sign(delta)));
		}
		
		// 读入 32 位副本, 文件不被锁住, 可存回原处
		void Open(string path)
		{
			using(Image img = Image.FromFile(path)) EditPanel.SetImage(new Bitmap(img));
			// 撤销只退回本图片的修改, 之前图片的快照清掉
			Array.Clear(EditPanel.UndoList, 0, EditPanel.UndoList.Length);
			FilePath = path;
			Text = "ImageEdit - " + path;
			EditPanel.isRol = false;
			RolBox.Enabled = true;
			EditPanel.Invalidate();
		}
		
		void Save()
		{
			if(FilePath == null) {
				SaveFileDialog d = new SaveFileDialog();
				d.Filter = "PNG|*.png";
				if(d.ShowDialog() != DialogResult.OK) return;
				FilePath = d.FileName;
			}
			EditPanel.BackBitmap.Save(FilePath, ImageFormat.Png);
		}
		
		void SetColor(Color c)
		{
			EditPanel.PenColor = c;
			EditPanel.RefreshPen();
		}
		
		static ToolStripButton AddButton(ToolStrip ts, string text, EventHandler click)
		{
			ToolStripButton b = new ToolStripButton(text);
			b.Click += click;
			ts.Items.Add(b);
			return b;
		}
		
		static NumericUpDown AddNum(ToolStrip ts, string text, int min, int max, int v, Action<int> set)
		{
			NumericUpDown n = new NumericUpDown();
			n.Minimum = min;
			n.Maximum = max;
			n.Value = v;
			n.MinimumSize = new Size(50, 0);
			n.ValueChanged += (s, e) => set((int)n.Value);
			ts.Items.Add(new ToolStripLabel(text));
			ts.Items.Add(new ToolStripControlHost(n));
			return n;
		}
	}
}
