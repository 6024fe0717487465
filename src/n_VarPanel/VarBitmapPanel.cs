/*
 * Shows the property panel for a bitmap or font variable and keeps its preview image in step with
 * its stored `Value`. The constructor first renders `myImage` from `Value` through the lattice or
 * font editor, then adds controls for the name, deletion, storage location and editing. The name
 * box renames the variable on the canvas after validation. The edit button reopens the matching
 * editor, which writes the new size and data back through ref parameters, and the owner is then
 * resized to the new image.
 */
using System;
using System.Drawing;
using n_MyPanel;
using n_MyButton;
using n_MyTextBox;
using n_MyLabel;
using n_GVar;
using n_Debug;
using System.Windows.Forms;


namespace n_VarPanel
{
	//----------------------------------------------------------------------------
	// 说明: 变量对话框
	//----------------------------------------------------------------------------
	public class VarBitmapPanel:MyPanel
	{
	//------------------------------------------------------------------------
	// 成员关系
	//------------------------------------------------------------------------
		private GVar owner;
		public MyTextBox NameTextBox;		// 名称
		public MyButton NameButton;			// 名称
		public MyButton DeleteButton;		// 删除组件
		public MyButton EditButton;			// 修改变量值
		public MyButton StoreTypeButton;	// 修改变量存放的内存位置
		public MyLabel MyLabelType;			// 变量的类型
	//------------------------------------------------------------------------
	// 函数
	//------------------------------------------------------------------------
	// 构造函数 & 析构函数
	//------------------------------------------------------------------------
		public VarBitmapPanel(GVar v)
		{
			owner=v;
			// "bitmap" renders through `LatticeBox` and "font" through `FontBox`; any other type
			// leaves `myImage` as it is.
			if(owner.VarType=="bitmap")
			{
				owner.myImage=G.LatticeBox.GetBitmap(owner.BitmapWidth,owner.BitmapHeight,owner.Value);
			}
			else if(owner.VarType=="font")
			{
				owner.myImage=G.FontBox.GetBitmap(owner.BitmapWidth,owner.BitmapHeight,owner.Value);
			}

			BackBrush=new SolidBrush(Color.FromArgb(200,140,130,120));
	//------------------------------------------------------------------------
	// 名称文本框
	//------------------------------------------------------------------------
			NameTextBox=new MyTextBox(this,owner.Name);
			NameTextBox.isName=true;
			NameTextBox.X=5;
			NameTextBox.Y=5;
			NameTextBox.Width=100;
			NameTextBox.MyTextChanged+=new MyTextBox.deleTextChanged(NameTextBoxTextChanged);
			AddControl(NameTextBox);
	//------------------------------------------------------------------------
	// 删除按钮
	//------------------------------------------------------------------------
			DeleteButton=new MyButton(this);
			DeleteButton.AutoSize=true;
			DeleteButton.Text="删除";
			DeleteButton.X=5;
			DeleteButton.Y=40;
			DeleteButton.MyMouseDown+=new MyButton.deleMouseDown(DeleteButtonMouseDown);
			AddControl(DeleteButton);
	//------------------------------------------------------------------------
	// 修改变量存放地点按钮
	//------------------------------------------------------------------------
			StoreTypeButton=new MyButton(this);
			StoreTypeButton.AutoSize=true;
			StoreTypeButton.Text="存放位置";
			StoreTypeButton.X=50;
			StoreTypeButton.Y=40;
			StoreTypeButton.MyMouseDown+=new MyButton.deleMouseDown(StoreTypeButtonMouseDown);
			AddControl(StoreTypeButton);
			// The storage-location button is shown only for int32 and bool variables.
			if(owner.VarType=="int32"||owner.VarType=="bool")
			{
				StoreTypeButton.Visible=true;
			}
			else
			{
				StoreTypeButton.Visible=false;
			}
	//------------------------------------------------------------------------
	// 修改值按钮
	//------------------------------------------------------------------------
			EditButton=new MyButton(this);
			EditButton.AutoSize=true;
			EditButton.Text="编辑";
			EditButton.X=110;
			EditButton.Y=40;
			EditButton.MyMouseDown+=new MyButton.deleMouseDown(EditButtonMouseDown);
			AddControl(EditButton);
			// The edit button is visible only for constant variables.
			EditButton.Visible=owner.isConst;
	//------------------------------------------------------------------------
	// 变量类型
	//------------------------------------------------------------------------
			MyLabelType=new MyLabel(this,"类型:"+owner.VarType);
			MyLabelType.X=110;
			MyLabelType.Y=5;
			AddControl(MyLabelType);
	//------------------------------------------------------------------------
			Width=250;
			Height=80;
		}
	//########################################################################
	//------------------------------------------------
		private void NameTextBoxTextChanged(object sender)
		{
	//------------------------------------------------
			if(NameTextBox.Text!="")
			{
				// Same checks as the module rename: non-empty, unused, no leading digit, no space
				// or tab. Rejected names return without changing `owner.Name`. A valid name is
				// passed to `RenameVar` together with the old one.
				string s1=owner.Name;
				string s2=NameTextBox.Text;
				if(G.CGPanel.myModuleList.NameisUsed(s2))
					return;
				if(s2[0]>='0' && s2[0]<='9')
				{
					MessageBox.Show("组件名称不能以纯数字开始");
					Warning.ErrorMessage="组件名称不能以纯数字开始";
					return;
				}
				if(s2.IndexOf(' ')!=-1||s2.IndexOf('\t')!=-1)
				{
					Warning.ErrorMessage="变量名称中出现了空格或者制表符: "+s2;
					return;
				}
				owner.Name=s2;
				G.CGPanel.RenameVar(s1,s2);
			}
	//------------------------------------------------
		}
	//------------------------------------------------
		private void DeleteButtonMouseDown(object sender)
		{
			if(MessageBox.Show("您确定删除当前组件吗?","组件删除确认",MessageBoxButtons.OKCancel)==DialogResult.OK)
			{
				owner.Remove();
			}
		}
	//------------------------------------------------
		private void StoreTypeButtonMouseDown(object sender)	// 修改变量存放地点
		{
			string res=G.extendEXPBox.Run("?memory");
			if(res!=null)
			{
				// The part of the reply after the first space is kept. A reply containing "默认"
				// clears `StoreType`; otherwise spaces become dots, so "p q r" is stored as "q.r".
				res=res.Remove(0,res.IndexOf(' ')+1);
				if(res.IndexOf("默认")!=-1)
				{
					owner.StoreType="";
				}
				else
				{
					owner.StoreType=res.Replace(' ','.');
				}
			}
		}
	//------------------------------------------------
		private void EditButtonMouseDown(object sender)
		{
			// The editor writes width, height and value straight into the owner's fields through
			// ref, and returns whether anything changed. Only "bitmap" uses the lattice editor;
			// every other type takes the font editor path.
			bool refresh;
			if(owner.VarType=="bitmap")
			{
				refresh=G.LatticeBox.RunBitmap(owner.Value, ref owner.BitmapWidth, ref owner.BitmapHeight, ref owner.Value);
				if(refresh)
				{
					// The bitmap path takes the editor's own back image, while the font path
					// renders the image again. In both paths the variable's size follows the
					// image, and the panel position is then refreshed.
					owner.myImage=G.LatticeBox.MPanel.back;
					owner.Width=owner.myImage.Width;
					owner.Height=owner.myImage.Height;
					owner.RefreshPanelLocation();
				}
			}
			else
			{
				refresh=G.FontBox.RunBitmap(owner.Value, ref owner.BitmapWidth, ref owner.BitmapHeight, ref owner.Value);
				if(refresh)
				{
					owner.myImage=G.FontBox.GetBitmap(owner.BitmapWidth,owner.BitmapHeight,owner.Value);
					owner.Width=owner.myImage.Width;
					owner.Height=owner.myImage.Height;
					owner.RefreshPanelLocation();
				}
			}
		}
	//------------------------------------------------
	}
}
