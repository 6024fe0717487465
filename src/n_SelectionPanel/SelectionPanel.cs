/*
 * Box selection of instruction blocks on an ImagePanel. MouseDown starts a drag in SELECT state,
 * and MouseMove moves the far corner only while selecting. MouseUp marks instructions fully inside
 * the box, then switches to CPMM if anything is selected, otherwise to NONE. Move shifts every
 * selected object, and Copy serializes selected instructions and their links into the static
 * CopyText. Paste adds that text back to the panel as new objects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_ImagePanel;
using n_MyObject;
using n_MyIns;
using n_CondiEndIns;
using n_ElseIns;
using n_GUIcoder;

namespace n_SelectionPanel
{
	//框选指令块: 右键拖出方框选中, 左键拖动空白处整体移动, Ctrl+C 复制, Ctrl+V 粘贴
	public class SelectionPanel
	{
		public enum OperationState { NONE, SELECT, CPMM }
		public OperationState SelectState;
		public bool ExistSelect;

		//复制的指令文本, 也可以粘贴到别的文件
		public static string CopyText;

		ImagePanel GPanel;
		/// <summary>
		/// X0,Y0 is where the drag began and X1,Y1 the latest point, in panel coordinates that Draw
		/// offsets by StartX and StartY.
		/// </summary>
		int X0, Y0, X1, Y1;
		Pen RectPen;

		public SelectionPanel(ImagePanel p)
		{
			GPanel = p;
			SelectState = OperationState.NONE;
			RectPen = new Pen(Color.SteelBlue, 1);
			RectPen.DashStyle = DashStyle.Dash;
		}
		public void MouseDown(int x, int y)
		{
			CancelSelect();
			SelectState = OperationState.SELECT;
			X0 = X1 = x;
			Y0 = Y1 = y;
		}
		public bool MouseMove(int x, int y)
		{
			if (SelectState != OperationState.SELECT) return false;
			X1 = x;
			Y1 = y;
			return true;
		}
		//选中方框内的指令; 条件块总是和它的否则块、结束块一起选中
		public void MouseUp()
		{
			MyObject[] ml = GPanel.myModuleList.ModuleList;
			foreach (MyObject o in ml) {
				if (o is MyIns && GetRect().Contains(new Rectangle(o.SX, o.SY, o.Width, o.Height))) o.isSelect = true;
			}
			// Two passes let a mark set by a later entry in the first pass reach linked blocks in
			// the second. An end block and its start end up sharing selection, and an else block,
			// its start and its end are all selected if any one is.
			for (int k = 0; k < 2; k++) {
				foreach (MyObject o in ml) {
					if (o is CondiEndIns c && c.InsStart != null) c.isSelect = c.InsStart.isSelect |= c.isSelect;
					if (o is ElseIns e) e.isSelect = e.InsStart.isSelect = e.InsEnd.isSelect |= e.isSelect | e.InsStart.isSelect;
				}
			}
			ExistSelect = false;
			foreach (MyObject o in ml) ExistSelect |= o != null && o.isSelect;
			SelectState = ExistSelect ? OperationState.CPMM : OperationState.NONE;
		}
		public void Move(int dx, int dy)
		{
			foreach (MyObject o in GPanel.myModuleList.ModuleList) {
				if (o != null && o.isSelect) {
					o.SX += dx;
					o.SY += dy;
				}
			}
		}
		public void CancelSelect()
		{
			foreach (MyObject o in GPanel.myModuleList.ModuleList) {
				if (o != null) o.isSelect = false;
			}
			ExistSelect = false;
			SelectState = OperationState.NONE;
		}
		//指向未选中指令的链接在粘贴时找不到对象, 成为空链接
		public void Copy()
		{
			string t = "", l = "";
			foreach (MyObject o in GPanel.myModuleList.ModuleList) {
				if (o is MyIns && o.isSelect) {
					t += GUIcoder.SaveIns(o);
					l += GUIcoder.SaveInsLink((MyIns)o);
				}
			}
			// All instruction lines come before all link lines, between start and end marker
			// lines. With nothing selected, CopyText keeps its previous value.
			if (t != "") CopyText = "//[配置信息开始],\n" + t + l + "//[配置信息结束],\n";
		}
		public void Paste()
		{
			if (CopyText == null) return;
			CancelSelect();
			GUIcoder.AddTextToGPanel(GPanel, CopyText);
		}
		public void Draw(Graphics g, int StartX, int StartY)
		{
			if (SelectState != OperationState.SELECT) return;
			Rectangle r = GetRect();
			g.DrawRectangle(RectPen, StartX + r.X, StartY + r.Y, r.Width, r.Height);
		}
		Rectangle GetRect()
		{
			// Min and max normalize a drag in any direction, so from (50,40) to (10,20) gives X
			// 10, Y 20, width 40 and height 20.
			return Rectangle.FromLTRB(Math.Min(X0, X1), Math.Min(Y0, Y1), Math.Max(X0, X1), Math.Max(Y0, Y1));
		}
	}
}
