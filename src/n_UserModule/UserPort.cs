/*
 * Holds one port of a user-built module: its function type, name, style, sub-port config,
 * direction and extra value, drawn as a coloured dot with a 20 pixel direction stub. UserPortList
 * owns the ports, passes every mouse event to each one, and reads isMouseIn to draw the hovered
 * port last. The static SelectedPort on that list gets a yellow box here. Positions are mouse
 * coordinates snapped by GetPerNumber plus the static offsets ox and oy, which every port shares
 * and Init resets to zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace n_UserModule
{
    public class UserPort
    {
        /// <summary>
        /// PortR is half the dot size and the hit-box reach; Port2R is the dot's diameter, so the
        /// dot spans X-3 to X+3.
        /// </summary>
        const int PortR = 3;
        const int Port2R = 6;
        /// <summary>
        /// Per is the grid step used by GetPerNumber; the two constants are the step choices.
        /// </summary>
        public const int Per254 = 10;
        public const int Per200 = 8;
        /// <summary>
        /// Per is static, so changing it changes snapping for every port at once.
        /// </summary>
        public static int Per = Per254;

        public UserPortList owner;

        public string Name;
        public string FuncType;
        public string FuncName;
        public string Style;
        public string SubPortConfig;
        /// <summary>
        /// Picks the direction of the stub in Draw; a value outside the four handled cases draws no
        /// stub.
        /// </summary>
        public E_DirType DirType;

        public string ExtValue;

        /// <summary>
        /// Port centre in panel coordinates; UserPortList.ToText saves these minus the module
        /// corner.
        /// </summary>
        public float X;
        public float Y;

        public bool isNew;
        
        public bool isMouseIn;
        public bool isMousePress;

        Pen DirForePen;
        Pen DirBackPen;

        Pen bHighLightPortPen;
        Pen rHighLightPortPen;

        Font f;

        /// <summary>
        /// 新建的偏移值
        /// </summary>
        public static float ox, oy;
        /// <summary>
        /// Resets the shared placement offsets for all ports, not just one.
        /// </summary>
        public static void Init()
        {
            ox = 0;oy = 0;
        }

        public UserPort( string vName, string vFuncType, string vFuncName, string vStyle, string vSubPortConfig, E_DirType vDirType, string vExtValue )
        {
            Name = vName;
            FuncType = vFuncType;
            FuncName = vFuncName;
            DirType = vDirType;
            Style = vStyle;
            SubPortConfig = vSubPortConfig;
            ExtValue = vExtValue;

            isMousePress = false;
            isNew = false;

            DirForePen = new Pen( Color.White, 1 );
            // The 3 wide orange pen is drawn first and the 1 wide white pen on top, giving a white
            // line with an orange outline.
            DirBackPen = new Pen( Color.FromArgb( 255, 128, 0 ), 3 );
            DirBackPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            DirBackPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            bHighLightPortPen = new Pen( Color.Blue, 2 );
            rHighLightPortPen = new Pen( Color.Red, 2 );

            f = new Font( "Courier New", 12 );
        }

        public void Draw( Graphics g, int Index, bool isWireNet )
        {
            // Top-left of the 6 by 6 dot box centred on the port, e.g. X 40 and Y 30 give 37 and
            // 27.
            float x1 = X - PortR;
            float y1 = Y - PortR;

            //************************************
            //* 绘图部分
            //************************************
            Brush b = null;

            // Only "MASTER" and "CLIENT" are filled; any other type shows a box and is drawn
            // without the filled dot.
            if( FuncType == "MASTER" )
            {
                b = Brushes.Red;
            }
            else if( FuncType == "CLIENT" )
            {
                b = Brushes.Blue;
            }
            else
                MessageBox.Show( "<Module Draw> 未知的端口类型: " + FuncType );

            if( b != null )
                g.FillEllipse( b, x1, y1, Port2R, Port2R );

            switch( DirType )
            {
                case E_DirType.UP:
                    g.DrawLine( DirBackPen, X, Y, X, Y - 20 );
                    g.DrawLine( DirForePen, X, Y, X, Y - 20 );
                    break;

                case E_DirType.DOWN:
                    g.DrawLine( DirBackPen, X, Y, X, Y + 20 );
                    g.DrawLine( DirForePen, X, Y, X, Y + 20 );
                    break;

                case E_DirType.LEFT:
                    g.DrawLine( DirBackPen, X, Y, X - 20, Y );
                    g.DrawLine( DirForePen, X, Y, X - 20, Y );
                    break;

                case E_DirType.RIGHT:
                    g.DrawLine( DirBackPen, X, Y, X + 20, Y );
                    g.DrawLine( DirForePen, X, Y, X + 20, Y );
                    break;
            }

            // Compares by reference with the list's static selection, so at most one port across
            // all lists gets the box.
            if( UserPortList.SelectedPort == this )
                g.DrawRectangle( Pens.Yellow, x1 - 1, y1 - 1, Port2R + 2, Port2R + 2 );

            // Red cross with arms of 15 centred on the port, since x1 + PortR equals X.
            if( isWireNet )
            {
                int r = 15;
                g.DrawLine( Pens.Red, x1 + PortR, y1 + PortR, x1 + PortR, y1 + PortR + r );
                g.DrawLine( Pens.Red, x1 + PortR, y1 + PortR, x1 + PortR, y1 + PortR - r );
                g.DrawLine( Pens.Red, x1 + PortR, y1 + PortR, x1 + PortR + r, y1 + PortR );
                g.DrawLine( Pens.Red, x1 + PortR, y1 + PortR, x1 + PortR - r, y1 + PortR );
            }

            if( isMouseIn )
            {
                Pen p = null;

                // Outline colour is the opposite of the fill: red around a client, blue around any
                // other type.
                if( FuncType == "CLIENT" )
                    p = rHighLightPortPen;
                else
                    p = bHighLightPortPen;

                g.DrawEllipse( p, x1, y1, Port2R, Port2R );

                // Hover label reads slot index, name, <type-func>, (style), [sub-config] and ext
                // value.
                string s = Index + " " + Name + "<" + FuncType + "-" + FuncName + "> (" + Style + ")[" + SubPortConfig + "]" + ExtValue;
                SizeF ff = g.MeasureString( s, f );

                g.FillRectangle( Brushes.White, x1 + 20, y1 - ff.Height / 2 + 2, ff.Width, ff.Height );
                g.DrawRectangle( Pens.Red, x1 + 20, y1 - ff.Height / 2 + 2, ff.Width, ff.Height );

                g.DrawString( s, f, Brushes.Black, x1 + 20, y1 - ff.Height / 2 + 3 );
            }
        }

        /// <summary>
        /// True only when the press lands in the hit box; the list stops at the first port that
        /// returns true.
        /// </summary>
        public bool UserMouseDown( MouseEventArgs e, int mX, int mY )
        {
            if( !isMouseInPort( mX, mY ) )
                return false;

            isMousePress = true;
            return true;
        }

        public void UserMouseUp( MouseEventArgs e, int mX, int mY )
        {
            // Clears the press wherever the mouse is released, which ends both a drag and the
            // first-move grab of a new port.
            isMousePress = false;
        }

        public void UserMouseMove( MouseEventArgs e, int mX, int mY )
        {
            // A new port follows the mouse at once on its first move, as if pressed, and stays
            // pressed until the next mouse up.
            if( isNew )
            {
                isNew = false;
                isMousePress = true;

                // With ox and oy at 0 and Per 10, a mouse at 47,23 places the port at 40,20.
                X = ox + GetPerNumber( mX );
                Y = oy + GetPerNumber( mY );
            }
            else
            {
                // Hover is only updated in this branch, so on a new port's first move isMouseIn
                // keeps its previous value.
                isMouseIn = isMouseInPort( mX, mY );

                if( isMousePress )
                {
                    // While pressed the centre jumps to the snapped mouse point, not by the
                    // mouse's movement, so a drag started off-grid snaps at once.
                    X = ox + GetPerNumber( mX );
                    Y = oy + GetPerNumber( mY );
                }
            }
        }

        /// <summary>
        /// Square hit box of PortR, that is 3, on each side of the port centre, borders included.
        /// </summary>
        private bool isMouseInPort( int mX, int mY )
        {
            if( mX >= X - PortR && mX <= X + PortR && mY >= Y - PortR && mY <= Y + PortR )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Integer division snaps down to the grid, e.g. with Per 10, 47 gives 40; negative values
        /// snap toward zero, so -7 gives 0.
        /// </summary>
        public int GetPerNumber( int n )
        {
            return n / UserPort.Per * UserPort.Per;
        }
    }
}
