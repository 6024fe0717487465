/*
 * Loads a hardware module from a module file and keeps it on the design panel as an object that
 * can be drawn, dragged, rotated and mirrored. Its two port arrays, PORTList and ZWireList, hold
 * offsets relative to the module centre. The constructor fills sizes, ports and simulation objects
 * through GUIcoder.LoadModule. It then subscribes to the static ScaleChanged delegate so that
 * every live module rescales together; Remove unsubscribes. MouseDown1 links ports through the
 * shared myObjectList.SelectPort, which holds the first clicked port until a second click pairs it
 * with another. Rol, Swap and SetAngle turn or mirror the port offsets and directions while
 * keeping the module centre fixed through Lastmidx and Lastmidy.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using n_ImagePanel;
using n_MainSystemData;
using n_UserModule;
using n_MyFileObject;
using n_MyFileObjectPanel;
using n_FlashForm;
using n_GUIcoder;
using n_SimulateObj;
using n_GUIset;
using n_RA;
using n_SG;
using n_Shape;

// <HardModule>
namespace n_HardModule
{
public class HardModule : MyFileObject
{

	/// <summary>
	/// Static multicast callback. Each constructed module adds its MyScaleChanged, so one
	/// invocation rescales every subscribed module. Remove detaches the handler; a module that is
	/// never detached stays reachable from this delegate.
	/// </summary>
	public delegate void D_ScaleChanged();
	public static D_ScaleChanged ScaleChanged;

	/// <summary>
	/// Fractional part of half the scaled size: 0.5 when the size is odd, 0 when it is even. For
	/// example, Width 101 gives 50.5 - 50 = 0.5. These are set only in the constructor.
	/// </summary>
	public float tmyX, tmyY;

	/// <summary>
	/// Both arrays are built in the constructor from loaded BasePort data. PORTList entries get no
	/// sub-port config and a false flag. ZWireList entries carry SubPortConfig and a true flag.
	/// </summary>
	public Port[] PORTList;
	public Port[] ZWireList;

	/// <summary>
	/// Unscaled size, taken from the module file or from the image. Width and Height are always
	/// derived from these by multiplying by Scale and truncating.
	/// </summary>
	public int SourceWidth, SourceHeight;
	public Image SourceImage;

	public string UserName;
	public string ImageList;
	public string DriverFilePath;
	public string Config;

	/// <summary>
	/// When true, every draw and mouse method returns at once, so the module is neither shown nor
	/// hit.
	/// </summary>
	public bool PackHid;

	/// <summary>
	/// Shared by all modules. CScale records the value this module last applied.
	/// </summary>
	public static float Scale = 0.5f;

	private Pen InterfacePreLinkPen;
	private Pen InterfaceLinkPen;

	private SolidBrush SelectModulebackBrush;
	private SolidBrush MouseOnModulebackBrush;

	public bool isClientModule,isClientControlPad,isVHRemoModule,isYuanJian;
	/// <summary>
	/// Non-null marks the module as part of a pack. Remove then refuses, most port clicks are
	/// skipped, and dragging moves the other pack members with it.
	/// </summary>
	public string PackOwner;

	/// <summary>
	/// Fixed at 32 slots and filled in order from SimString lines. Unused slots stay null, so every
	/// loop over this array checks for null.
	/// </summary>
	public SimulateObj[] SimList;
	/// <summary>
	/// Marker character followed by comma-separated integers, each decimal or 0x hex. ResetSim
	/// parses it.
	/// </summary>
	private string InitDataList;

	public float CScale;	//Cur Scale

	/// <summary>
	/// Module centre saved before a rotation or rescale. SetAngle and Rol recompute SX/SY around
	/// it, so the module turns in place.
	/// </summary>
	private int Lastmidx, Lastmidy;	//last for module move

	/// <summary>
	/// Mirror state toggled by Swap. Draw1 flips the image by drawing it with a negative width.
	/// </summary>
	public bool SwapPort=false;	//mirror

	/// <summary>
	/// Set by MouseDown1 when the press lands on a port. MouseMove1 then leaves the module where it
	/// is instead of dragging it.
	/// </summary>
	private bool PressPort=false;	//if press port
	
	public bool isFreeAngle=false;	//for rotate module
	public float FreeAngle;

	public static void Init()	//设置初始状态
	{
	}


	/// <summary>
	/// All values come from GUIcoder.LoadModule, which writes through ref parameters into locals
	/// and fields. The defaults assigned before the call stay in place for any ref it does not
	/// assign.
	/// </summary>
	public HardModule(string ModuleFilePath)	//hard module loader
	{
		// Subscribed first so this module follows later changes to the shared Scale.
		ScaleChanged += this.MyScaleChanged;
		CScale = Scale;

		int PortCount = 0;
		int ZWirePortCount = 0;
		BasePort[] PortData = null;
		BasePort[] ZWirePortData = null;
		Size SourceSize = Size.Empty;
		SourceImage=null;
		string SimString=null;
		PackHid=false;
		string BackFilePath=null;
		UserName=null;
		ImageList=null;
		DriverFilePath=null;
		Config=null;
		SwapPort=false;
		isFreeAngle=false;
		PackOwner=null;
		DebugBackBrush = new SolidBrush(Color.FromArgb(80,50,130,50));	//green
		DebugTextBrush = new SolidBrush(Color.FromArgb(150,80,190,80));	//green
		InitDataList=null;
		
		GUIcoder.LoadModule(ModuleFilePath,ref PortData,ref ZWirePortData,ref PortCount,ref ZWirePortCount,
			ref ImageName,ref BackFilePath,ref SourceImage,ref UserName,ref ImageList,ref DriverFilePath,ref Config,ref SourceSize,ref InitDataList,
			ref SimString,ref isControlModule,ref isClientModule,ref isClientControlPad,ref isClientChannel,ref isVHRemoModule,ref isYuanJian,ref CanSwap,ref Version);

		// An explicit size from the file wins. Otherwise SourceImage must have been loaded, or
		// reading its Width throws.
		if(SourceSize != Size.Empty)
		{
			SourceWidth = SourceSize.Width;
			SourceHeight = SourceSize.Height;
		}
		else	//use image size
		{
			SourceWidth = SourceImage.Width;
			SourceHeight = SourceImage.Height;
		}

		// Example: SourceWidth 201 at Scale 0.5 gives 100.5, truncated to 100.
		Width = (int)(SourceWidth * Scale);
		Height = (int)(SourceHeight * Scale);

		SimList = new SimulateObj[32];

		//=======================================
		if(SimString!=null)
		{
			// Each newline-separated entry becomes one SimulateObj in the same slot order, and
			// SetValue parses that entry.
			string[] SimPortList = SimString.Split('\n');
			for(int i=0;i<SimPortList.Length;i++)
			{
				SimList[i] = new SimulateObj(this);
				SimList[i].SetValue(SimPortList[i]); //'#'
			}
		}
		//=======================================

		tmyX = ((float)Width/2 - (int)(Width/2));
		tmyY = ((float)Height/2 - (int)(Height/2));

		// PortData must hold at least PortCount entries. The index i passed to Port is the port's
		// position in this array, which GetPort's "#n" form relies on.
		PORTList = new Port[PortCount];
		for(int i = 0; i < PortCount; i++)
		{
			PORTList[i] = new Port(this,i,PortData[i].Name,PortData[i].FuncType,PortData[i].FuncName,PortData[i].Style,null,PortData[i].DirType,PortData[i].X,PortData[i].Y
				,false,PortData[i].ExtValue);
		}

		ZWireList = new Port[ZWirePortCount];
		for(int i = 0; i < ZWirePortCount; i++)
		{
			ZWireList[i] = new Port(this, i, ZWirePortData[i].Name,ZWirePortData[i].FuncType,ZWirePortData[i].FuncName,ZWirePortData[i].Style,ZWirePortData[i].SubPortConfig
				,ZWirePortData[i].DirType,ZWirePortData[i].X,ZWirePortData[i].Y,true,ZWirePortData[i].ExtValue);
		}

		// Runs after both arrays exist, so every port location is computed for the current scale.
		ResetPortList();

		// Link pens follow the dark or light theme flag. The pre-link pen is dotted and is used
		// for candidate interface links in Draw2.
		if(SystemData.isBlack)
		{
			InterfacePreLinkPen = new Pen(Color.LightGreen,3);
			InterfacePreLinkPen.DashStyle = DashStyle.Dot;
			InterfaceLinkPen = new Pen(Color.Orange,3);
		}
		else
		{
			InterfacePreLinkPen = new Pen(Color.Blue,3);
			InterfacePreLinkPen.DashStyle = DashStyle.Dot;
			InterfaceLinkPen = new Pen(Color.OrangeRed,3);
		}

		MouseOnModulebackBrush = new SolidBrush(Color.FromArgb(90,Color.White));
		SelectModulebackBrush = new SolidBrush(Color.FromArgb(80,Color.Red));

		// Only these two image names make the module floatable.
		if(this.ImageName == "mbb" || this.ImageName == "SYS_iport") CanFloat=true;
	}

	/// <summary>
	/// Order matters. The centre is saved before Width/Height change, then ports are reset, then
	/// SetAngle re-applies the rotation. At angle 0 SetAngle recentres SX/SY on the centre saved
	/// here; for other angles Rol saves its own centre before each quarter turn.
	/// </summary>
	public void MyScaleChanged()
	{
		CScale = Scale;

		//save
		Lastmidx=MidX;
		Lastmidy=MidY;
		
		ResetInterfaceLocation();

		//width height
		Width = (int)(SourceWidth * Scale);
		Height = (int)(SourceHeight * Scale);

		//重设端口相对位置--------------
		ResetPortList();
		SetAngle(Angle);
	}

	/// <summary>
	/// Asks every port in both arrays to recompute its location.
	/// </summary>
	private void ResetPortList()
	{
		for(int i = 0; i < PORTList.Length; i++)
		{
			PORTList[i].ResetLocation();
		}

		for(int i = 0; i < ZWireList.Length; i++)
		{
			ZWireList[i].ResetLocation();
		}
	}

	/// <summary>
	/// With no init list, DataList is zeroed. Otherwise the first character is dropped and each
	/// comma piece is parsed into DataList in order, so "#0x1F,12" gives 31 and 12. Int32.Parse
	/// throws FormatException on an empty or non-numeric piece.
	/// </summary>
	public void ResetSim()
	{
		if(InitDataList == null)
		{
			for(int i = 0; i < this.DataList.Length; i++)
			{
				this.DataList[i] = 0;
			}
		}
		else
		{
			string InitData = InitDataList.Remove(0,1);	//'#'
			string[] SS = InitData.Split(',');
			for(int i = 0; i < SS.Length; i++)
			{
				if(SS[i].StartsWith("0x"))
				{
					DataList[i] = Int32.Parse(SS[i].Remove(0,2),System.Globalization.NumberStyles.HexNumber);
				}
				else
				{
					DataList[i] = Int32.Parse(SS[i]);
				}
			}
		}
	}

	/// <summary>
	/// Closes each simulation object present; empty slots are skipped.
	/// </summary>
	public void StopSim()
	{
    	for(int i = 0; i < SimList.Length; i++)
    	{
    		if(SimList[i] != null)
    		{
    			SimList[i].Close();
    		}
    	}
	}

	/// <summary>
	/// Mirrors the ports across the axis that is vertical on screen. At 0 or 180 degrees X is
	/// negated and LEFT/RIGHT swap; at 90 or 270 degrees Y is negated and UP/DOWN swap. Example: a
	/// RIGHT port at X=10 becomes a LEFT port at X=-10. Only PORTList offsets change here; other
	/// angles only toggle the flag.
	/// </summary>
	public void Swap()
	{

    	this.SwapPort = !SwapPort;

		for(int i = 0; i < PORTList.Length; i++)
		{
     		switch(Angle)
     		{
     			case 0:
     			case 180:
    				PORTList[i].X = -PORTList[i].X;
					switch(PORTList[i].DirType)
					{
						case E_DirType.RIGHT:
							PORTList[i].DirType = E_DirType.LEFT;
							break;
						case E_DirType.LEFT:
							PORTList[i].DirType = E_DirType.RIGHT;
							break;
					}
     				break;

     			case 90:
     			case 270:
    				PORTList[i].Y = -PORTList[i].Y;
					switch(PORTList[i].DirType)
					{
						case E_DirType.UP:
							PORTList[i].DirType = E_DirType.DOWN;
							break;
						case E_DirType.DOWN:
							PORTList[i].DirType = E_DirType.UP;
							break;
					}
     				break;
     		}
		}
	}
	
	/// <summary>
	/// A pack member is not removed; a message box is shown instead. Otherwise the module first
	/// drops the mid-path points of its own ports. It then clears every port on any HardModule
	/// whose target port belongs to this module or whose target module is this one. Only after that
	/// does it unsubscribe from ScaleChanged and call CommonRemove.
	/// </summary>
	public override void Remove()	//module remove
	{
		if(this.PackOwner != null)
		{
			MessageBox.Show("积木组合类扩展板目前暂时不支持删除操作");
		}
		else
		{
			for(int i = 0; i < PORTList.Length; i++)
    		{
    			if(PORTList[i].MidPortIndex != -1)
    			{
    				G.CGPanel.myMidPortList.Delete(PORTList[i].MidPortIndex);
    				PORTList[i].MidPortIndex = -1;
    			}
    		}
    		for(int i = 0; i < ZWireList.Length; i++)
    		{
    			if(ZWireList[i].MidPortIndex != -1)
    			{
    				G.CGPanel.myMidPortList.Delete(ZWireList[i].MidPortIndex);
    				ZWireList[i].MidPortIndex = -1;
    			}
    		}

    		for(int mi = 0;mi<myObjectList.ModuleList.Length;mi++)
    		{
    			if(myObjectList.ModuleList[mi]==null)
    			{
    				continue;
    			}
    			if(!(myObjectList.ModuleList[mi] is HardModule))
    			{
    				continue;
    			}
    			HardModule M = (HardModule)myObjectList.ModuleList[mi];

	    		for(int i = 0; i < M.PORTList.Length; i++)
	    		{
	    			if((M.PORTList[i].TargetPort!=null && M.PORTList[i].TargetPort.Owner==this) || M.PORTList[i].TargetModule == this)
	    			{
	    				M.PORTList[i].TargetPort=null;
	    				M.PORTList[i].TargetModule = null;

			    		if(M.PORTList[i].MidPortIndex != -1)
			    		{
			    			G.CGPanel.myMidPortList.Delete(M.PORTList[i].MidPortIndex);
			    			M.PORTList[i].MidPortIndex = -1;
			    		}
	    			}
	    		}
	    		for(int i = 0; i < M.ZWireList.Length; i++)
	    		{
	    			if((M.ZWireList[i].TargetPort!=null && M.ZWireList[i].TargetPort.Owner==this) || M.ZWireList[i].TargetModule == this)
	    			{
	    				M.ZWireList[i].TargetPort=null;
	    				M.ZWireList[i].TargetModule = null;

			    		if(M.ZWireList[i].MidPortIndex != -1)
			    		{
			    			G.CGPanel.myMidPortList.Delete(M.ZWireList[i].MidPortIndex);
			    			M.ZWireList[i].MidPortIndex = -1;
			    		}
	    			}
	    		}
    		}
	    	ScaleChanged -= this.MyScaleChanged;
	    	CommonRemove();
		}
	}
	

	//Object Function ===============================================================
	public override bool MouseIsInEX(int mX,int mY)
	{
		return false;
	}


	/// <summary>
	/// Draws, in order: the name labels, the rotated image or pad shape, any simulation overlays,
	/// the hover frame, the pins, and finally the expression lines beside the module. Labels stack
	/// upward in 18-pixel steps. For example, a library entry without simulation support but with a
	/// chip type puts the notice at SY-18, ChipType at SY-36 and Name at SY-54.
	/// </summary>
	public override void Draw1(Graphics g, int StartX, int StartY)
	{
		if(PackHid)	return;

		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module

		//moduleName
		Brush TextBrush,InfoBrush,LibNameBrush;	//module draw color
		if(SystemData.isBlack)
		{
  			TextBrush = Brushes.White;
  			InfoBrush = Brushes.LightBlue;
  			LibNameBrush = Brushes.White;
		}
		else
		{
  			TextBrush = Brushes.LightSlateGray;
  			InfoBrush = Brushes.CornflowerBlue;
  			LibNameBrush = Brushes.Black;
		}

		//Draw ModuleName==========================================
		if(myObjectList.isModuleLib)
		{
			
			if(GUIset.UserUI)
			{
				if(SimulateType != 0)
				{
					g.DrawString("支持仿真",GUIset.ModuleSimNameFont,Brushes.LightGreen,StartX + SX,StartY + SY - 18);
					g.DrawString(this.Name,GUIset.ModuleNameFont,Brushes.White,StartX + SX,StartY + SY - 36);
				}
				else
				{
					g.DrawString(Name,GUIset.ModuleNameFont,Brushes.White,StartX+SX,StartY+SY-18);
				}
			}
			else
			{
				int offsetx = 0;	//offset module name
				if(SimulateType == 0)
				{
					g.DrawString("暂不支持仿真",GUIset.ModuleSimNameFont,Brushes.OrangeRed,StartX + SX,StartY + SY - 18);
					if(ChipType!="")
					{
						g.DrawString(ChipType,GUIset.ModuleSimNameFont,InfoBrush,StartX + SX,StartY + SY - 36);
						g.DrawString(Name,GUIset.ModuleNameFont,LibNameBrush,StartX+SX + offsetx,StartY+SY-54);
					}
					else
					{
						g.DrawString(Name,GUIset.ModuleNameFont,LibNameBrush,StartX+SX + offsetx,StartY+SY-36);
					}
				}
				else
				{
					if(ChipType!="")
					{
						g.DrawString(ChipType,GUIset.ModuleSimNameFont,InfoBrush,StartX + SX,StartY + SY - 18);
						g.DrawString(Name,GUIset.ModuleNameFont,LibNameBrush,StartX+SX + offsetx,StartY+SY-36);
					}
					else
					{
						g.DrawString(Name,GUIset.ModuleNameFont,LibNameBrush,StartX+SX + offsetx,StartY+SY-18);
					}
				}
			}
		}
		else
		{
			if(ImageName != "SYS_iport" && ImageName != "SYS_PADSHAP")
			{
				if(ChipType != "")
				{
            		g.DrawString(ChipType,GUIset.ModuleSimNameFont,InfoBrush,StartX + SX,StartY + SY - 18);
            		g.DrawString(Name,GUIset.ModuleNameFont,TextBrush,StartX+SX,StartY+SY-36);
				}
				else
				{
					//mark:wire mbb
					if(ImageName != "mbb" && ImageName != "SYS_NULL")
					{
            			g.DrawString(Name,GUIset.ModuleNameFont,TextBrush,StartX+SX,StartY+SY-18);
					}
				}
				//Draw Debug Coord
				this.DrawDebug(g,StartX,StartY,SX,SY);
			}
		}

		int SourceW = Width;
		int SourceH = Height;
		int TSX = SX;
		int TSY = SY;
		//rotate
		if(Angle==90 || Angle==270)
		{
			SourceW=Height;
			SourceH=Width;
			TSX=MidX-(Height/2);
			TSY=MidY-(Width/2);
		}

		// The state is saved before SG.Rotate, and every branch below restores it. As a result
		// only the image and the simulation overlays are drawn rotated; labels, the frame and
		// ports are not.
		System.Drawing.Drawing2D.GraphicsState gs = g.Save();

		SG.Rotate(StartX + MidX,StartY + MidY,Angle);

		if(ImageName == "SYS_PADSHAP")
		{
			Rectangle rc;
			if(SwapPort)
			{
				// Starting at the right edge with a negative width flips the shape horizontally.
				rc = new Rectangle(StartX + TSX + SourceW,StartY + TSY,0-SourceW,SourceH);
			}
			else
			{
				rc = new Rectangle(StartX + TSX,StartY + TSY,SourceW,SourceH);
			}

			//draw tab
			GraphicsPath path = Shape.CreateRoundedRectanglePath(rc);
			g.FillPath(Brushes.Gainsboro,path);
			g.DrawPath(Pens.SlateGray,path);
		}
		else
		{
			if(SwapPort)
			{
				g.DrawImage(this.SourceImage, StartX + TSX + SourceW,StartY + TSY,0-SourceW,SourceH);
			}
			else
			{
				g.DrawImage(this.SourceImage, StartX + TSX,StartY + TSY,SourceW,SourceH);
			}
		}



		//simulate **********************************
		if(!(myObjectList.isModuleLib) && G.SimulateMode && SimList.Length > 0 && SimList[0]!=null)
			if(SimList[0].SimType == 100)
			{
				for(int i = 0; i < SimList.Length; i++)
				{
					if(SimList[i] != null)
					{
        				SimList[i].Draw(g, StartX + MidX, StartY + MidY);
					}
				}

				g.Restore(gs);
			}
			else
			{
				for(int i = 0; i < SimList.Length; i++)
				{
					if(SimList[i] != null)
					{
						if(SimList[i].SimType != 0 || DataList[SimList[i].DataIndex] != 0)
						{
							if(SimList[i].SimType == 0)
							{
								SimList[i].SetColor(DataList[3+i]);
							}
 							SimList[i].Draw(g, StartX + MidX, StartY + MidY);
						}
					}
				}

				g.Restore(gs);
			}
		else
		{
			g.Restore(gs);
		}


		//draw color sign
		if(this.ImageName != "SYS_iport"
		 && this.ImageName != "SYS_PADSHAP"
		 && !(myObjectList.isModuleLib)
		  && !G.SimulateMode && isMouseOnBase){
			// The hover frame sits 4 pixels outside the module on every side, including the
			// vertical padding above and below it.
			int tsx = StartX + SX -4;
			int tsy = StartY - ExYHPadding + SY - 4;
			int tw = Width - 1 + 8;
			int th = Height + ExYHPadding + ExYLPadding - 1 + 8;
			g.DrawRectangle(GUIset.组件高亮边框_Pen1,tsx,tsy,tw,th);
		}

		for(int i = 0; i < PORTList.Length; i++)
		{
			PORTList[i].Draw1(g, StartX, StartY);	//Port & not Port String
		}

		// Library entries stop here, so expressions and extended values appear only on the design
		// panel.
		if(myObjectList.isModuleLib)	return;

		//表达式
		int offy = StartY + SY;
		// Each VarList row holds the value at [0], a descriptor at [1] and a caption at index
		// GetLC(). If the descriptor splits on '_' into at least four pieces, the fourth piece is
		// appended after the value: "a_b_c_d" adds " d". Each line sits 10 pixels right of the
		// module, 20 pixels below the previous one.
		int cnt = VarList.Length;
		for(int i=0;i<cnt;i++)
		{
		            var Caption = VarList[i][GetLC()];
		            var Value = VarList[i][0];
		            var Descriptor = VarList[i][1];

		            var DescriptorParts = Descriptor.Split('_');
		            if(DescriptorParts.Length >= 4)
		            {
		            	g.DrawString(Caption + ": " + Value + " " + DescriptorParts[3] ,GUIset.ModuleNameFont,InfoBrush,StartX+SX+Width+10,offy);	//yellow
		            }
		            else
		            {
		            	g.DrawString(Caption + ": " + Value ,GUIset.ModuleNameFont,InfoBrush,StartX+SX+Width+10,offy);	//yellow
		            }
		            offy+=20;
		}

	    //表达式　新增API 变量内容查询　Begin
		if(ExtendValue!="")
		{
	    	g.DrawString("变量数据存放在",GUIset.ExpFont,TextBrush,StartX+SX+Width+10,offy);
	    	offy+=20;
	    	g.DrawString(ExtendValue,GUIset.ExpFont,TextBrush,StartX+SX+Width+10,offy);
	    	offy+=20;
		}

		if(ExtendValue1!="")
		{
	    	g.DrawString("当前时间: "+ExtendValue1,GUIset.ExpFont,TextBrush,StartX+SX+Width+10,offy);
		}
	}


	/// <summary>
	/// Second draw pass. It draws interface links, resolves pending link interfaces while the panel
	/// flashes, then draws pin heads for both arrays, and draws the interface overlay while the
	/// mouse is over this module.
	/// </summary>
	public override void Draw2(Graphics g,int StartX,int StartY)
	{
		if(PackHid)	return;

		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module

  		//Draw Interface
  		for(int i = 0; i < IPortList.Length; i++)
  		{
  			if(!IPortList[i].isLink)
  				continue;

			if(IPortList[i].TargetIPort != null)	//Actual Link
			{
				if(IPortList[i].GetMessage()[1] == "linkinterface_RFreceive")
                {
			  		// Only the middle third of the centre-to-centre segment is drawn. With centres
			  		// at x=0 and x=300 the line runs from 100 to 200. Message [1] picks the RF, IR
			  		// or normal pen, and only the normal link gets a caption.
			  		int sx = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)/3;
			  		int sy = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)/3;
			  		int ex = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)*2/3;
			  		int ey = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)*2/3;
		  			g.DrawLine(GUIset.RF_Pen,sx,sy,ex,ey);
                }
                else if(IPortList[i].GetMessage()[1] == "linkinterface_IRreceive")
                {
			  		int sx = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)/3;
			  		int sy = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)/3;
			  		int ex = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)*2/3;
			  		int ey = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)*2/3;
		  			g.DrawLine(GUIset.IR_Pen,sx,sy,ex,ey);
                }
                else
                {
			  		int sx = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)/3;
			  		int sy = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)/3;
			  		int ex = StartX + MidX +(IPortList[i].TargetIPort.Owner.MidX - MidX)*2/3;
			  		int ey = StartY + MidY +(IPortList[i].TargetIPort.Owner.MidY - MidY)*2/3;
		  			g.DrawLine(GUIset.NOR_Pen,sx,sy,ex,ey);
		  			g.DrawString(IPortList[i].TargetIPort.GetMessage()[2],GUIset.ModuleNameFont,Brushes.SlateGray,sx-15 , sy-20);
                }
			}
  		}
  		// An entry whose slot [0] is empty is still unresolved. Its name part after the first '_'
  		// is compared with every other module's interface names, so each name must contain '_'.
  		// Each candidate gets a dotted preview line. Exactly one match binds the entry by writing
  		// "Module.caption" into slot [0] and setting the target. Zero or several matches leave it
  		// for the next draw.
  		for(int i = 0; ImagePanel.Flash && i < LinkInterfaceList.Length; i++)
  		{
  			if(LinkInterfaceList[i][0] != "")	continue;

  			string TargetInterfaceName = (LinkInterfaceList[i][1].Split('_'))[1];

  			//sure Driver and InterFace index
			int matchCount = 0;
			string MatchStr = null;
			MyFileObject M=null;
			int MatchIndex = 0;
    		for(int mi = 0;!(myObjectList.isModuleLib) && mi<myObjectList.ModuleList.Length;mi++)
    		{
    			if(myObjectList.ModuleList[mi]==null){continue;}
    			if(!(myObjectList.ModuleList[mi] is MyFileObject)){continue;}
    			if(myObjectList.ModuleList[mi] == this) continue;
    			MyFileObject MM = (MyFileObject)myObjectList.ModuleList[mi];
	  			for(int i1 = 0; i1 < MM.InterfaceList.Length; i1++)	//Interface index loop
	  			{
	  				if(TargetInterfaceName == (MM.InterfaceList[i1][1].Split('_'))[1])
	  				{
	  						matchCount++;
	  						MatchStr = MM.Name + "." + MM.InterfaceList[i1][2];
	  						M=MM;
	  						MatchIndex = i1;
	  						// Link-interface ports follow the plain interface ports in IPortList,
	  						// hence the index InterfaceList.Length + i.
	  						Shape.DrawRectangleLine(g,InterfacePreLinkPen,
			  					StartX + MidX + IPortList[InterfaceList.Length + i].MidX,
			  					StartY + MidY + IPortList[InterfaceList.Length + i].MidY,
	  							StartX + MM.MidX + MM.IPortList[i1].MidX,
	  							StartY + MM.MidY + MM.IPortList[i1].MidY);
	  				}
	  			}
			}

			if(matchCount == 1)
			{
				LinkInterfaceList[i][0] = MatchStr;
				IPortList[InterfaceList.Length+i].TargetIPort = M.IPortList[MatchIndex];
			}
  		}

		for(int i = 0; i < PORTList.Length; i++)
		{
			PORTList[i].DrawPin(g, StartX, StartY);
		}
		for(int i = 0; i < ZWireList.Length; i++)
		{
			ZWireList[i].DrawPin(g, StartX, StartY);
		}

		if(!(myObjectList.isModuleLib))
		{
			if(myObjectList.MouseOnObject == this)
			{
	  			DrawInterface(g,StartX,StartY);
			}
		}

	}

	/// <summary>
	/// Third pass: wires and their text for both port arrays.
	/// </summary>
	public override void Draw3(Graphics g,int StartX,int StartY)
	{
		if(PackHid)	return;

		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module

		for(int i = 0; i < PORTList.Length; i++)
		{
   			PORTList[i].DrawWire(g, myObjectList, StartX, StartY);	//line & string
		}
		for(int i = 0; i < ZWireList.Length; i++)
		{
   			ZWireList[i].DrawWire(g, myObjectList, StartX, StartY);	//line & string
		}
	}

	/// <summary>
	/// Draws the line index of PORTList wires only.
	/// </summary>
	public void DrawLineIndex(Graphics g, int StartX, int StartY)
	{
		if(PackHid)	return;

		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module

		for(int i = 0; i < PORTList.Length; i++)
		{
   			PORTList[i].DrawLineIndex(g, myObjectList, StartX, StartY);	//line & string
		}
	}

	
	/// <summary>
	/// Highlight is skipped while the module is being pressed.
	/// </summary>
	public override void DrawHighLight(Graphics g,int StartX,int StartY)
	{
		if(PackHid)	return;

		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module
		if(this.isMousePress)	return;

  		VPanel.Draw(g,StartX,StartY);
	}


	/// <summary>
	/// Simulation gets the press first. A hit suppresses highlighting, and a hit on SimType 101 or
	/// 102 returns before any port or drag handling. A press outside the module clears the
	/// highlight. A pending INTERFACE port is bound to this module, unless it belongs to this
	/// module. The method returns true whenever the press is inside the module.
	/// </summary>
	public override bool MouseDown1(int mX, int mY)	//press module
	{
		if(PackHid)	return false;

		bool ON1;
		bool Quit;
		this.SimMouseDown(out ON1,out Quit,mX - MidX,mY - MidY);

		if(ON1)
		{
			IgnoreHighLight = true;
    	}
		if(Quit)	return true;

		if(!(this.MouseIsInside(mX,mY)))	//mouse not on module
		{
			if(this.isHighLight)
			{
				this.isHighLight = false;
			}
    		
    		return ON1;
		}

		if(myObjectList.SelectPort != null && myObjectList.SelectPort.FuncName == "INTERFACE")
		{
  				if(myObjectList.SelectPort.Owner == this)
  				{
					G.FlashBox.Run("不允许连接到自身: "+Name);
  					return true;
  				}
  				myObjectList.SelectPort.TargetModule = this;
  				myObjectList.SelectPort = null;
  				return true;
		}

  		PressPort=false;
  		// In a pack, only MASTER ports of a SYS_iport module respond to clicks; all other ports
  		// are skipped.
  		for(int i = 0; i < PORTList.Length; i++)
  		{
  			if(PackOwner != null)
  			if(ImageName != "SYS_iport" || PORTList[i].ClientType != "MASTER")
  			continue;	//in pack no lock value in port list

  			if(PORTList[i].isMouseInPort(mX,mY))	//mouse in port
  			{
    			IgnoreHighLight = true;

    			PressPort=true;	//press port,not move module

  				// First click: a port that is already linked is unlinked and its mid path is
  				// deleted; an unlinked port becomes the pending SelectPort. Every validation
  				// failure below breaks before SelectPort is cleared, so the first port stays
  				// pending.
  				if(myObjectList.SelectPort == null)
  				{
  					if(PORTList[i].TargetPort != null)	//break link
  					{
    					if(PORTList[i].MidPortIndex != -1)
    					{
    						myObjectList.GPanel.myMidPortList.Delete(PORTList[i].MidPortIndex);
    						PORTList[i].MidPortIndex = -1;
    					}
  						PORTList[i].TargetPort=null;
  						G.CGPanel.RefreshLinePortName();
  					}
  					else
  					{
  						myObjectList.SelectPort = PORTList[i];
  					}
  					break;	//1 port
  				}
  				//--------------------------------------------------------------------
  				int BackColorIndex = myObjectList.SelectPort.ColorIndex;

  				Port SelectPort = myObjectList.SelectPort;	//make SPkey
  				Port Q = PORTList[i];

    			//主端口强制放在前面
    			if(SelectPort.ClientType == "MASTER" && Q.ClientType == "CLIENT")
    			{
    				Port Tmp = SelectPort;
    				SelectPort = Q;
    				Q = Tmp;
    			}

    			if(SelectPort.ClientType == "CLIENT" && Q.ClientType == "CLIENT" && SelectPort.FuncName == ",LINE,")
    			{
    				Port Tmp = SelectPort;
    				SelectPort = Q;
    				Q = Tmp;
    			}

    			if(SelectPort.isBus != Q.isBus)
  				{
  					G.FlashBox.Run("主从端口的总线类型必须相同:\n" + SelectPort.isBus + " " + Q.isBus);
  					break;
    			}

  				if(SelectPort.Owner == Q.Owner && SelectPort.Name == Q.Name)
  				{
  					G.FlashBox.Run("模块自身的同名端口不允许相连:\n" + SelectPort.Name);
  					break;
  				}

  				// A PULL port always takes the other side as its target. A LINE port targets a
  				// MASTER, or otherwise becomes the target. Any other pair must be CLIENT to
  				// MASTER, with the client FuncName found inside the master's FuncName plus ",":
  				// ",PWM," matches ",D2,PWM,". One exception lets ",VCC," accept ",VCC6V-9V,".
  				if(SelectPort.FuncName == ",PULL,")
  				{
  					SelectPort.TargetPort = Q;
  				}
  				else if(Q.FuncName == ",PULL,")
  				{
  					Q.TargetPort = SelectPort;
  				}
  				else if(SelectPort.FuncName == ",LINE,")	//主强制类型
  				{
  					if(Q.ClientType == "MASTER")
  					{
  						SelectPort.TargetPort = Q;
  					}
  					else
  					{
  						Q.TargetPort = SelectPort;
  						SelectPort.TargetPort = null;
  					}
  				}
  				else if(Q.FuncName == ",LINE,")
  				{
  					if(SelectPort.ClientType == "MASTER")
  					{
  						Q.TargetPort = SelectPort;
  					}
  					else
  					{
  						SelectPort.TargetPort = Q;
  						Q.TargetPort = null;
  					}
  				}
  				else
  				{
  					if(SelectPort.ClientType != "CLIENT" || Q.ClientType != "MASTER")
  					{
  						G.FlashBox.Run("只能链接主从端口:\n" + SelectPort.Owner.Name + " " + SelectPort.Name + "\n" + Q.Owner.Name + " " + Q.Name);
  						break;
  					}

  					if((Q.FuncName+",").IndexOf(SelectPort.FuncName)==-1 && 
  					(! (Q.FuncName==",VCC," && SelectPort.FuncName==",VCC6V-9V,")))
  					{
  						G.FlashBox.Run("端口类型不同,无法连接:\n" + SelectPort.FuncName + " -> " + Q.FuncName);
  						break;
  					}
					SelectPort.TargetPort = Q;
  				}

  				// If the first clicked port was a MASTER with a mid path, the index moves to the
  				// port that now holds the link, and the list entry is swapped.
  				if(myObjectList.SelectPort.MidPortIndex != -1 && myObjectList.SelectPort.ClientType == "MASTER")	//master midpath sclectport=first who click
  				{
    					SelectPort.MidPortIndex = myObjectList.SelectPort.MidPortIndex;
    					myObjectList.GPanel.myMidPortList.Swap(SelectPort.MidPortIndex);
    					myObjectList.SelectPort.MidPortIndex = -1;
  				}

  				// The pending port's colour index is reapplied so the new wire keeps the colour it
  				// had while pending.
  				SelectPort.ColorIndex = BackColorIndex;
  				myObjectList.SelectPort = null;
  				G.CGPanel.RefreshLinePortName();

  				break;
  			}
  		}

  		// Wire-bundle ports have no unlink-on-click. Any link to the same module is refused. When
  		// both sides carry a sub-port config, the lengths must match and no position may be '1' on
  		// the client while '0' on the master. For example, "110" against "100" fails at index 1.
  		for(int i = 0; i < ZWireList.Length; i++)
  		{
  			if(ZWireList[i].isMouseInPort(mX,mY))	//mouse in port
  			{
    			PressPort=true;	//pline port

  				if(myObjectList.SelectPort == null)
  				{
  					myObjectList.SelectPort = ZWireList[i];
  					break;	//1 port
  				}
  				//--------------------------------------------------------------------
  				Port SelectPort = myObjectList.SelectPort;	//make SPkey
  				Port Q = ZWireList[i];


    			//!主端口强制放在前面
    			if(SelectPort.ClientType == "MASTER" && Q.ClientType == "CLIENT")
    			{
    				Port Tmp = SelectPort;
    				SelectPort = Q;
    				Q = Tmp;
    			}

    			//!主从端口的总线类型必须相同
    			if(SelectPort.isBus != Q.isBus)
  				{
  					G.FlashBox.Run("主从端口的总线类型必须相同:\n" + SelectPort.isBus + " " + Q.isBus);
  					break;
    			}

  				if(SelectPort.Owner == Q.Owner)
  				{
  					G.FlashBox.Run("不能链接到自身模块:\n" + SelectPort.Owner.Name + " " + SelectPort.Name + "\n" + Q.Owner.Name + " " + Q.Name);
  					break;
  				}

  				if(SelectPort.ClientType != "CLIENT" || Q.ClientType != "MASTER")
  				{
  					G.FlashBox.Run("只能链接主从端口:\n" + SelectPort.Owner.Name + " " + SelectPort.Name + "\n" + Q.Owner.Name + " " + Q.Name);
  					break;
  				}

  				if((Q.FuncName+",").IndexOf(SelectPort.FuncName)==-1) //判断类型是否匹配
  				{
  					G.FlashBox.Run("端口类型不同,无法连接:\n" + SelectPort.FuncName + " -> " + Q.FuncName);
  					break;
  				}

  				bool SubPortMismatch = false;
  				if(Q.SubPortConfig != null && SelectPort.SubPortConfig != null)		//!检查多路端口数量是否一致
  				{
  					if(Q.SubPortConfig.Length != SelectPort.SubPortConfig.Length)
  					{
  						G.FlashBox.Run("端口数目配置不匹配,无法连接:\n" + SelectPort.FuncName + " -> " + Q.FuncName);
  						break;
  					}

  					for(int j = 0;j<Q.SubPortConfig.Length;j++)
  					{
  						if(SelectPort.SubPortConfig[j]=='1' && Q.SubPortConfig[j]=='0')
  						{
  							G.FlashBox.Run("端口数目配置不匹配,无法连接:\n" + SelectPort.FuncName + " -> " + Q.FuncName);
  							SubPortMismatch = true;
  							break;
  						}
  					}
  				}

  				if(!SubPortMismatch)
  				{
					SelectPort.TargetPort = Q;
  					myObjectList.SelectPort = null;
  				}

  				break;
  			}
  		}

  		if(IPortListMouseDown(mX,mY))	PressPort=true;	//interface port

		// A drag starts only when the press is on the module base. The mouse position is stored
		// for the delta in MouseMove1.
		if(myObjectList.MouseOnObject == this && this.isMouseOnBase)	//press in base & not give observer
		{
			this.isMousePress = true;

    		this.Last_mX = mX;
    		this.Last_mY = mY;
		}
		return true;
	}

	/// <summary>
	/// Offsets are relative to the module centre and are mapped to the unrotated frame before every
	/// filled slot sees the press. Several slots can report a hit.
	/// </summary>
	public void SimMouseDown(out bool on,out bool Quit,int mX, int mY)
	{
		on = false;Quit=false;

		if(G.SimulateMode)
		{
			int rx;
			int ry;
			GetRealPoint(mX,mY,out rx,out ry);

			for(int i = 0; i < SimList.Length; i++)
			{
				if(SimList[i] != null)
				{
					if(SimList[i].UserMouseDown(rx,ry))
					{
						on = true;
						if(SimList[i].SimType == 101 || SimList[i].SimType == 102)
						{
							Quit = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Simulation release runs before the new-tick check, so controls are released even during
	/// placement.
	/// </summary>
	public override void MouseUp1(int mX, int mY)	//release module
	{
		if(PackHid)	return;

		SimMouseUp();
		if(this.isNewTick != 0)  return;	//when new tick,only draw port,not module

		this.isMousePress = false;
		ignoreHit=false;
	}

	public void SimMouseUp()
	{
		if(G.SimulateMode)
		{
			for(int i = 0; i < SimList.Length; i++)
			{
				if(SimList[i] != null)
				{
					SimList[i].UserMouseUp();
				}
			}
		}
	}


	/// <summary>
	/// Returns 0 when the mouse is outside and nothing is pressed. Returns 1 when only hover state
	/// changed or a port is being pressed. Returns 2 after the module moved.
	/// </summary>
	public override int MouseMove1(int mX, int mY)
	{
		if(PackHid)	return 0;

		// isNewTick == MaxNewTick is the first move after a new module is placed. SX and SY hold the grab
		// offset, so subtracting them from the mouse puts the module under the cursor. The counter
		// then falls by one on each move, and while it is above 0 the Draw methods skip this
		// module.
		if(this.isNewTick == MaxNewTick)
		{
			this.isNewTick--;

			this.isMousePress = true;
			SX = mX - this.SX;
			SY = mY - this.SY;
			RefreshPanelLocation();
    		this.Last_mX = mX;
    		this.Last_mY = mY;
    		return 2;
		}

		// Later moves count the placement counter down to 0 without further repositioning.
		if(this.isNewTick > 0)	this.isNewTick--;

		//simulate
		SimMouseMove(mX - MidX,mY - MidY);

		if(!(this.MouseIsInside(mX,mY)) && !isMousePress)
		{
			return 0;
		}

		//redraw module need this start
		for(int i = 0; i < PORTList.Length; i++)
		{
			if(PORTList[i].isMouseInPort(mX,mY))
			{
				myObjectList.MouseOnPort = PORTList[i];
			}
		}
		for(int i = 0; i < ZWireList.Length; i++)
		{
			if(ZWireList[i].isMouseInPort(mX,mY))
			{
				myObjectList.MouseOnPort = ZWireList[i];
			}
		}
		for(int i = 0; i < IPortList.Length; i++)	//interface show
		{
			if(IPortList[i].isMouseInPort(mX,mY))
			{
				myObjectList.MouseOnIPort = IPortList[i];
			}
		}
		//redraw module need this end!!


		if(!this.isMousePress)	return 1;

		if(PressPort)	return 1;	//press Port,don't change MouseOnObject


		// The module moves by the mouse delta since the last event, and pack members move by the
		// same delta.
		this.SX  = this.SX + (mX - Last_mX);

    	this.SY = this.SY + (mY - Last_mY);

		PackModuleMove(mX - Last_mX,mY - Last_mY);

    	this.Last_mX = mX;
    	this.Last_mY = mY;


		RefreshPanelLocation();

		return 2;
	}

	/// <summary>
	/// Moves every other HardModule with a non-null PackOwner by the given delta, without comparing
	/// the owners. It has no effect when this module is not in a pack.
	/// </summary>
	public void PackModuleMove(int mX,int mY)
	{
		if(PackOwner != null)	//组成积木块
		{
			for(int i = 0;i<myObjectList.ModuleList.Length;i++)
    		{
    			if(myObjectList.ModuleList[i]==null){continue;}
    			if(myObjectList.ModuleList[i] == this)	continue;
    			if(!(myObjectList.ModuleList[i] is HardModule)){continue;}

	  			HardModule M = (HardModule)myObjectList.ModuleList[i];
    			if(M.PackOwner != null)
    			{
					M.SX = M.SX + mX;
					M.SY = M.SY + mY;
					M.isMoved = true;
					M.RefreshPanelLocation();
    			}
    		}
		}
	}

	public void SimMouseMove(int mX, int mY)
	{
		if(G.SimulateMode)
		{
			int rx;
			int ry;
			GetRealPoint(mX,mY,out rx,out ry);

			for(int i = 0; i < SimList.Length; i++)
			{
				if(SimList[i] != null)
				{
					SimList[i].UserMouseMove(rx,ry);
				}
			}
		}
	}
	
	private void GetRealPoint(int x,int y,out int ox,out int oy)
	{
		int Mx = x;
		int My = y;

		// With free rotation (isFreeAngle), FreeAngle is added in polar form. The final y is negated,
		// so RA.GetXY is assumed to return y pointing up.
		if(isFreeAngle)
		{
			float OldAngle;
			float R = RA.GetR(out OldAngle,Mx,My);	//1 convert
	
	
			OldAngle+=FreeAngle;
	
			float tx=0;	//2 convert
			float ty=0;
			RA.GetXY(out tx,out ty,OldAngle,R);
	
			ox = (int)tx;	//3	back
			oy = 0 - (int)ty;

			return;
		}

		// Quarter turns invert Rol's rotation. At 90 degrees, the panel offset (10,0) maps back to
		// (0,-10). Any other angle yields (0,0).
		switch(Angle)
		{
			case 0:
				ox = Mx;
				oy = My;
				break;
			case 90:
				ox = My;
				oy = 0 - Mx;
				break;
			case 180:
				ox = 0 - Mx;
				oy = 0 - My;
				break;
			case 270:
				ox = 0 - My;
				oy = Mx;
				break;
			default:
				ox=0;
				oy=0;
				break;
		}
	}

	/// <summary>
	/// Restores a saved module. SetAngle runs before SX/SY are assigned, so the saved position is
	/// final. The centre is then stored from that position. Swap runs after the rotation, so
	/// mirroring uses the rotated axis, and a fresh panel is created.
	/// </summary>
	public void SetUserValue(string vName,string vLanguage,int vX,int vY,int vAngle,bool swap)
	{
		this.Name=vName;
		this.Language = vLanguage;
		this.SetAngle(vAngle);
		SX = vX;
		SY = vY;
		//rotate
  		Lastmidx=MidX;
  		Lastmidy=MidY;

		if(swap)	Swap();
		VPanel = new MyFileObjectPanel(this);	//MyFileObject
  		RefreshPanelLocation();
	}

	/// <summary>
	/// Rotation is rebuilt from Angle 0: 90 is one right turn, 180 is two right turns, and 270 is
	/// one left turn. Any other value stays at 0. SX/SY are then recentred on Lastmidx/Lastmidy.
	/// </summary>
	private void SetAngle(int a)
	{
			Angle = 0;
		    switch(a)
		    {
			    case 0:break;
			    case 90:Rol(1);break;
			    case 180:Rol(1);Rol(1);break;
			    case 270:Rol(-1);break;
		    }	//default==0

  			SX=Lastmidx-(Width/2);
  			SY=Lastmidy-(Height/2);
	}
	
	/// <summary>
	/// Updates every changeable port on p's owner that shares p's name. A port becomes CLIENT if
	/// linked and MASTER otherwise, and takes the new FuncName. The update then follows each
	/// PrePort link recursively.
	/// </summary>
	public void RefreshPrePortName(Port p,string FuncName)
	{
		HardModule M = p.Owner;
		for(int i = 0; i < M.PORTList.Length; i++)
		{
			Port SP = M.PORTList[i];
			if(SP.CanChange && SP.Name == p.Name)
			{
				if(SP.TargetPort != null) SP.ClientType = "CLIENT";
				else	SP.ClientType = "MASTER";

				SP.FuncName = FuncName;

				if(SP.PrePort != null)	RefreshPrePortName(SP.PrePort,FuncName);
			}
		}
	}
	/// <summary>
	/// Among changeable LINE ports sharing p's name, p itself becomes MASTER and the others become
	/// CLIENT. All of them take clientp's FuncName.
	/// </summary>
	private void RefreshTargetPortName(Port p,Port clientp)
	{
		string FuncName = clientp.FuncName;
		HardModule M = p.Owner;
  		for(int i = 0; i < M.PORTList.Length; i++)
  		{
  			Port SP = M.PORTList[i];
  			if(SP.CanChange && SP.Name == p.Name && SP.FuncName == ",LINE,")
  			{
  				if(SP == p)
  				{
  					SP.ClientType = "MASTER";
  				}
  				else
  				{
  					SP.ClientType = "CLIENT";
  				}
  				SP.FuncName = FuncName;
  			}
  		}
	}

	/// <summary>
	/// Resets every changeable port sharing p's name to CLIENT/LINE and remembers the last linked
	/// target it finds. If one exists, that target's FuncName is re-applied through
	/// RefreshPrePortName.
	/// </summary>
	private void RefreshTargetPortName1(Port p)
	{
		HardModule M = p.Owner;
		Port pp=null;
		for(int i = 0; i < M.PORTList.Length; i++)
		{
			Port SP = M.PORTList[i];
			if(SP.CanChange && SP.Name == p.Name)
			{
				SP.ClientType = "CLIENT";
				SP.FuncName = ",LINE,";

				if(SP.TargetPort!=null)
				{
					pp = SP.TargetPort;
				}
			}
		}

		if(pp!=null)
		{
			RefreshPrePortName(p,pp.FuncName);
		}
	}

	/// <summary>
	/// Resets same-named changeable ports to CLIENT/LINE, then recurses through each PrePort link.
	/// </summary>
	private void ClearPortName(Port p)
	{
		HardModule M = p.Owner;
		for(int i = 0; i < M.PORTList.Length; i++)
		{
			Port SP = M.PORTList[i];
			if(SP.CanChange && SP.Name == p.Name)
			{
				SP.ClientType = "CLIENT";
				SP.FuncName = ",LINE,";

				if(SP.PrePort != null)	ClearPortName(SP.PrePort);
			}
		}
	}

	/// <summary>
	/// "#3" returns PORTList[3] by index, with no range check. Any other name searches PORTList,
	/// then ZWireList, and returns the first match. An unknown name shows a message box and returns
	/// null.
	/// </summary>
	public Port GetPort(string Name)
	{
		if(Name.StartsWith("#"))
		{
			int idx = Int32.Parse(Name.Remove(0,1));
			return PORTList[idx];
		}

		for(int i = 0; i < PORTList.Length; i++)
		{
			if(PORTList[i].Name == Name)
			{
				return PORTList[i];
			}
		}
		for(int i = 0; i < ZWireList.Length; i++)
		{
			if(ZWireList[i].Name == Name)
			{
				return ZWireList[i];
			}
		}

		MessageBox.Show("<Module.GetPort> 未定义的端口名称: " + this.Name + "." + Name);
		return null;
	}

	//模块90度旋转: X' = -way * Y, Y' = way * X
	public void Rol(int way)	//module Rotate
	{
		// The centre is saved before Width/Height change, so SX/SY can be recentred afterwards.
		// Angle wraps between 270 and 0.
		Lastmidx=MidX;
		Lastmidy=MidY;

		if(way == 1)
		{
			if(Angle==270)
			{
				Angle=0;
			}
			else
			{
				Angle+=90;
			}
		}
		else
		{
			if(Angle==0)
			{
				Angle=270;
			}
			else
			{
				Angle-=90;
			}
		}

		//width and height
		switch(Angle)
		{
			// Size is always rebuilt from the source size, so repeated turns do not accumulate
			// truncation.
			case 0:
				Width =(int)(SourceWidth * Scale);
				Height = (int)(SourceHeight * Scale);
				break;
			case 90:
				Width =(int)(SourceHeight * Scale);
				Height = (int)(SourceWidth * Scale);
				break;
			case 180:
				Width =(int)(SourceWidth * Scale);
				Height = (int)(SourceHeight * Scale);
				break;
			case 270:
				Width =(int)(SourceHeight * Scale);
				Height = (int)(SourceWidth * Scale);
				break;
		}

		// With way 1, a port at (10,0) moves to (0,10) and RIGHT becomes DOWN. With way -1 each
		// direction turns the other way.
		for(int i = 0; i < PORTList.Length; i++)
		{
				float tx = PORTList[i].X;
				PORTList[i].X = (0-way) * PORTList[i].Y;
				PORTList[i].Y = way * tx;

				if(way == 1)
				{
					switch(PORTList[i].DirType)
					{
						case E_DirType.UP:	PORTList[i].DirType = E_DirType.RIGHT;	break;
						case E_DirType.RIGHT:	PORTList[i].DirType = E_DirType.DOWN;	break;
						case E_DirType.DOWN:	PORTList[i].DirType = E_DirType.LEFT;	break;
						case E_DirType.LEFT:	PORTList[i].DirType = E_DirType.UP;	break;
					}
				}
				else
				{
					switch(PORTList[i].DirType)
					{
						case E_DirType.UP:	PORTList[i].DirType = E_DirType.LEFT;	break;
						case E_DirType.RIGHT:	PORTList[i].DirType = E_DirType.UP;	break;
						case E_DirType.DOWN:	PORTList[i].DirType = E_DirType.RIGHT;	break;
						case E_DirType.LEFT:	PORTList[i].DirType = E_DirType.DOWN;	break;
					}
				}
		}

		for(int i = 0; i < ZWireList.Length; i++)
		{
				float tx = ZWireList[i].X;
				ZWireList[i].X = (0-way) * ZWireList[i].Y;
				ZWireList[i].Y = way * tx;

				if(way == 1)
				{
					switch(ZWireList[i].DirType)
					{
						case E_DirType.UP:	ZWireList[i].DirType = E_DirType.RIGHT;	break;
						case E_DirType.RIGHT:	ZWireList[i].DirType = E_DirType.DOWN;	break;
						case E_DirType.DOWN:	ZWireList[i].DirType = E_DirType.LEFT;	break;
						case E_DirType.LEFT:	ZWireList[i].DirType = E_DirType.UP;	break;
					}
				}
				else
				{
					switch(ZWireList[i].DirType)
					{
						case E_DirType.UP:	ZWireList[i].DirType = E_DirType.LEFT;	break;
						case E_DirType.RIGHT:	ZWireList[i].DirType = E_DirType.UP;	break;
						case E_DirType.DOWN:	ZWireList[i].DirType = E_DirType.RIGHT;	break;
						case E_DirType.LEFT:	ZWireList[i].DirType = E_DirType.DOWN;	break;
					}
				}
		}


  		SX=Lastmidx-(Width/2);
  		SY=Lastmidy-(Height/2);

		// Interface port positions depend on the new angle and size, so they are refreshed last.
		this.RefreshIPortList();
	}
}
}
//end of file
