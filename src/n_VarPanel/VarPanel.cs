/*
 * Builds the editing panel for one GVar: a name text box, a type label, and delete,
 * storage-location and edit buttons laid out in two rows within a 250 by 100 area. Each control's
 * delegate is wired to a handler that validates input or opens a dialog and writes the result back
 * to the GVar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using n_GUIset;
using n_MyButton;
using n_MyLabel;
using n_MyPanel;
using n_MyTextBox;

namespace n_VarPanel{
public class VarPanel : MyPanel {
	
	
	public MyTextBox	NameTextBox;
	public MyButton		NameButton;
	public MyButton		DeleteButton;
	public MyButton		EditButton;
	public MyButton		StoreTypeButton;
	
	public MyLabel		MyLabelType;
	n_GVar.GVar owner;
	
	public VarPanel(n_GVar.GVar v) : base(){
		owner	=v;
		BackBrush	=new SolidBrush(Color.FromArgb(200,120,140,120));

		
		//---1---
		NameTextBox	=new MyTextBox(this,owner.Name);
		NameTextBox.isName	=true;
		
		NameTextBox.X	=5;
		NameTextBox.Y	=5;
		NameTextBox.Width	=100;
		NameTextBox.MyTextChanged	+=new MyTextBox.deleTextChanged(this.NameTextBoxTextChanged);
		
		AddControl(NameTextBox);

		//---2---
		DeleteButton=new MyButton(this);
		// AutoSize is set before Text so the width is measured from the caption.
		DeleteButton.AutoSize	=true;
		DeleteButton.Text		="删除";
		DeleteButton.X			=5;
		DeleteButton.Y			=40;
		DeleteButton.MyMouseDown	+=new MyButton.deleMouseDown(this.DeleteButtonMouseDown);

		AddControl(DeleteButton);

		//---3---
		StoreTypeButton=new MyButton(this);
		StoreTypeButton.AutoSize	=true;
		StoreTypeButton.Text		="存放位置";
		StoreTypeButton.X			=50;
		StoreTypeButton.Y			=40;
		StoreTypeButton.MyMouseDown	+=new MyButton.deleMouseDown(this.StoreTypeButtonMouseDown);

		AddControl(StoreTypeButton);
		
		// A storage location can be chosen only for int32 and bool variables.
		if(owner.VarType=="int32" ||owner.VarType=="bool"){
			StoreTypeButton.Visible	=true;
		}
		else{
			StoreTypeButton.Visible	=false;
		}

		//---4---
		
		EditButton=new MyButton(this);
		EditButton.AutoSize	=true;
		EditButton.Text		="编辑";
		EditButton.X		=110;
		EditButton.Y		=40;
		
		EditButton.MyMouseDown	+=new MyButton.deleMouseDown(this.EditButtonMouseDown);
		
		AddControl(EditButton);
		
		// The edit button is shown only for variables flagged isConst.
		EditButton.Visible	=owner.isConst;
		
		//---5---
		MyLabelType			=new MyLabel(this,"类型:"+owner.VarType);
		MyLabelType.X		=110;
		MyLabelType.Y		=5;
		AddControl(MyLabelType);
		
		

		Width	=250;
		Height	=100;
	}

	/// <summary>
	/// Runs on every keystroke, so each valid partial name is applied and passed to RenameVar at
	/// once; empty text and names that NameisUsed reports are skipped without a message.
	/// </summary>
	void NameTextBoxTextChanged(object sender){
		if(NameTextBox.Text!=""){
			// The old name is kept before owner.Name changes, since RenameVar needs both names.
			string old	=owner.Name;
			string New	=NameTextBox.Text;
			
			if(G.CGPanel.myModuleList.NameisUsed(New))return;
			
			
			
			//新名称不能以数字开始
			if(New[0]>='0' && New[0]<='9'){
				n_Debug.Warning.ErrorMessage="组件名称不能以纯数字开始";
				return;
			}
			
			//变量名称中不能包含  空格字符 和  制表符
			if(New.IndexOf(' ')!=-1 ||New.IndexOf('\t')!=-1){
				n_Debug.Warning.ErrorMessage="变量名称中出现了空格或者制表符: "+New;
				return;
			}
			
			
			owner.Name	=New;
			
			G.CGPanel.RenameVar(old,New);
		}
	}

	void DeleteButtonMouseDown(object sender){
		if(MessageBox.Show("您确定删除当前组件吗?", 
			"组件删除确认",
			MessageBoxButtons.OKCancel)==DialogResult.OK
		){
			owner.Remove();
		}
	}
	
	
	void StoreTypeButtonMouseDown(object sender){
		//在扩展组件输入框上进行选择 接口
		string  s=G.extendEXPBox.Run("?memory");
		
		if(s!=null){
			// Drops everything through the first space and turns the remaining spaces into dots:
			// "x a b" becomes "a.b"; text with no space is kept whole, since IndexOf gives -1 and
			// nothing is removed.
			s=s.Remove(0,s.IndexOf(' ')+1);
			if(s.IndexOf("默认")!=-1){
				owner.StoreType	="";
			}
			else{
				owner.StoreType=s.Replace(' ','.');
			}
		}
	}

	void EditButtonMouseDown(object sender){
		string s=null;
		
		
		
		if(owner.VarType=="int32" || owner.VarType=="bool" || owner.VarType=="Astring"){
			s=G.TextBox.Run(owner.Value);
		}
		else if(owner.VarType=="music"){
			s=G.MusicBox.Run(owner.Value);
		}
		else{
			MessageBox.Show("<EditButtonMouseDown> 未处理的类型: "+owner.VarType);
		}
		// A null result leaves the value unchanged; unhandled types also reach here with s still
		// null.
		if(s!=null){
			owner.Value	=s;
		}
	}
}
}
