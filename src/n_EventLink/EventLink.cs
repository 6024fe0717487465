/*
 * Keeps a list of ELNote links and draws each one as a dashed Bezier curve from its source module
 * to its target EventIns. Notes are resolved lazily: Draw calls SearchNoteData for any note not
 * yet marked isOK, using the module array passed to the constructor. When a target EventIns has
 * been deleted, Draw clears the matching rows in the source module's event list and removes the
 * note. Clear only resets Length, so later Add calls overwrite old slots.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using n_MyObject;
using n_MyFileObject;
using n_EventIns;
using n_ImagePanel;
using n_GUIset;

namespace n_EventLink
{
    public class EventLink
    {
        private MyObject[ ] ModuleList;
        private ELNote[ ] EventList;
        private int Length;

        private Pen LinePen;
        private Pen LinePen1;

        public EventLink( MyObject[ ] vModuleList )
        {
            ModuleList = vModuleList;
            // Fixed capacity of 100 notes. Delete leaves null holes below Length, and Add fills
            // them again.
            EventList = new ELNote[ 100 ];
            Length = 0;

            AdjustableArrowCap B = new AdjustableArrowCap( 3, 4, true );

			// The dark theme gets a green link colour and the light theme an orange one.
			if( n_MainSystemData.SystemData.isBlack )
				LinePen = new Pen( Color.FromArgb( 170, 220, 110 ), 1 );
			else
                LinePen = new Pen( Color.FromArgb( 230, 130, 65 ), 1 );

            // The curve is drawn starting at the target end (p4), so this start cap puts the
            // arrowhead on the EventIns.
            LinePen.CustomStartCap = B;
            LinePen.DashStyle = DashStyle.Dash;
            LinePen.DashPattern = new float[] { 10, 10 };

            // This pen uses the background colour and the same 10-on, 10-off dash pattern, shifted
            // by 10. It is drawn first, so its dashes fill the gaps of the coloured pen and hide
            // whatever lies underneath.
            LinePen1 = new Pen( GUIset.myBackColor, 1 );
            LinePen1.DashStyle = DashStyle.Dash;
            LinePen1.DashPattern = new float[] { 10, 10 };
            LinePen1.DashOffset = 10;
        }

        public void Clear( )
        {
            Length = 0;
        }

        public void Add( ELNote n )
        {
            int i;

            // The first null slot below Length is reused before the list grows.
            for( i = 0; i < Length; i++ )
            {
                if( EventList[ i ] == null )
                {
                    EventList[ i ] = n;
                    return;
                }
            }

            EventList[ Length ] = n;
            Length++;
        }

        public void Delete( string ModuleName, string InnerName )
        {
            int i;

            for( i = 0; i < Length; i++ )
            {
                if( EventList[ i ] == null )
                    continue;

                if( EventList[ i ].ModuleName == ModuleName &&
                    EventList[ i ].InnerName == InnerName )
                {
                    // The slot is set to null rather than compacted, so Length and the indices of
                    // other notes stay the same.
                    EventList[ i ] = null;
                }
            }
        }

        public void Draw( Graphics g, int StartX, int StartY )
        {
            int i, k, d, X, Y;

            for( i = 0; i < Length; i++ )
            {
                if( EventList[ i ] == null )
                    continue;

                if( !EventList[ i ].isOK )
                    SearchNoteData( EventList[ i ] );

                if( EventList[ i ].Target is EventIns && EventList[ i ].EventSource != null )
                {
                    EventIns t = ( EventIns )EventList[ i ].Target;
                    MyFileObject s = EventList[ i ].EventSource;

                    // If the source module's name no longer matches the EventIns's recorded
                    // source, the entry name is rebuilt as "<module name>_<EventType>".
                    if( t.EventSource != s.Name )
                        t.EventEntry = s.Name + "_" + t.EventType;

                    if( t.isDeleted )
                    {
                        // Blanks column 0 of every source event row whose column 2 equals this
                        // note's InnerName, then drops the note and moves on.
                        for( k = 0; k < EventList[ i ].EventSource.EventList.Length; k++ )
                        {
                            if( s.EventList[ k ][ 2 ] == EventList[ i ].InnerName )
                                s.EventList[ k ][ 0 ] = "";
                        }

                        Delete( EventList[ i ].ModuleName, EventList[ i ].InnerName );
                        continue;
                    }

                    // Vertical bend is 80% of the horizontal distance, taken as a positive value.
                    // For example, target SX 300 and source MidX 100 give d = 160. The control
                    // points then sit 160 px below the source and 160 px above the target.
                    d = ( t.SX - s.MidX ) * 8 / 10;

                    if( d < 0 )
                        d = -d;

                    X = s.MidX;
                    // The curve starts a quarter of the module's height below its bottom edge. It
                    // ends at the target's left edge, half its height above its top.
                    Y = s.MidY + s.Height * 3 / 4;

                    Point p1 = new Point( StartX + X, StartY + Y );
                    Point p2 = new Point( StartX + X, StartY + Y + d );

                    X = t.SX;
                    Y = t.MidY - t.Height;

                    Point p3 = new Point( StartX + X, StartY + Y - d );
                    Point p4 = new Point( StartX + X, StartY + Y );

                    g.DrawBezier( LinePen1, p4, p3, p2, p1 );
                    g.DrawBezier( LinePen, p4, p3, p2, p1 );
                }
            }
        }

        private void SearchNoteData( ELNote e )
        {
            int i;

            // Takes the first MyFileObject whose Name matches, then the first EventIns whose
            // EventEntry equals TargetName. That EventIns gets the source module as its owner.
            for( i = 0; i < ModuleList.Length; i++ )
            {
                if( ModuleList[ i ] == null )
                    continue;

                if( !( ModuleList[ i ] is MyFileObject ) )
                    continue;

                MyFileObject m = ( MyFileObject )ModuleList[ i ];

                if( m.Name != e.ModuleName )
                    continue;

                e.EventSource = m;
                break;
            }

            for( i = 0; i < ModuleList.Length; i++ )
            {
                if( ModuleList[ i ] == null )
                    continue;

                if( !( ModuleList[ i ] is EventIns ) )
                    continue;

                EventIns t = ( EventIns )ModuleList[ i ];

                if( t.EventEntry != e.TargetName )
                    continue;

                t.owner = e.EventSource;
                e.Target = t;
                    
                break;
            }

            // This is set even when nothing matched, so an unresolved note is not searched again;
            // Draw skips it because Target is not an EventIns.
            e.isOK = true;
        }
    }
}
