/*
 * Draws and hit-tests the pop-out box that shows the modules of the library entry under the mouse,
 * beside the tree. RefreshEage measures myModuleList into padded bounds. UserMouseMove builds a
 * four-point bridge polygon from the hovered tree row to the box's left edge, so the pointer can
 * cross from row to box without closing it. Draw fills box and bridge and draws the modules; when
 * one is hovered, DrawExtendMesImage draws a right-side panel with its images and description.
 * Positions add MyModuleLibPanel's scroll offset to this box's SX,SY, and the bounds change only
 * through RefreshEage.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using n_MyObject;
using n_MyObjectList;
using n_Shape;
using n_GUIset;
using n_UIModule;
using n_DescriptionForm;
using n_HardModule;
using n_GUIcoder;
using n_OS;
using n_MainSystemData;

namespace n_ModuleLibPanel 
{
	public static class ModuleDetail
	{
		
		/// <summary>
		/// Gates Draw; UserMouseMove sets and clears it as the pointer enters or leaves.
		/// </summary>
		public static bool ShowDetail;
		/// <summary>
		/// Box origin relative to the library panel's scrolled origin.
		/// </summary>
		public static int  SX,SY;
		public static int Width,Height;
		/// <summary>
		/// Corners of the hovered tree row, relative to the library panel; they form the narrow end
		/// of the bridge.
		/// </summary>
		public static int HTopX,HTopY,HBottomX,HBottomY;
		
		public static bool isMouseOn;
		//鼠标悬挂的组件集合
		public static MyObjectList  myModuleList;
		
		public static MyObjectList [] myModuleListSet;
		
		
		static Brush ModuleMesBackBrush;
		public static Brush BackPanelBrush;
		static GraphicsPath TrigPath;
		public static Pen AreaPen;
		/// <summary>
		/// Remembers whose images are loaded, so images are reread only when the hovered module
		/// changes.
		/// </summary>
		static MyObject LastMouseOnObject;
		static Image[] ModuleImageList;
		/// <summary>
		/// 初始化
		/// </summary>
		public static void  Init()
		{
			ShowDetail=false;
			
			SX=20;
			SY=100;
			minX=0;maxX=0;minY=0;maxY=0;
			isMouseOn=false;
			myModuleListSet=new MyObjectList[100];
			myModuleList=null;
			TrigPath=null;
			ModuleMesBackBrush=new SolidBrush(Color.FromArgb(240,255,255,255));
			// Alpha is zero, so the 16-pixel outline Draw strokes with this pen is invisible.
			AreaPen=new Pen(Color.FromArgb(0,0,0,0),16);
			if(SystemData.isBlack) BackPanelBrush=new SolidBrush(Color.FromArgb(50,65,80));
			else BackPanelBrush=new SolidBrush(Color.White);
		}
		static int minX=0,maxX=0,minY=0,maxY=0;
		public static void RefreshEage()
		{
			// Pads the module area 20 left, 80 right, 40 top and bottom. Modules spanning x
			// 0..200, y 0..100 give minX -20, maxX 280, Width 300, Height 180.
			Shape.GetArea(myModuleList,ref minX,ref minY,ref maxX,ref maxY);
			minX-=20;maxX+=80;
			minY-=40;maxY+=40;
			Width=maxX-minX;
			Height=maxY-minY;
		}
		public static void UserMouseMove(int mX,int mY)
		{
			if(myModuleList==null)return;
			
			// The bridge's far edge reaches 60 px above and below the row, clamped to the box:
			// HTopY 150 with SY+minY 100 gives TPos 100.
			int TPos=HTopY-60;
			if(TPos<SY+minY)TPos=SY+minY;
			int BPos=HBottomY+60;
			if(BPos>SY+maxY)BPos=SY+maxY;

			Point p1=new Point(MyModuleLibPanel.SX+HTopX,MyModuleLibPanel.SY+HTopY);
			Point p2=new Point(MyModuleLibPanel.SX+HBottomX,MyModuleLibPanel.SY+HBottomY);
			// The far edge sits one pixel inside the box's left edge.
			Point p3=new Point(MyModuleLibPanel.SX+SX+minX+1,MyModuleLibPanel.SY+TPos);
			Point p4=new Point(MyModuleLibPanel.SX+SX+minX+1,MyModuleLibPanel.SY+BPos);
			Point[] ArrayPoint={p1,p3,p4,p2};
			if(TrigPath!=null)TrigPath.Dispose();
			TrigPath=new GraphicsPath();
			TrigPath.Reset();
			TrigPath.AddPolygon(ArrayPoint);
			
			Region LinkRegion=new Region();
			LinkRegion.MakeEmpty();
			LinkRegion.Union(TrigPath);
			
			// The bridge is tested in library-panel coordinates, hence the added SX,SY. The box
			// test uses mX,mY as passed, already relative to the scrolled panel.
			if(LinkRegion.IsVisible(MyModuleLibPanel.SX+mX,MyModuleLibPanel.SY+mY) || (mX>=SX+minX && mX<=SX+maxX && mY>=SY+minY && mY<=SY+maxY))
			{
				isMouseOn=true;
				ShowDetail=true;
			}
			else 
			{
				// In click mode, leaving does not close the box; otherwise the hovered tree row
				// and module list are cleared.
				if(!SystemData.ModuleLibClick)
				{
					isMouseOn=false;
					if(ModuleTree.CurrentItemView!=null)
					{
						ModuleTree.CurrentItemView.isMouseOn=false;
						ModuleTree.CurrentItemView=null;
					}
					myModuleList=null;
					ShowDetail=false;
				}
			}
			LinkRegion.Dispose();
			// Forwards the mouse relative to this box so the list can track its hovered module.
			if(isMouseOn) myModuleList.UserMouseMove(mX-SX,mY-SY);
		}
		public static void Draw(Graphics g,int StartX,int StartY)
		{
			if(ShowDetail)
			{
				Rectangle LibMarkRect=new Rectangle(StartX+SX+minX,StartY+SY+minY,maxX-minX,maxY-minY);
				GraphicsPath m_GraphicsPath=Shape.CreateRoundedRectanglePath(LibMarkRect);
				g.DrawPath(AreaPen,m_GraphicsPath);
				g.FillPath(BackPanelBrush,m_GraphicsPath);
				m_GraphicsPath.Dispose();
				// The bridge is filled with the box's brush so both read as one shape.
				if(TrigPath!=null)g.FillPath(BackPanelBrush,TrigPath);
				myModuleList.DrawImage(g,StartX+SX,StartY+SY);
				if(myModuleList.MouseOnObject!=null)DrawExtendMesImage(g,StartX+SX,StartY+SY);
			}
		}
		/// <summary>
		/// Highlights the hovered module and draws its description in a rounded panel below it,
		/// right of the tree; Draw uses DrawExtendMesImage instead.
		/// </summary>
		public static void DrawExtendMes(Graphics g,int StartX,int StartY)
		{
			MyObject m=myModuleList.MouseOnObject;
			ModuleMessage mm=null;
			
			// The highlight sits 4 px outside the module on each side.
			int XPos=StartX+m.SX-4;
			int YPos=StartY+m.SY-4;
			int Wid=m.Width-1+8;
			int Hei=m.Height-1+8;
			
			g.DrawRectangle(GUIset.组件高亮边框_Pen1,XPos,YPos,Wid,Hei);
			
			// The message comes from the module's mm array at GetLIndex; for other object types
			// only the highlight is drawn.
			if(m is HardModule)
			{
				HardModule hm=(HardModule)m;
				int Index=hm.GetLIndex();
				mm=hm.mm[Index];
			}
			if(m is UIModule)
			{
				UIModule uim=(UIModule)m;
				int Index=uim.GetLIndex();
				mm=uim.mm[Index];
			}
			if(mm == null) return;
			YPos=StartY+m.SY+m.Height;
			int PanelWidth = G.CGPanel.Width-ModuleTree.Width-10;
			int PanelStartX= ModuleTree.Width;
			
			int PanelStartY= YPos+20;
			int tLeft=10;
			int tLeftHead=tLeft+10;
			int tLeftText=tLeft+40;
			int tLeftHead1=tLeft+10;
			int tLeftText1=tLeft+40;

			int Height=DescriptionForm.SearchHeight(mm,PanelWidth);
			Rectangle ModuleMesPanelRect=new Rectangle(PanelStartX,PanelStartY,PanelWidth,Height);
			GraphicsPath ExtendPath=Shape.CreateRoundedRectanglePath(ModuleMesPanelRect);
			
			g.FillPath(ModuleMesBackBrush,ExtendPath);
			ExtendPath.Dispose();

			PanelStartY+=5;
			g.DrawString(mm.UserName+":",n_MesPanel.MesPanel.extendHeadFont,Brushes.DarkOrange,PanelStartX+tLeftHead,PanelStartY);
			PanelStartY=PanelStartY+20;
			// MeasureString with a width limit wraps the text, and its height advances the Y
			// cursor.
			SizeF MySize=GUIset.mg.MeasureString(mm.ModuleMes,n_MesPanel.MesPanel.extendFont,PanelWidth-tLeftText1);
			RectangleF NetAreaRect=new RectangleF(PanelStartX+tLeftText1,PanelStartY,MySize.Width,MySize.Height);
			g.DrawString(mm.ModuleMes,n_MesPanel.MesPanel.extendFont,Brushes.DimGray,NetAreaRect);
			PanelStartY=PanelStartY+(int)MySize.Height;
		   	for(int i=0;i<mm.MemberMesList.Length;i++)
		  	{
		   		// Members whose names begin with "OS_" are not listed.
		   		if(mm.MemberMesList[i].UserName.StartsWith("OS_")) continue;
		  		PanelStartY+=5;
		   		g.DrawString(mm.MemberMesList[i].UserName+":",n_MesPanel.MesPanel.extendHeadFont,Brushes.SlateBlue,PanelStartX+tLeftHead1,PanelStartY);
		   		PanelStartY=PanelStartY+20;
				MySize=GUIset.mg.MeasureString(mm.MemberMesList[i].Mes,n_MesPanel.MesPanel.extendFont,PanelWidth-tLeftText);
				NetAreaRect=new RectangleF(PanelStartX+tLeftText,PanelStartY,MySize.Width,MySize.Height);
				g.DrawString(mm.MemberMesList[i].Mes,n_MesPanel.MesPanel.extendFont,Brushes.DimGray,NetAreaRect);
				PanelStartY=PanelStartY+(int)MySize.Height;
			}
		}
		
		public static void DrawExtendMesImage(Graphics g,int StartX,int StartY)
		{
			MyObject m=myModuleList.MouseOnObject;
			ModuleMessage mm=null;
			
			int XPos=StartX+m.SX-4;
			int YPos=StartY+m.SY-4;
			int Wid=m.Width-1+8;
			int Hei=m.Height-1+8;
			
			g.DrawRectangle(GUIset.组件高亮边框_Pen1,XPos,YPos,Wid,Hei);
			
			if(m is HardModule)
			{
				HardModule hm=(HardModule)m;
				int Index=hm.GetLIndex();
				mm=hm.mm[Index];
			}
			if(m is UIModule)
			{
				UIModule uim=(UIModule)m;
				int Index=uim.GetLIndex();
				mm=uim.mm[Index];
			}
			if(mm == null) return;
			// A fixed 340-px panel flush with the right edge, full height; the SearchHeight result
			// is overwritten.
			int PanelWidth = 340;
			int PanelStartX= G.CGPanel.Width-PanelWidth;
			int PanelStartY= 0;
			int tLeft=2;
			int tLeftHead=tLeft+10;
			int tLeftText=tLeft+40;
			int tLeftHead1=tLeft+10;
			int tLeftText1=tLeft+40;

			int Height=DescriptionForm.SearchHeight(mm,PanelWidth);
			Height=G.CGPanel.Height;
			Rectangle ModuleMesPanelRect=new Rectangle(PanelStartX,PanelStartY,PanelWidth,Height);
			g.FillRectangle(ModuleMesBackBrush,ModuleMesPanelRect);
			g.DrawLine(Pens.CornflowerBlue,PanelStartX,PanelStartY,PanelStartX,Height);

			
			// Images start at y 100, and the text follows below the last one.
			PanelStartY=100;
			// Old images are disposed before loading. ModuleImageList holds comma-separated file
			// names relative to BasePath; an empty string means none.
			if(LastMouseOnObject!=myModuleList.MouseOnObject)
			{	
				LastMouseOnObject=myModuleList.MouseOnObject;
				string ImageFileName=((HardModule)LastMouseOnObject).ModuleImageList;
				if(ModuleImageList!=null)foreach(Image im in ModuleImageList)im.Dispose();
				ModuleImageList=null;
				if(ImageFileName!="")
				{
					string[] FileName=ImageFileName.Split(',');
					ModuleImageList=new Image[FileName.Length];
					for(int i=0;i<FileName.Length;i++)
					{
						ModuleImageList[i]=Image.FromFile(((HardModule)LastMouseOnObject).BasePath+FileName[i]);
					}
				}
			}
			if(ModuleImageList!=null){	
				for(int i=0;i<ModuleImageList.Length;i++)
				{
					int w=ModuleImageList[i].Width;
					int h=ModuleImageList[i].Height;
					// Wider images shrink to PanelWidth-4 keeping their aspect, then are centred:
					// 500x300 becomes 336x201.
					if(w>PanelWidth-4)
					{
						w=PanelWidth-4;
						h=(ModuleImageList[i].Height*w)/ModuleImageList[i].Width;
					}
					g.DrawImage(ModuleImageList[i],PanelStartX+(PanelWidth-w)/2,PanelStartY,w,h);
					PanelStartY=PanelStartY+h;
				}
			}
			g.DrawString(mm.UserName+":",n_MesPanel.MesPanel.extendHeadFont,Brushes.DarkOrange,PanelStartX+tLeftHead,PanelStartY);
			PanelStartY=PanelStartY+20;

			SizeF MySize=GUIset.mg.MeasureString(mm.ModuleMes,n_MesPanel.MesPanel.extendFont,PanelWidth-tLeftText1);
			RectangleF NetAreaRect=new RectangleF(PanelStartX+tLeftText1,PanelStartY,MySize.Width,MySize.Height);
			g.DrawString(mm.ModuleMes,n_MesPanel.MesPanel.extendFont,Brushes.DimGray,NetAreaRect);
			PanelStartY=PanelStartY+(int)MySize.Height;
		   	for(int i=0;i<mm.MemberMesList.Length;i++)
		  	{
		   		if(mm.MemberMesList[i].UserName.StartsWith("OS_")) continue;
		  		PanelStartY+=5;
		   		g.DrawString(mm.MemberMesList[i].UserName+":",n_MesPanel.MesPanel.extendHeadFont,Brushes.SlateBlue,PanelStartX+tLeftHead1,PanelStartY);
		   		PanelStartY=PanelStartY+20;
				MySize=GUIset.mg.MeasureString(mm.MemberMesList[i].Mes,n_MesPanel.MesPanel.extendFont,PanelWidth-tLeftText);
				NetAreaRect=new RectangleF(PanelStartX+tLeftText,PanelStartY,MySize.Width,MySize.Height);
				g.DrawString(mm.MemberMesList[i].Mes,n_MesPanel.MesPanel.extendFont,Brushes.DimGray,NetAreaRect);
				PanelStartY=PanelStartY+(int)MySize.Height;
			}
		}
	}
}
