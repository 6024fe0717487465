/*
 * Shows the property panel for a note, with a delete button and an edit button on a fixed 114×80
 * panel. Delete asks for confirmation before calling `owner.Remove()`. Edit opens the note editor
 * with the current value; a non-null result replaces the value, and the note's height is then
 * recomputed.
 */
using System.Drawing;
using n_MyPanel;
using n_MyButton;
using n_MyTextBox;
using n_MyLabel;
using n_GVar;
using System.Windows.Forms;


using n_GNote;

namespace n_NotePanel
{
	//----------------------------------------------------------------------------
	// 说明: 备注对话框
	//----------------------------------------------------------------------------
	public class NotePanel:MyPanel
	{
	//------------------------------------------------------------------------
	// 成员关系
	//------------------------------------------------------------------------
		private GNote owner;
		public MyTextBox NameTextBox;		// 名称
		public MyButton NameButton;			// 名称
		public MyButton DeleteButton;		// 删除组件
		public MyButton EditButton;			// 修改变量值
		public MyLabel MyLabelType;			// 变量的类型
	//------------------------------------------------------------------------
		public NotePanel(GNote v)
		{
			owner=v;
			BackBrush=new SolidBrush(Color.FromArgb(200,120,140,120));
	//------------------------------------------------------------------------
	// 删除按钮
	//------------------------------------------------------------------------
			DeleteButton=new MyButton(this);
			DeleteButton.Text="删除";
			DeleteButton.X=5;
			DeleteButton.Y=40;
			DeleteButton.MyMouseDown+=new MyButton.deleMouseDown(DeleteButtonMouseDown);
			AddControl(DeleteButton);
	//------------------------------------------------------------------------
	// 修改值按钮
	//------------------------------------------------------------------------
			EditButton=new MyButton(this);
			EditButton.Text="编辑";
			EditButton.X=70;
			EditButton.Y=40;
			EditButton.MyMouseDown+=new MyButton.deleMouseDown(EditButtonMouseDown);
			AddControl(EditButton);
			Width=114;
			Height=80;
	//------------------------------------------------------------------------
		}
	//########################################################################
	//------------------------------------------------
		private void NameTextBoxTextChanged(object sender)
		{
	//------------------------------------------------
			if(NameTextBox.Text!="")
			{
				// Empty text is ignored, so the note keeps its last non-empty name.
				owner.Name=NameTextBox.Text;
			}
	//------------------------------------------------
		}
	//------------------------------------------------
		private void DeleteButtonMouseDown(object sender)	// 删除组件
		{
			if(MessageBox.Show("您确定删除当前组件吗?","组件删除确认",MessageBoxButtons.OKCancel)==DialogResult.OK)
			{
				owner.Remove();
			}
		}
		private void EditButtonMouseDown(object sender)	// 结束编辑
		{
			// A null result means the editor was cancelled, so nothing changes. `RefreshHeight`
			// must follow the value change so the height matches the new text.
			string s=G.NoteBox.Run(owner.Value);
			if(s!=null)
			{
				owner.Value=s;
				owner.RefreshHeight();
			}
		}
	}
}
