/*
 * Abstract base for every diagram box. It holds position, size, selection and highlight flags, an
 * optional side panel (VPanel) and a ring buffer of debug samples. Subclasses supply the three
 * drawing passes and the first-stage mouse handlers. The base MouseDown2 and MouseMove2 pass
 * events to VPanel only while the box is highlighted. MouseUp2 removes certain box types when they
 * are released over the recycler. AddDebugData fills the ring buffer, GetDebugData reads it back
 * by sample age, and DrawDebug plots it while adapting the plot range for the next frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using n_MyPanel;
using n_ImagePanel;
using n_GUIset;
using n_MyObjectList;
using n_GVar;

namespace n_MyObject
{
    //************************************************************
    //*    图箱模块: 所有图箱模块的基类
    //************************************************************
    abstract public class MyObject
    {
        /// <summary>
        /// Sets defaults for a new box. DataList gets 1025 zeroed entries, and the debug plot range
        /// starts at -50..50 until the first DrawDebug adjusts it.
        /// </summary>
        public MyObject( )
        {
			ExYLPadding = 0;
			ExYHPadding = 0;
			ExXPadding = 0;
			
			AutoMove = false;

            WidthPadding = 10;
            HeightPadding = 0;

            // PasteMoveTime is static, so creating any box resets this shared counter for all of
            // them.
            PasteMoveTime = 0;
			NeedPasteMove = false;
            CanFloat = false;
            isMousePress = false;

            Last_mX = 0;
            Last_mY = 0;
			
			SX = 0;
            SY = 0;
			
			Angle = 0;

            isMoved = false;
            isHighLight = false;
            isSelect = false;
            IgnoreHighLight = false;

            ChipIndex = -1;

			isNewTick = 0;

            DataList = new int[ 1025 ];
            DataListChanged = false;

            DebugOpen = false;

            DebugValue = new int[ DebugLength ];
            DebugIndex = 0;

            MinDebugData = -50;
            MaxDebugData = 50;
        }
		
		/// <summary>
		/// MaxNewTick is where a new object's placement countdown starts. DebugLength sizes the
		/// ring buffer read by GetDebugData; the plot reads 201 of its samples.
		/// </summary>
		public const int MaxNewTick = 3;
		public const int DebugLength = 400;

        public string Name;
        public int Index;

        //--图箱左上角坐标
        protected int myX;
        protected int myY;
        public bool AutoMove;
        /// <summary>
        /// Written together with the real position by the SX and SY setters, so a direct set leaves
        /// the position and the target equal.
        /// </summary>
        public  int targetSX;
        public  int targetSY;

        //--图箱默认宽度与高度 - 会根据端口数量与文字内容加以修改
        protected int WidthPadding;
        protected int HeightPadding;
        public int Width;
        public int Height;
		public int ChipIndex;
		
		public int Angle;

        //--图箱是否可以浮起来
        public bool CanFloat;
        
		public bool ignoreHit;

		public int isNewTick;

        //--这个变量设定在列表中 - 指示出该图箱属于哪个列表
        public MyObjectList myObjectList;
        
        //--如果该变量为真, 则可以获取 [无] 的背景
        public bool IgnoreHighLight;

        //--跟鼠标有关的指针
        public bool isMouseOnBase;
        public bool isMousePress;
        public int Last_mX;
        public int Last_mY;
        public bool isMoved;

        //--这个变量设定进行高光显示
        public bool isHighLight;
        public bool isSelect;
        public bool NeedPasteMove;
        public static int PasteMoveTime;

        //--右侧的扩展面板
        public MyPanel VPanel;

        //--扩展的上方部分宽度 ( 默认情况下这些变量都为0 - 没有扩展 )
        public int ExYHPadding;
        public int ExYLPadding;
        public int ExXPadding;
		
		public int[ ] DataList;
        public bool DataListChanged;

		/// <summary>
		/// Set by MouseIsInside when the hit falls in the extra band above or below the body rather
		/// than on the body itself.
		/// </summary>
		protected bool OnYPadding;
		
		public abstract void Remove( );
		
        //--绘图部分
        public abstract bool MouseIsInEX( int mX, int mY );
        public abstract void Draw1( Graphics g, int StartX, int StartY );   //<- 底部的管线部分绘图
        public abstract void Draw2( Graphics g, int StartX, int StartY );   //<- 底部的管线曲线部分绘图
        public abstract void Draw3( Graphics g, int StartX, int StartY );   //<- 图箱绘图部分 - 这个部分保证在管线部分的最上面
        public abstract void DrawHighLight( Graphics g, int StartX, int StartY );

        //--响应鼠标消息
        public abstract bool MouseDown1( int mX, int mY );
        /// <summary>
        /// Returns false unless the box is highlighted and has a panel; otherwise returns the
        /// panel's own result.
        /// </summary>
        public          bool MouseDown2( int mX, int mY )
        {
            if( !isHighLight )       //<- 未被选择
                return false;

            if( VPanel == null )    // <- 无右侧扩展面板 - 这种情况下, 只有当前被选中时才传递扩展面板
                return false;

            return VPanel.MouseDown( mX, mY );
        }

        public abstract void MouseUp1( int mX, int mY );
        public          void MouseUp2( int mX, int mY )
        {
            if( VPanel != null )
                VPanel.MouseUp( mX, mY );

            // Converts panel coordinates to unscaled canvas coordinates, with AScale in 1024ths.
            // For example, StartX 100, mX 300 and AScale 512 give (400 * 512) / 1024 = 200.
            int tX = ( G.CGPanel.StartX + mX ) * ImagePanel.AScale / 1024;
            int tY = ( G.CGPanel.StartY + mY ) * ImagePanel.AScale / 1024;

            if( G.CGPanel.myRecycler.isInside( tX, tY ) )
            {
                // Only a box still marked as pressed is removed. GVar and GNote boxes are removed
                // directly; MyFileObject boxes are removed and then resource errors are
                // re-checked; other types stay.
                if( isMousePress )
                {
                    if( this is GVar || this is n_GNote.GNote )
                        Remove( );
					
					if( this is n_MyFileObject.MyFileObject )
					{
						Remove( );
                        G.CGPanel.RefreshResourceError();
					}
                }
            }
        }

        public abstract int  MouseMove1( int mX, int mY );
        public          bool MouseMove2( int mX, int mY )
        {
            if( !isHighLight )       //<- 未被选择
                return false;

            if( VPanel == null )    // <- 无右侧扩展面板 - 这种情况下, 只有当前被选中时才传递扩展面板
                return false;

            return VPanel.MouseMove( mX, mY );
        }
		
		
		
        //*****************************************************************
        //*      get     SX (横坐标)  /   set     MidX  自动扩展
        //*      get     SY (纵坐标)  /   set     MidY  自动扩展
        //*
        //*      get     MidX
        //*      get     MidY
        //*****************************************************************
        public int SX
        {
            get
            {
                return myX;
            }
            set
            {
                targetSX = value;
                myX = value;
            }
        }

        /// <summary>
        /// Uses integer halving, so an odd width rounds down: myX 10 and Width 25 give MidX 22.
        /// </summary>
        public int MidX
        {
            get
            {
                return myX + Width / 2;
            }
        }
		
        public int SY
        {
            get
            {
                return myY;
            }
            set
            {
                targetSY = value;
                myY = value;
            }
        }

        public int MidY
        {
            get
            {
                return myY + Height / 2;
            }
        }

        /// <summary>
        /// Hit test for a layout with the panel below the box. It covers the body with its vertical
        /// padding and no ExXPadding. While highlighted, it also covers the visible panel, the
        /// vertical gap between the body and VPanel.Y (within the body's or the panel's width), and
        /// the subclass's MouseIsInEX area.
        /// </summary>
        public bool MouseIsInside备份竖直面板( int mX, int mY )
        {

            //***************************************
            //* 优先: 命中主体对象本身
            //***************************************
            if( mX >= MidX - Width / 2 &&
                mX <= MidX + Width / 2 &&
                mY >= MidY - Height / 2 - ExYHPadding &&
                mY <= MidY + Height / 2 + ExYLPadding )
            {
                return true;
            }

            //***************************************
            //* 其次: 命中右侧对应面板
            //***************************************
            if( isHighLight && VPanel.Visible && VPanel.MouseIsInside( mX, mY ) )
                return true;
            if( isHighLight && mX > MidX - Width / 2 && mX < MidX + Width / 2 && mY > MidY + Height / 2 && mY < VPanel.Y )
                return true;
            if( isHighLight && mX > VPanel.X && mX < VPanel.X + VPanel.Width && mY > MidY + Height / 2 && mY < VPanel.Y )
                return true;
            if( isHighLight && MouseIsInEX( mX, mY ) )
                return true;

            return false;
        }

        /// <summary>
        /// Same test for a layout with the panel to the right. The gaps checked are the horizontal
        /// strip between the body's right edge and VPanel.X, level with either the body or the
        /// panel.
        /// </summary>
        public bool MouseIsInside备份右边面板( int mX, int mY )
        {

            //***************************************
            //* 优先: 命中主体对象本身
            //***************************************
            if( mX >= MidX - Width / 2 &&
                mX <= MidX + Width / 2 &&
                mY >= MidY - Height / 2 - ExYHPadding &&
                mY <= MidY + Height / 2 + ExYLPadding )
            {
                return true;
            }

            //***************************************
            //* 其次: 命中右侧对应面板
            //***************************************
            if( isHighLight && VPanel.Visible && VPanel.MouseIsInside( mX, mY ) )
                return true;
            if( isHighLight && mY > MidY - Height / 2 && mY < MidY + Height / 2 && mX > MidX + Width / 2 && mX < VPanel.X )
                return true;
            if( isHighLight && mY > VPanel.Y && mY < VPanel.Y + VPanel.Height && mX > MidX + Width / 2 && mX < VPanel.X )
                return true;
            if( isHighLight && MouseIsInEX( mX, mY ) )
                return true;

            return false;
        }

        /// <summary>
        /// The current hit test checks only the body, widened by ExXPadding on both sides,
        /// ExYHPadding above and ExYLPadding below. Both flags are cleared first, so a miss leaves
        /// them false.
        /// </summary>
        public bool MouseIsInside( int mX, int mY )
        {
			isMouseOnBase = false;
			
			OnYPadding = false;
			
            //***************************************
            //* 优先: 命中主体对象本身
            //***************************************
            if( mX >= MidX - Width / 2 - ExXPadding &&
                mX <= MidX + Width / 2 + ExXPadding &&
                mY >= MidY - Height / 2 - ExYHPadding &&
                mY <= MidY + Height / 2 + ExYLPadding )
            {
				isMouseOnBase = true;
				
                // For example, with myY 100, Height 40 and ExYHPadding 10, an mY of 95 is a hit
                // with OnYPadding set.
                if( mY < MidY - Height / 2 || mY > MidY + Height / 2 )
					OnYPadding = true;
				
                return true;
            }

            return false;
        }

        //*************************************************
        //*		刷新面板位置
        //*************************************************
        public void RefreshPanelLocation( )
        {
            // Puts the panel WidthPadding to the right of the box and aligns their tops. For
            // example, myX 50, Width 80 and padding 10 give X 140.
            if( VPanel != null )
            {
				VPanel.X = myX + Width + WidthPadding;
				VPanel.Y = myY;
            }
        }

        public int[ ] DebugValue;
        public int DebugIndex;

        public bool DebugOpen;

        int MinDebugData;
        int MaxDebugData;

        public Brush DebugBackBrush;
        public Brush DebugTextBrush;

        /// <summary>
        /// Draws only in global debug mode with this box's DebugOpen set. The 200x100 plot sits 10
        /// px below the box. The SX and SY parameters hide the properties of the same name inside
        /// this method.
        /// </summary>
        public void DrawDebug( Graphics g, int StartX, int StartY, int SX, int SY )
        {
            if( !G.DebugMode || !this.DebugOpen )
                return;

            int i;

            // Centres the 200-wide plot under the box; a box 100 wide gives x0 = -50.
            int x0 = ( this.Width - 200 ) / 2;

            g.FillRectangle( DebugBackBrush, StartX + SX + x0, StartY + SY + this.Height + 10, 200, 100 );
            g.DrawRectangle( Pens.DimGray, StartX + SX + x0, StartY + SY + this.Height + 10, 200, 100 );

            g.DrawString( this.GetDebugData( 0 ).ToString( ), GUIset.DebugFont, DebugTextBrush, StartX + SX + x0, StartY + SY + this.Height + 25 );

            int MinData = this.GetDebugData( 0 );
            // Max and min both start from the newest sample, so each call recalculates the range
            // from the visible samples.
            int MaxData = this.GetDebugData( 0 );

            float YL0 = StartY + SY + this.Height + 10;
            float YH0 = YL0 + 100;

            float XL0 = StartX + SX + x0;
            float XH0 = XL0 + 200;

            // Any exception from the drawing calls is swallowed, so the range update below still
            // runs.
            try
            {
                g.DrawString( this.MaxDebugData.ToString( ), GUIset.ModuleNameFont, Brushes.DimGray, XL0 - 35, YL0 - 15 );
                g.DrawString( this.MinDebugData.ToString( ), GUIset.ModuleNameFont, Brushes.DimGray, XL0 - 35, YH0 );

                // Maps a value to a height with integer math: Min sits at the bottom and Max at
                // the top. With range -50..50, a value of 0 lands 50 px above the bottom.
                g.DrawString( this.GetDebugData( 0 ).ToString( ), GUIset.ModuleNameFont, Brushes.OrangeRed, 
                              XL0 - 40, YH0 - ( GetDebugData( 0 ) - this.MinDebugData ) * 100 / ( this.MaxDebugData - this.MinDebugData ) - 8 );

                // The newest sample is at the left edge and each step to the right is one sample
                // older. The running min and max cover ages 0 to 199.
                for( i = 0; i < 200; i++ )
                {
                    g.DrawLine( Pens.Red, XL0 + i, YH0 - ( GetDebugData( i ) - this.MinDebugData ) * 100 / ( this.MaxDebugData - this.MinDebugData ),
                                XL0 + i + 1, YH0 - ( GetDebugData( i + 1 ) - this.MinDebugData ) * 100 / ( this.MaxDebugData - this.MinDebugData ) );

                    if( MinData > this.GetDebugData( i ) )
                        MinData = this.GetDebugData( i );

                    if( MaxData < this.GetDebugData( i ) )
                        MaxData = this.GetDebugData( i );
                }
            }
            catch
            {

            }

            // Pads the observed range by a tenth of its spread, but by at least 30. Samples 0..500
            // give -50..550, and constant samples of 7 give -23..37. The padded range is used by
            // the next call, so the scale trails the data by one frame.
            int dt = ( MaxData - MinData ) / 10;
            if( dt < 30 )
                dt = 30;

            MinData = MinData - dt;
            MaxData = MaxData + dt;

            this.MinDebugData = MinData;
            this.MaxDebugData = MaxData;
        }

        /// <summary>
        /// Advances before writing, so DebugIndex always points at the newest sample. The first
        /// sample after construction lands in slot 1.
        /// </summary>
        public void AddDebugData( int d )
        {
            this.DebugIndex++;

            if( this.DebugIndex == DebugLength )
                this.DebugIndex = 0;

            this.DebugValue[ this.DebugIndex ] = d;
        }

        /// <summary>
        /// Takes an age (0 = newest) and counts back from DebugIndex, wrapping by adding
        /// DebugLength. For example, DebugIndex 3 and age 5 give slot 398.
        /// </summary>
        public int GetDebugData( int i )
        {
            i = this.DebugIndex - i;

            if( i < 0 )
                i = i + DebugLength;

            return this.DebugValue[ i ];
        }
    }
}
