/*
 * Stores a module's ports in a fixed array of 310 slots, where null means a free slot. AddPort
 * fills the first free slot and makes this list the port's owner; Delete clears the slot holding a
 * given port. ToText writes each port as a comment-style text line, with its position relative to
 * the module origin. Draw paints the port under the mouse last, and the mouse handlers pass events
 * to the ports. PressedPort and SelectedPort are static, so they are shared by every list, and
 * assigning SelectedPort fires the PortSelChanged callback.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;


namespace n_UserModule
{
    public class UserPortList
    {
        const int MaxPortListLength = 310;
        public UserPort[ ] PortList;

        public delegate void D_PortSelChanged( );
        /// <summary>
        /// Called on every assignment to SelectedPort, even when the value does not change.
        /// </summary>
        public static D_PortSelChanged PortSelChanged;

        public static UserPort PressedPort;
        private static UserPort t_SelectedPort;
        public static UserPort SelectedPort
        {
            get
            {
                return t_SelectedPort;
            }
            set
            {
                t_SelectedPort = value;
                if( PortSelChanged != null )
                    PortSelChanged( );
            }
        }

        public UserPortList( )
        {
            PortList = new UserPort[ MaxPortListLength ];
        }

        /// <summary>
        /// Replaces the array instead of clearing it, so any code still holding the old PortList
        /// keeps the old ports.
        /// </summary>
        public void ClearPortList( )
        {
            PortList = new UserPort[ MaxPortListLength ];
        }

        public string AddPort( UserPort u, bool CheckName )
        {
            int i;

            // A duplicate name only triggers a warning box; the port is still added.
            if( CheckName )
            {
                for( i = 0; i < PortList.Length; i++ )
                {
                    if( PortList[ i ] == null )
                        continue;

                    if( PortList[ i ].Name == u.Name )
                    {
                        MessageBox.Show( "注意: 已经有了同名端口, 请您自行确保正确性" );
                        break;
                    }
                }
            }

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                {
                    PortList[ i ] = u;
                    u.owner = this;
                    
                    return null;
                }
            }

            // Returns null on success and an error message when every slot is taken. In that case
            // the port's owner is not set.
            return "端口列表已满";
        }

        public void Delete( UserPort up )
        {
            int i;

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;

                // Matches by reference, and only the first matching slot is cleared.
                if( PortList[ i ] == up )
                {
                    PortList[ i ] = null;
                    break;
                }
            }
        }

        public string ToText( int moduleX, int moduleY, bool isWire )
        {
            string t = "";
            int i;

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;

                if( isWire )
                {
                    // When a wire port has no sub-port config and the deleSetValue callback is
                    // set, its line is built with an empty config and the callback's result
                    // becomes SubPortConfig. The "IO6" default style is applied only afterwards,
                    // so the callback sees the style as it was.
                    if( PortList[ i ].SubPortConfig == null || PortList[ i ].SubPortConfig == "" )
                    {
                        if( UserModule.deleSetValue != null )
                        {
                            // Leading and trailing commas are trimmed from FuncName. Positions are
                            // relative to the module: port X 130 with moduleX 100 writes 30.
                            string tex = "//[总线] " + PortList[ i ].FuncType + " " + PortList[ i ].FuncName.Trim( new char[ ] { ',' } ) + " " +
                                PortList[ i ].Name + " " + PortList[ i ].DirType + " " + ( PortList[ i ].X - moduleX ) + " " + ( PortList[ i ].Y - moduleY ) + " " + 
                                PortList[ i ].Style + " " + PortList[ i ].SubPortConfig + ",\n";
                            PortList[ i ].SubPortConfig = UserModule.deleSetValue( tex );
                        }
                    }

                    if( PortList[ i ].Style == null || PortList[ i ].Style == "" )
                        PortList[ i ].Style = "IO6";

                    t = t + "//[总线] " + PortList[ i ].FuncType + " " + PortList[ i ].FuncName.Trim( new char[ ] { ',' } ) + " " +
                        PortList[ i ].Name + " " + PortList[ i ].DirType + " " + ( PortList[ i ].X - moduleX ) + " " + ( PortList[ i ].Y - moduleY ) + " " + 
                        PortList[ i ].Style + " " + PortList[ i ].SubPortConfig + ",\n";
                }
                else
                {
                    // The port form ends with ExtValue instead of Style and sub-port config.
                    t = t + "//[端口] " + PortList[ i ].FuncType + " " + PortList[ i ].FuncName.Trim( new char[ ] { ',' } ) + " " +
                        PortList[ i ].Name + " " + PortList[ i ].DirType + " " + ( PortList[ i ].X - moduleX ) + " " + ( PortList[ i ].Y - moduleY ) + " " + 
                        PortList[ i ].ExtValue + ",\n";
                }
            }

            return t;
        }

        public void Draw( Graphics g, bool isWireNet )
        {
            int i;
            UserPort tempPort = null;
            int tempI = 0;

            // The port under the mouse is held back and drawn after the loop so it paints on top.
            // Each port receives its slot index.
            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;
                else
                {
                    if( PortList[ i ].isMouseIn )
                    {
                        tempPort = PortList[ i ];
                        tempI = i;
                        continue;
                    }
                }

                PortList[ i ].Draw( g, i, isWireNet );
            }

            if( tempPort != null )
                tempPort.Draw( g, tempI, isWireNet );
            
        }

        /// <summary>
        /// Only the first port hit takes the press and is recorded in the static PressedPort.
        /// </summary>
        public bool UserMouseDown( MouseEventArgs e, int mX, int mY )
        {
            int i;
            // If no port takes the press, the result stays false and PressedPort keeps its
            // previous value.
            bool r = false;

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;

                if( PortList[ i ].UserMouseDown( e, mX, mY ) )
                {
                    r = true;
                    PressedPort = PortList[ i ];
                    break;
                }
            }

            return r;
        }

        /// <summary>
        /// Release and move events go to every port, not only to the pressed one.
        /// </summary>
        public void UserMouseUp( MouseEventArgs e, int mX, int mY )
        {
            int i;

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;

                PortList[ i ].UserMouseUp( e, mX, mY );
            }
        }

        public void UserMouseMove( MouseEventArgs e, int mX, int mY )
        {
            int i;

            for( i = 0; i < PortList.Length; i++ )
            {
                if( PortList[ i ] == null )
                    continue;

                PortList[ i ].UserMouseMove( e, mX, mY );
            }
        }
    }
}
