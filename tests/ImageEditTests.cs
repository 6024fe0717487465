/*
 * Tests the picture editor on a 20x20 white PNG with a red 4x4 square. Open saves that picture,
 * loads it in Form1, picks a tool by combo index and clicks 透明; toolbar buttons are pressed by
 * their labels. Mouse calls Control's protected handlers with picture pixels turned into panel
 * points. Results are read from BackBitmap or from the saved file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using n_ImageEditForm;
using n_ImageEditPanel;
using Xunit;

public class ImageEditTests
{
	// 20x20 white picture with a red 4x4 square at (8,8), opened by Form1 as the editor does
	static Form1 Open(string file, int tool, out ImageEditPanel p)
	{
		using(Bitmap b = new Bitmap(20, 20)) {
			using(Graphics g = Graphics.FromImage(b)) { g.Clear(Color.White); g.FillRectangle(Brushes.Red, 8, 8, 4, 4); }
			b.Save(file);
		}
		Form1 f = new Form1(file);
		p = f.Controls.OfType<ImageEditPanel>().Single();
		// Index 1 is used for filling and 2 for erasing, as the test names show.
		f.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripComboBox>().Single().SelectedIndex = tool;
		Click(f, "透明");
		return f;
	}
	static void Click(Form1 f, string text) =>
		f.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single(b => b.Text == text).PerformClick();
	// mouse event on bitmap pixel (x,y); the picture sits centred at scale 1
	static void Mouse(ImageEditPanel p, string on, MouseButtons bt, int x, int y) =>
		typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] {
			new MouseEventArgs(bt, 1, x + (p.Width - 20) / 2, y + (p.Height - 20) / 2, 0) });
	static string Tmp() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");

	[Fact]
	public void FillToTransparentThenSaveReadsBack()
	{
		string file = Tmp();
		using(Form1 f = Open(file, 1, out ImageEditPanel p)) {
			// A fill from the corner clears the white area; the red square stays, as pixel (9,9)
			// shows.
			Mouse(p, "OnMouseDown", MouseButtons.Left, 0, 0);
			Click(f, "保存");
		}
		using(Bitmap b = new Bitmap(file)) {
			Assert.Equal(0, b.GetPixel(0, 0).A);
			Assert.Equal(0, b.GetPixel(19, 19).A);
			Assert.Equal(Color.Red.ToArgb(), b.GetPixel(9, 9).ToArgb());
		}
	}

	[Fact]
	public void EraserSizedByWheelMirrorThenUndo()
	{
		using(Form1 f = Open(Tmp(), 2, out ImageEditPanel p)) {
			// wheel with the right button held: pen 1 -> 3
			Mouse(p, "OnMouseDown", MouseButtons.Right, 0, 0);
			p.UserMouseWheel(0, 0, 120);
			p.UserMouseWheel(0, 0, 120);
			Mouse(p, "OnMouseUp", MouseButtons.Right, 0, 0);
			// A 3-pixel eraser at (5,5) reaches (4,6) but not (7,5).
			Mouse(p, "OnMouseDown", MouseButtons.Left, 5, 5);
			Assert.Equal(0, p.BackBitmap.GetPixel(4, 6).A);
			Assert.Equal(255, p.BackBitmap.GetPixel(7, 5).A);
			// Mirroring across width 20 maps x to 19 - x, so column 5 moves to 14.
			Click(f, "左右翻转");
			Assert.Equal(0, p.BackBitmap.GetPixel(14, 5).A);
			Click(f, "撤销");
			Assert.Equal(Color.White.ToArgb(), p.BackBitmap.GetPixel(5, 5).ToArgb());
			Assert.Equal(Color.White.ToArgb(), p.BackBitmap.GetPixel(14, 5).ToArgb());
		}
	}

	[Fact]
	public void UndoStopsAtTheOldestKeptSnapshot()
	{
		using(Form1 f = Open(Tmp(), 2, out ImageEditPanel p)) {
			// 35 clicks erase pixels 0..34 row by row; 40 undos go back only as far as undo keeps
			for(int k = 0; k < 35; k++) Mouse(p, "OnMouseDown", MouseButtons.Left, k % 20, k / 20);
			for(int k = 0; k < 40; k++) Click(f, "撤销");
			// (0,0) is still erased while (0,1) is restored, so the oldest kept snapshot comes
			// after click 0 and no later than click 20.
			Assert.Equal(0, p.BackBitmap.GetPixel(0, 0).A);
			Assert.Equal(255, p.BackBitmap.GetPixel(0, 1).A);
		}
	}

	// 打开 of another picture through the file dialog; 撤销 then keeps it and brings back no snapshot of the earlier one
	[Fact]
	public void UndoAfterOpenKeepsTheOpenedPicture()
	{
		string other = Tmp();
		using(Bitmap b = new Bitmap(10, 6)) {
			using(Graphics g = Graphics.FromImage(b)) g.Clear(Color.Blue);
			b.Save(other);
		}
		using(Form1 f = Open(Tmp(), 1, out ImageEditPanel p)) {
			Mouse(p, "OnMouseDown", MouseButtons.Left, 0, 0);
			// The 打开 file dialog is modal; the timer types the path into its editable combo box
			// and accepts.
			var t = new Timer { Interval = 100 };
			t.Tick += (s, e) => { foreach(Form d in Application.OpenForms.Cast<Form>().Where(d => d.Modal).ToList()) {
				d.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = other;
				((Button)d.AcceptButton).PerformClick(); } };
			t.Start();
			Click(f, "打开");
			t.Dispose();
			// The fill was made before opening, so undo here must not return to the 20x20 picture.
			Click(f, "撤销");
			Assert.Equal(10, p.BackBitmap.Width);
			Assert.Equal(Color.Blue.ToArgb(), p.BackBitmap.GetPixel(0, 0).ToArgb());
		}
	}

	[Fact]
	public void PanelPaintsBeforeAPictureIsSet()
	{
		// Passes when ShowImage draws with no picture set and does not throw.
		using(ImageEditPanel p = new ImageEditPanel(null, 100, 100))
		using(Bitmap b = new Bitmap(100, 100))
		using(Graphics g = Graphics.FromImage(b))
			p.ShowImage(g);
	}
}
