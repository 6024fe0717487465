/*
 * Builds the floating property panel for one module on the design canvas and sends each edit back
 * into that module (`owner`). The constructor places fixed header controls and then stacks rows
 * downward. It passes a running `StartHeight` by ref through the extra-option, variable and event
 * builders, so each builder starts where the last one stopped, and the final value becomes the
 * panel height. Variable boxes write into `VarList[i][0]`. Event buttons create linked start and
 * end instruction nodes in the owner's object list and register a link note. The name box renames
 * the module on the canvas, and the buttons added only for hardware modules call `Rol` or `Swap`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using n_MyPanel;
using n_MyButton;
using n_MyTextBox;
using n_MyLabel;
using n_MyFileObject;
using n_Debug;
using n_UIModule;
using n_HardModule;
using n_EventIns;
using n_CondiEndIns;
using n_GUICommon;
using n_EventLink;
using n_MyObject;

namespace n_MyFileObjectPanel
{
	//----------------------------------------------------------------------------
	// 说明: 一种文件对象的面板对话框
	//----------------------------------------------------------------------------
	public class MyFileObjectPanel:MyPanel
	{

	//------------------------------------------------------------------------
	// 成员关系
	//------------------------------------------------------------------------
	// 组件指向
	//------------------------------------------------------------------------
		public MyFileObject owner;
	//------------------------------------------------------------------------
	// 对话框上的组件
	//------------------------------------------------------------------------
		public MyTextBox NameTextBox;			// 组件名称编辑文本框
		public MyButton DeleteButton;			// 删除按钮
		public MyButton RolLeftButton;			// 左旋按钮
		public MyButton RolRightButton;			// 右旋按钮
		public MyButton SwapButton;				// 翻转上下行
		public MyButton MesButton;				// 说明文件按钮
		public MyButton ExampleButton;			// 示例文件按钮

		// 各个输入输出变量的名称对话框
		private MyButton[] EventButtonList; 	// 输入输出变量的名称按钮(放绿框的文本框里)
		// 各个输入输出变量的删除按钮
		private MyButton[] EventDeleteList; 	// 输入输出变量的删除按钮(放绿框的文本框里)
		// 变量列表
		private MyLabel[] VarLabelList;			// 变量名称(放白框的文本框里)
		private MyTextBox[] VarTextBoxList;		// 变量赋值(放蓝框的文本框里)

	//------------------------------------------------------------------------
	// 构造函数
	//------------------------------------------------------------------------
	//############################################################################
		public MyFileObjectPanel(MyFileObject h)
		{
	//------------------------------------------------------------------------
	// 记录组件
	//------------------------------------------------------------------------
			owner=h;
	//------------------------------------------------------------------------
	// 添加对话框背景
	//------------------------------------------------------------------------
			BackBrush=new SolidBrush(Color.FromArgb(200,120,130,140));
	//------------------------------------------------------------------------
	// 添加名称文本框
	//------------------------------------------------------------------------
			NameTextBox=new MyTextBox(this,owner.Name);
			NameTextBox.isName=true;
			NameTextBox.X=95;
			NameTextBox.Y=5;
			NameTextBox.Width=110;
			// `NameTextBoxTextChanged` runs on every text change and renames the module only when
			// the new text passes its checks.
			NameTextBox.MyTextChanged+=new MyTextBox.deleTextChanged(NameTextBoxTextChanged);
			AddControl(NameTextBox);
	//------------------------------------------------------------------------
	// 删除组件按钮
	//------------------------------------------------------------------------
			DeleteButton=new MyButton(this);
			DeleteButton.Text="删除";
			DeleteButton.X=5;
			DeleteButton.Y=40;
			DeleteButton.ForeColor=Color.OrangeRed;
			DeleteButton.FrameColor=Color.OrangeRed;
			DeleteButton.hForeColor=Color.OrangeRed;
			DeleteButton.hBackColor=Color.LightPink;
			DeleteButton.hFrameColor=Color.OrangeRed;
			DeleteButton.MyMouseDown+=new MyButton.deleMouseDown(DeleteButtonMouseDown);
			AddControl(DeleteButton);
	//------------------------------------------------------------------------
	// 对HardModule细化说明界面
	//------------------------------------------------------------------------
	//-------------------------------------------
	// 左旋
	//-------------------------------------------
			RolLeftButton=new MyButton(this);
			RolLeftButton.Text="左旋";
			RolLeftButton.X=55;
			RolLeftButton.Y=40;
			RolLeftButton.ForeColor=Color.Blue;
			RolLeftButton.FrameColor=Color.Blue;
			RolLeftButton.hForeColor=Color.Blue;
			RolLeftButton.hBackColor=Color.SlateBlue;
			RolLeftButton.hFrameColor=Color.Blue;
			RolLeftButton.MyMouseDown+=new MyButton.deleMouseDown(RolLeftButtonMouseDown);
			// The rotate button is always created and wired but is added only for a `HardModule`,
			// because its handler casts `owner` with `as HardModule` and calls `Rol` on the
			// result.
			if(owner is HardModule)
			{
				AddControl(RolLeftButton);
			}
	//-------------------------------------------
	// 右旋
	//-------------------------------------------
			RolRightButton=new MyButton(this);
			RolRightButton.Text="右旋";
			RolRightButton.X=105;
			RolRightButton.Y=40;
			RolRightButton.ForeColor=Color.Blue;
			RolRightButton.FrameColor=Color.Blue;
			RolRightButton.hForeColor=Color.Blue;
			RolRightButton.hBackColor=Color.SlateBlue;
			RolRightButton.hFrameColor=Color.Blue;
			RolRightButton.MyMouseDown+=new MyButton.deleMouseDown(RolRightButtonMouseDown);
			if(owner is HardModule)
			{
				AddControl(RolRightButton);
			}
	//-------------------------------------------
	// 翻转
	//-------------------------------------------
			if(owner.CanSwap==true)
			{
				SwapButton=new MyButton(this);
				SwapButton.Text="翻转";
				SwapButton.X=155;
				SwapButton.Y=40;
				SwapButton.ForeColor=Color.Blue;
				SwapButton.FrameColor=Color.Blue;
				SwapButton.hForeColor=Color.Blue;
				SwapButton.hBackColor=Color.SlateBlue;
				SwapButton.hFrameColor=Color.Blue;
				SwapButton.MyMouseDown+=new MyButton.deleMouseDown(SwapButtonMouseDown);
				if(owner is HardModule)
				{
					AddControl(SwapButton);
				}
			}
	//------------------------------------------------------------------------
	// 组件说明按钮
	//------------------------------------------------------------------------
			MesButton=new MyButton(this);
			MesButton.Text="说明";
			MesButton.X=5;
			MesButton.Y=5;
			MesButton.Height=25;
			MesButton.ForeColor=Color.LightGreen;
			MesButton.BackColor=Color.DarkGreen;
			MesButton.FrameColor=Color.LightGreen;
			MesButton.hForeColor=Color.LightGreen;
			MesButton.hBackColor=Color.Green;
			MesButton.hFrameColor=Color.LightGreen;
			MesButton.MyMouseDown+=new MyButton.deleMouseDown(MesButtonMouseDown);
			AddControl(MesButton);
	//------------------------------------------------------------------------
	// 组件示例文件按钮
	//------------------------------------------------------------------------
			ExampleButton=new MyButton(this);
			ExampleButton.Text="示例";
			ExampleButton.X=50;
			ExampleButton.Y=5;
			ExampleButton.Height=25;
			ExampleButton.ForeColor=Color.LightGreen;
			ExampleButton.BackColor=Color.DarkGreen;
			ExampleButton.FrameColor=Color.LightGreen;
			ExampleButton.hForeColor=Color.LightGreen;
			ExampleButton.hBackColor=Color.Green;
			ExampleButton.hFrameColor=Color.LightGreen;
			ExampleButton.MyMouseDown+=new MyButton.deleMouseDown(ExampleButtonMouseDown);
			AddControl(ExampleButton);
	//------------------------------------------------------------------------
	// 添加输入输出参数对话框
	//------------------------------------------------------------------------
			int StartHeight=80;			
			// Any owner that is not a `UIModule` goes to `AddHardModuleEXList`, which casts it
			// directly to `HardModule`.
			if(owner is UIModule)
			{
				AddUIModuleEXList(ref StartHeight);
			}
			else
				AddHardModuleEXList(ref StartHeight);

			// Variables go above events, and each call moves `StartHeight` past its own rows.
			AddVarList(ref StartHeight);
			AddEventList(ref StartHeight);

			Width=210;
			// Example: a hardware module with a null option list, 2 variables and 3 events gives a
			// height of 80 + 2×30 + 3×25 = 215.
			Height=StartHeight;
		}
	//############################################################################
		private void AddVarList(ref int StartHeight)
		{
	//--------------------------------------------------------
			int Num=owner.VarList.Length;
			VarLabelList=new MyLabel[Num];
			VarTextBoxList=new MyTextBox[Num];
			
			for(int i=0;i<Num;i++)
			{
				string str=owner.VarList[i][owner.GetLC()];
				VarLabelList[i]=new MyLabel(this,str);
				VarLabelList[i].X=5;
				VarLabelList[i].Y=StartHeight;
				VarLabelList[i].Width=140;
				VarLabelList[i].iMes=i;
				AddControl(VarLabelList[i]);

				// The descriptor fields are used as `[1]` = type, `[2]` = default value and
				// optional `[3]` = label suffix. Example: "a_uint8_10_ms" gives type uint8,
				// default 10 and the label suffix "(ms)". A descriptor with no underscore makes
				// `query[1]` throw.
				string[] query=owner.VarList[i][1].Split('_');
				string type=query[1];
				bool isCorrect=false;
				switch(type)	// 变量的类型为纯数字类型
				{
				case "int8":
				case "int16":
				case "int32":
				case "uint8":
				case "uint16":
				case "uint32":
				case "bit":	// 变量类型为纯数字类型
							VarTextBoxList[i]=new MyTextBox(this,owner.VarList[i][0]);
							VarTextBoxList[i].isNumber=true;
							VarTextBoxList[i].X=120;
							VarTextBoxList[i].Y=StartHeight;
							VarTextBoxList[i].Width=80;
							VarTextBoxList[i].iMes=i;
							// Plain assignment replaces any earlier handler on this box instead of
							// adding to it.
							VarTextBoxList[i].MyTextChanged=new MyTextBox.deleTextChanged(VarTextBoxTextChanged);
							AddControl(VarTextBoxList[i]);
							//------------------------------------
							if(owner.VarList[i][0]=="")
							{
								owner.VarList[i][0]=query[2];
								VarTextBoxList[i].Text=owner.VarList[i][0];
							}
							isCorrect=true;
							break;
				// Types outside the numeric list get no text box, and their `VarTextBoxList` slot
				// stays null.
				default:	isCorrect=false;
							break;
				}
				if(!isCorrect)	// 变量类型出错
				{
					MessageBox.Show("<AddVarList> 未处理的类型: "+type);
				}
			//------------------------------------
				if(query.Length>=4)
				{
					VarLabelList[i].Text+="("+query[3]+")";
				}
			//------------------------------------
				StartHeight+=30;
			}

		}
	//############################################################################
		private void AddEventList(ref int StartHeight)
		{
			// Up to 8 events stack in one column 200 wide. With more than 8, buttons 98 wide
			// alternate between X 5 and X 108, and `StartHeight` grows only after the right-hand
			// one.
			int Num=owner.EventList.Length;
			EventButtonList=new MyButton[Num];
			EventDeleteList=new MyButton[Num];

			int Width=200;
			bool isTwoList=false;
			if(Num>8)
			{
				isTwoList=true;
				Width=98;
			}
			int LocationWidth=5;

			for(int i=0;i<Num;i++)
			{
	//--------------------------------------------------
	// 输入输出事件按钮
	//--------------------------------------------------
				string str=owner.EventList[i][owner.GetLC()];
				EventButtonList[i]=new MyButton(this);
				EventButtonList[i].Text=str;
				EventButtonList[i].X=LocationWidth;
				EventButtonList[i].Y=StartHeight;
				EventButtonList[i].Width=Width;
				EventButtonList[i].iMes=i;
				EventButtonList[i].MyMouseDown=new MyButton.deleMouseDown(EventButtonMouseDown);
				AddControl(EventButtonList[i]);

				if(isTwoList)
				{
					// Example with 9 events: the four pairs add 4×25 = 100. The ninth button sits
					// at X 5 and leaves `LocationWidth` at 108, so the check after the loop adds
					// the last 25, for 125 in total.
					if(LocationWidth==5)	LocationWidth=108;
					else
					{
						LocationWidth=5;
						StartHeight+=25;
					}
				}
				else StartHeight+=25;
			}
			if(isTwoList&&LocationWidth!=5)
			{
				StartHeight+=25;
			}
		}
	//############################################################################
		private void AddUIModuleEXList(ref int StartHeight)	// 用户组件的细化说明信息(背景颜色..)
		{
			// Each entry in `UIModuleEXList` is a keyword. Colour, font and text options go left
			// to right on one row, with `LocationWidth` advancing by the control width plus 5. A
			// "button+label" entry instead opens its own full-width row.
			UIModule exObject=(UIModule)owner;

			string [] query = exObject.UIModuleEXList;
			// A null list returns before the closing 30 is added, so it takes no vertical space.
			if(query==null)	return;;
			int LocationWidth=5;
			for(int i=0;i<query.Length;i++)
			{
				if(query[i]=="背景颜色")
				{
					MyButton tButton=new MyButton(this);
					// The button face shows the current colour, and `hBackColor` is set too so the
					// swatch stays the same under the mouse.
					tButton.BackColor=exObject.BackColor;
					tButton.hBackColor=exObject.BackColor;
					tButton.Text="背景";
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Height=25;
					tButton.MyMouseDown=new MyButton.deleMouseDown(BackColorButtonMouseDown);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i]=="边框颜色")
				{
					MyButton tButton=new MyButton(this);
					tButton.BackColor=exObject.FrameColor;
					tButton.hBackColor=exObject.FrameColor;
					tButton.Text="边框";
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Height=25;
					tButton.MyMouseDown=new MyButton.deleMouseDown(FrameColorButtonMouseDown);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i]=="文字颜色")
				{
					MyButton tButton=new MyButton(this);
					tButton.BackColor=exObject.ForeColor;
					tButton.hBackColor=exObject.ForeColor;
					tButton.Text="文字";
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Height=25;
					tButton.MyMouseDown=new MyButton.deleMouseDown(ForeColorButtonMouseDown);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i]=="边框颜色")
				{
					MyButton tButton=new MyButton(this);
					tButton.BackColor=exObject.ForeColor;
					tButton.hBackColor=exObject.ForeColor;
					tButton.Text="边框";
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Height=25;
					tButton.MyMouseDown=new MyButton.deleMouseDown(ForeColorButtonMouseDown);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i]=="字体")
				{
					MyButton tButton=new MyButton(this);
					tButton.Text="字体";
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Height=25;
					tButton.MyMouseDown=new MyButton.deleMouseDown(FontButtonMouseDown);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i]=="文字")
				{
					// This text box edits the owner's display text through `EXTextBoxTextChanged`.
					MyTextBox tButton=new MyTextBox(this,owner.Text);
					tButton.X=LocationWidth;
					tButton.Y=StartHeight;
					tButton.Width=80;
					tButton.MyTextChanged=new MyTextBox.deleTextChanged(EXTextBoxTextChanged);
					AddControl(tButton);
					LocationWidth+=tButton.Width+5;
				}
				else if(query[i].StartsWith("button+"))
				{
					string [] sp=query[i].Split('+');

					MyButton tButton=new MyButton(this);
					tButton.BackColor=Color.LightGreen;
					// `StartHeight` grows before the button is placed, so it lands on a new row
					// below the current one. Its label is the text between the first and second
					// '+'.
					StartHeight+=30;
					tButton.X=5;
					tButton.Y=StartHeight;
					tButton.Width=200;
					tButton.Height=25;
					tButton.Text=sp[1];
					tButton.MyMouseDown=new MyButton.deleMouseDown(ExtendButtonMouseDown);
					AddControl(tButton);
				}
				else G.FlashBox.Run("未处理的控件属性: "+query[i]);
			}
			// The closing 30 covers the shared row of colour, font and text options.
			StartHeight+=30;
		}
		private void AddHardModuleEXList(ref int StartHeight)	// 用户组件的细化说明信息(背景颜色..)
		{
			// Only "button+" entries are acted on here, and any other keyword is skipped without a
			// message.
			HardModule exObject=(HardModule)owner;

			string [] query = exObject.UIModuleEXList;
			if(query==null)	return;;
			for(int i=0;i<query.Length;i++)
			{
				if(query[i].StartsWith("button+"))
				{
					string [] sp=query[i].Split('+');

					MyButton tButton=new MyButton(this);
					tButton.BackColor=Color.LightGreen;
					StartHeight+=30;
					tButton.X=5;
					tButton.Y=StartHeight;
					tButton.Width=200;
					tButton.Height=25;
					tButton.Text=sp[1];
					tButton.MyMouseDown=new MyButton.deleMouseDown(ExtendButtonMouseDown);
					AddControl(tButton);
				}
			}
			StartHeight+=30;
		}
	//############################################################################
		private void EXTextBoxTextChanged(object sender)
		{
			// Every keystroke is copied straight into `owner.Text`.
			MyTextBox s=(MyTextBox)sender;
			owner.Text=s.Text;
		}
	//############################################################################
		private void BackColorButtonMouseDown(object sender)	// 修改组件背景颜色
		{
			// The swatch and the module colour change only when the dialog returns OK, so
			// cancelling leaves both as they were.
			ColorDialog myDialog = new ColorDialog();
			if (myDialog.ShowDialog() == DialogResult.OK)
			{
				(sender as MyButton).BackColor=myDialog.Color;
				(sender as MyButton).hBackColor=myDialog.Color;
				(owner as UIModule).BackColor=myDialog.Color;
			}

		}
		private void FrameColorButtonMouseDown(object sender)	// 修改组件的边框颜色
		{
			ColorDialog myDialog = new ColorDialog();
			if (myDialog.ShowDialog() == DialogResult.OK)
			{
				(sender as MyButton).BackColor=myDialog.Color;
				(sender as MyButton).hBackColor=myDialog.Color;
				(owner as UIModule).FrameColor=myDialog.Color;
			}
		}
		private void ForeColorButtonMouseDown(object sender)	// 修改组件的前景颜色
		{
			ColorDialog myDialog = new ColorDialog();
			if (myDialog.ShowDialog() == DialogResult.OK)
			{
				(sender as MyButton).BackColor=myDialog.Color;
				(sender as MyButton).hBackColor=myDialog.Color;
				(owner as UIModule).ForeColor=myDialog.Color;
			}
		}
		private void FontButtonMouseDown(object sender)
		{
			FontDialog myDialog = new FontDialog();
			// The dialog is preloaded with the module's current font, and that font is replaced
			// only on OK.
			myDialog.Font=(owner as UIModule).TextFont;
			if (myDialog.ShowDialog() == DialogResult.OK)
			{
				(owner as UIModule).TextFont=myDialog.Font;
			}
		}
	//############################################################################
		private void ExtendButtonMouseDown(object sender)
		{
			// The action depends on `owner.ImageName`. In the branches that check for null, a null
			// result from a dialog is treated as cancelled, and `ExtendValue` keeps its old value.
			if(owner.ImageName=="KeyBoard")		// 按键列表
			{
				string s1=G.KeyboardBox.Run(owner.ExtendValue);
				if(s1!=null) owner.ExtendValue=s1;
			}
			else if(owner.ImageName=="MIDI")	// 音调列表
			{
				string s1=G.YSelectBox.Run();
				if(s1!=null) owner.ExtendValue=s1;
			}
			else if(owner.ImageName=="Sound")		// 语音播放
			{
				string file = OpenFile();
				if (file != null)
				{
					// Chosen files build up as a '*'-terminated list. Example: picking "a.wav" and
					// then "b.wav" gives "a.wav*b.wav*". Cancelling the dialog clears the whole
					// list.
					owner.ExtendValue += file + "*";
				}
				else
				{
					owner.ExtendValue = "";
				}
			}
			else if(owner.ImageName=="ControlPad")	// 控制手柄
			{
				string s1=G.ControlSetBox.Run(owner.ExtendValue);
				if(s1!=null) owner.ExtendValue=s1;
			}
			else if(owner.ImageName=="ImagePanel")	// 整块图片
			{
				string s1=G.ImagePanelSetBox.Run(owner.ExtendValue);
				if(s1!=null) owner.ExtendValue=s1;
			}
			else if(owner.ImageName=="OpenCV")		// OpenCV 相机
			{
			}
			else if(owner.ImageName=="Sprite")		// Sprite 精灵
			{
				// The dialog receives the module's `myControl` cast to `MySprite` together with
				// the current `ExtendValue`.
				String s1 = G.SpriteSetBox.Run((n_SG_MySprite.MySprite)(owner as UIModule).myControl, owner.ExtendValue);
				if (s1 != null) owner.ExtendValue = s1;
			}
			else if(owner.ImageName=="Date")		// Date <日历>
			{
				// Both Date buttons share this handler and are told apart only by their label
				// text.
				MyButton but= (sender as MyButton);
				if(but.Text=="设置存储位置")
				{
					string res=G.extendEXPBox.Run("?memory");
					if(res!=null)
					{
						// Everything up to and including the first space is dropped. A reply
						// containing "默认" clears the value; otherwise spaces become dots, so "p q
						// r" is stored as "q.r".
						res=res.Remove(0,res.IndexOf(' ')+1);
						if(res.IndexOf("默认")!=-1)
						{
							owner.ExtendValue="";
						}
						else
						{
							owner.ExtendValue=res.Replace(' ','.');
						}
					}
				}
				if(but.Text=="设置当前时间")
				{
					string res=G.timeEXPBox.Run(false);
					if(res!=null)
					{
						if(res==null) owner.ExtendValue1="";
						else owner.ExtendValue1=res;
					}
				}
			}
			else MessageBox.Show("未知的对象类型: "+owner.ImageName);
		}
	//############################################################################
		private string OpenFile()
		{
			// Shows a file picker and returns the chosen path, or null on cancel.
			OpenFileDialog myDialog = new OpenFileDialog();
			myDialog.Filter = "所有类型文件 | *.*";
			myDialog.Title = "请选择文件";
			// A saved document opens the picker in its own folder; an unsaved one shows a warning
			// first.
			if(G.ccode.isStartFile==false)	myDialog.InitialDirectory = G.ccode.FilePath;
			else
			{
				string warning="您的这个文件尚未保存到电脑硬盘上, 所以无法设置图片资源的默认文件夹,\n";
						warning+="强烈建议您先保存一下这个文件到电脑上, 再选择图片路径, 这样方便系统记录您的默认文件夹.\n";
						warning+="否则系统将会使用全局文件路径记录, 这样会导致您的vex程序复制到其他目录后运行异常.\n";
				MessageBox.Show(warning);
			}
			if (myDialog.ShowDialog() == DialogResult.OK)
			{
				// Paths under the document folder are returned relative to it. Example: with
				// `FilePath` "D:\p\", the file "D:\p\s\a.wav" is returned as "s\a.wav". Any other
				// path is returned whole.
				if(myDialog.FileName.StartsWith(G.ccode.FilePath)) 
					return myDialog.FileName.Remove(0,G.ccode.FilePath.Length);
				else return myDialog.FileName;
			}
			return null;
		}
	//############################################################################
		private void VarTextBoxTextChanged(object sender)	// 修改组件属性时要修改filename
		{
			// `iMes` is the row index set in `AddVarList`. Empty text is ignored, so clearing the
			// box keeps the last value in `VarList`.
			MyTextBox tb=sender as MyTextBox;
			if(tb.Text!="")	owner.VarList[tb.iMes][0]=tb.Text;
		}
	//############################################################################
		private void EventButtonMouseDown(object sender)	// 当事件按钮被按下时
		{
	//---------------------------------------------------
			MyButton but=sender as MyButton;
			// An empty `EventList[i][0]` means the event has no handler yet. Its entry name
			// becomes `Name` + "_" + label, and a start node and a closing node are created for
			// it.
			int i=but.iMes;
			string str=owner.EventList[i][owner.GetLC()];
	//---------------------------------------------------
			if(owner.EventList[i][0]=="")	// 事件不存在, 新建
			{
	//---------------------------------------------------
	// 创建事件起始节点
	//---------------------------------------------------
				owner.EventList[i][0]=owner.Name+"_"+str;

				EventIns t1=new EventIns();
				// Both new nodes get `MaxNewTick` in `isNewTick`.
				t1.isNewTick=MyObject.MaxNewTick;
				t1.SetUserValue(GUICommon.SearchName(G.CGPanel),owner.EventList[i][0],0,0,0,true);
				owner.myObjectList.Add(t1);

	//---------------------------------------------------
	// 添加事件结束节点
	//---------------------------------------------------

				CondiEndIns t2=new CondiEndIns();
				t2.SetUserValue(GUICommon.SearchName(G.CGPanel),200,280,0);
				t2.isNewTick=MyObject.MaxNewTick;
				// The closing node cannot be linked on its own and records `t1` as its start.
				t2.CanLinked=false;
				t2.InsStart=t1;
				owner.myObjectList.Add(t2);

				// The start node points to the end both as its block end and as its next
				// instruction, and the end points back, so the new empty handler is a two-node
				// chain.
				t1.InsEnd=t2;
				t1.NextIns=t2;
				t2.PreIns=t1;
	//---------------------------------------------------

				ELNote el=new ELNote(owner.Name,owner.EventList[i][2],owner.EventList[i][0]);
				// The link note is keyed by the module name and `EventList[i][2]`, which
				// `EventDeleteMouseDown` uses again to delete it.
				owner.myObjectList.GPanel.EL.Add(el);
	//---------------------------------------------------
			}
			// Whether or not a handler was created, the module loses its highlight and stops being
			// the object under the mouse.
			owner.isHighLight=false;
			owner.myObjectList.MouseOnObject=null;
	//---------------------------------------------------
		}
	//############################################################################
		private void EventDeleteMouseDown(object sender)	// 删除事件
		{
	//---------------------------------------------------
			MyButton but=sender as MyButton;
			// Removes the first `EventIns` whose `EventEntry` matches the stored entry name,
			// skipping null slots. It then clears the entry, hides the row's delete button and
			// deletes the matching link note.
			int i=but.iMes;
			string str=owner.EventList[i][0];
			for(int j=0;j<owner.myObjectList.ModuleList.Length;j++)
			{
				if(owner.myObjectList.ModuleList[j]==null)	continue;
				if(owner.myObjectList.ModuleList[j] is EventIns)
				{
					EventIns t2=(EventIns)owner.myObjectList.ModuleList[j];
					if(t2.EventEntry==str)
					{
						t2.Remove();
						break;
					}
				}
			}
			owner.EventList[i][0]="";
			EventDeleteList[i].Visible=false;
			owner.myObjectList.GPanel.EL.Delete(owner.Name,owner.EventList[i][2]);
	//---------------------------------------------------
		}
	//############################################################################
		private void NameTextBoxTextChanged(object sender)	// 记录组建名称变量
		{
	//---------------------------------------------------
			if(NameTextBox.Text!=null && NameTextBox.Text!="")
			{
	//---------------------------------------------------
				string s1=owner.Name;
				// The new name must be non-empty, not already in use, not start with a digit and
				// contain no space or tab. A rejected name returns early, leaving `owner.Name`
				// unchanged while the box still shows the typed text.
				string s2=NameTextBox.Text;
				if(G.CGPanel.myModuleList.NameisUsed(s2))
					return;
	//---------------------------------------------------
				if(s2[0]>='0' && s2[0]<='9')
				{
					MessageBox.Show("组件名称不能以纯数字开始");
					Warning.ErrorMessage="组件名称不能以纯数字开始";
					return;
				}
	//---------------------------------------------------
				if(s2.IndexOf(' ')!=-1||s2.IndexOf('\t')!=-1)
				{
					Warning.ErrorMessage="变量名称中出现了空格或者制表符: "+s2;
					return;
				}
	//---------------------------------------------------
				owner.Name=s2;
				// After the canvas rename, each existing entry name is rebuilt from the new name.
				// Example: renaming "m1" to "m2" turns "m1_press" into "m2_press".
				G.CGPanel.RenameModule(s1,s2);

				for(int i=0;i<owner.EventList.Length;i++)
				{
					if(owner.EventList[i][0]=="")	continue;
					owner.EventList[i][0]=owner.Name+"_"+owner.EventList[i][owner.GetLC()];
				}
	//---------------------------------------------------
			}
	//---------------------------------------------------
		}
	//############################################################################
		private void DeleteButtonMouseDown(object sender)	// 删除组件
		{
			// Removal runs only after OK, and the resource errors are refreshed once the module is
			// gone.
			if(MessageBox.Show("您确定删除当前组件吗?","组件删除确认",MessageBoxButtons.OKCancel)==DialogResult.OK)
			{
				owner.Remove();
				G.CGPanel.RefreshResourceError();
			}
		}
	//############################################################################
		private void RolLeftButtonMouseDown(object sender)	// 左旋
		{
			(owner as HardModule).Rol(-1);
		}
		/// <summary>
		/// `Rol` is called with 1 here and with -1 by the left button.
		/// </summary>
		private void RolRightButtonMouseDown(object sender)	// 右旋
		{
			(owner as HardModule).Rol(1);
		}
		private void SwapButtonMouseDown(object sender)	// 翻转
		{
			(owner as HardModule).Swap();
		}
	//############################################################################
	//----------------------------------------
		private void MesButtonMouseDown(object sender)	// 组件说明按钮按下
		{
			G.DescriptionBox.Run(owner);
		}
		private void ExampleButtonMouseDown(object sender)	// 组件示例按钮按下
		{
			G.ExampleBox.Run(owner);
		}
	}
}
