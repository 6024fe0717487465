/*
 * Geometry and drawing helpers for the module canvas: rounded-rectangle paths, the bounding box of
 * a module list, the exit point of a direction from a padded box, and three ways to draw a
 * connector. All methods are static and keep no state. The drawing methods only issue calls on the
 * Graphics and Pen they receive, and the box-to-box overload treats its coordinates as box
 * centers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using n_MyObjectList;
using n_MyFileObject;
using n_ImagePanel;
using n_UserModule;
namespace n_Shape
{
    static class Shape
    {
        /// <summary>
        /// Builds the outline clockwise from the top-left corner, alternating quarter arcs of
        /// radius 4 with straight edges. For rect (0,0,100,50) the top edge runs from x 4 to 96.
        /// Rectangles narrower or shorter than 8 make the corner arcs overlap.
        /// </summary>
        public static GraphicsPath CreateRoundedRectanglePath(Rectangle rect)
        {
            int radius = 4;
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, radius * 2, radius * 2, 180, 90);
            path.AddLine(rect.X + radius, rect.Y, rect.Right - radius, rect.Y);
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y, radius * 2, radius * 2, 270, 90);
            path.AddLine(rect.Right, rect.Y + radius, rect.Right, rect.Y + rect.Height - radius);
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y + rect.Height - (radius * 2), radius * 2, radius * 2, 0, 90);
            path.AddLine(rect.Right - radius, rect.Bottom, rect.X + radius, rect.Bottom);
            path.AddArc(rect.X, rect.Bottom - (radius * 2), radius * 2, radius * 2, 90, 90);
            path.AddLine(rect.X, rect.Bottom - radius, rect.X, rect.Y + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Same outline with radius 15, so rectangles under 30 wide or high overlap at the corners.
        /// </summary>
        public static GraphicsPath CreateRoundedRectanglePath1(Rectangle rect)
        {
            int radius = 15;
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, radius * 2, radius * 2, 180, 90);
            path.AddLine(rect.X + radius, rect.Y, rect.Right - radius, rect.Y);
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y, radius * 2, radius * 2, 270, 90);
            path.AddLine(rect.Right, rect.Y + radius, rect.Right, rect.Y + rect.Height - radius);
            path.AddArc(rect.X + rect.Width - (radius * 2), rect.Y + rect.Height - (radius * 2), radius * 2, radius * 2, 0, 90);
            path.AddLine(rect.Right - radius, rect.Bottom, rect.X + radius, rect.Bottom);
            path.AddArc(rect.X, rect.Bottom - (radius * 2), radius * 2, radius * 2, 90, 90);
            path.AddLine(rect.X, rect.Bottom - radius, rect.X, rect.Y + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Outputs the bounding box of SX, SY, Width and Height over the non-null modules. The
        /// first non-null module seeds all four values; if every slot is null, they keep the
        /// caller's values. Example: modules at (10,20) size 30x40 and (50,5) size 10x10 give min
        /// (10,5) and max (60,60).
        /// </summary>
        public static void GetArea(MyObjectList myModuleList, ref int MinX, ref int MinY, ref int MaxX, ref int MaxY)
        {
            bool isFirst = true;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null) continue;
                if (isFirst)
                {
                    isFirst = false;
                    MinX = myModuleList.ModuleList[i].SX;
                    MinY = myModuleList.ModuleList[i].SY;
                    MaxX = myModuleList.ModuleList[i].SX + myModuleList.ModuleList[i].Width;
                    MaxY = myModuleList.ModuleList[i].SY + myModuleList.ModuleList[i].Height;
                    continue;
                }
                if (MinX > myModuleList.ModuleList[i].SX)
                    MinX = myModuleList.ModuleList[i].SX;
                if (MinY > myModuleList.ModuleList[i].SY)
                    MinY = myModuleList.ModuleList[i].SY;
                if (MaxX < myModuleList.ModuleList[i].SX + myModuleList.ModuleList[i].Width)
                    MaxX = myModuleList.ModuleList[i].SX + myModuleList.ModuleList[i].Width;
                if (MaxY < myModuleList.ModuleList[i].SY + myModuleList.ModuleList[i].Height)
                    MaxY = myModuleList.ModuleList[i].SY + myModuleList.ModuleList[i].Height;
            }

        }


        /// <summary>
        /// Finds where a ray from center (mX, mY) in direction (mForceX, mForceY) crosses the box
        /// grown by padding on each side. Adding 1 to each magnitude avoids division by zero, and a
        /// zero or negative component points toward the negative side. Comparing the slope with
        /// height over width picks either the top/bottom edges or the side edges. Example: size
        /// 90x40, padding 5, force (10, 2) gives a 100x50 box and slope 3/11, below 0.5, so the
        /// point lies 50 right and 13 down.
        /// </summary>
        public static void GetCross(int padding, int mX, int mY, int mWidth, int mHeight, int mForceX, int mForceY, ref int cmX, ref int cmY)
        {
            mWidth += (padding * 2);
            mHeight += (padding * 2);
            float tgA = Math.Abs(mForceX) + 1;
            float tgB = Math.Abs(mForceY) + 1;
            float OSX = 0, OSY = 0;
            if (tgB / tgA > (float)mHeight / (float)mWidth)
            {
                OSX = (tgA * (mHeight / 2) / tgB);
                OSY = (mHeight / 2);
            }
            else
            {
                OSX = (mWidth / 2);
                OSY = (tgB * (mWidth / 2) / tgA);
            }
            if (mForceX > 0)
                cmX = mX + (int)OSX;
            else
                cmX = mX - (int)OSX;

            if (mForceY > 0)
                cmY = mY + (int)OSY;
            else
                cmY = mY - (int)OSY;

        }

        /// <summary>
        /// Draws an elbow of three lines: vertical from A to half the height difference, horizontal
        /// across to BX, then vertical to B. When AY is above BY, the one-pixel offsets extend the
        /// outer lines into the middle one. With AY 0 and BY 5, truncation makes the middle line
        /// run from y 2 to y 3.
        /// </summary>
        public static void DrawRectangleLine(Graphics g, Pen LinePen, int AX, int AY, int BX, int BY)
        {
            int one = AX;
            int oney = AY + (BY - AY) / 2;
            int two = BX;
            int twoy = BY - (BY - AY) / 2;


            g.DrawLine(LinePen, AX, AY, one, oney + 1);
            g.DrawLine(LinePen, one, oney, two, twoy);
            g.DrawLine(LinePen, two, twoy - 1, BX, BY);

        }

        /// <summary>
        /// The control points sit |BY - AY| below A and above B, so the curve leaves A heading down
        /// and enters B from above.
        /// </summary>
        public static void DrawRectangleLine1(Graphics g, Pen LinePen, int AX, int AY, int BX, int BY)
        {
            int offset = Math.Abs(BY - AY);

            g.DrawBezier(LinePen, AX, AY, AX, AY + offset, BX, BY - offset, BX, BY);
        }

        /// <summary>
        /// Treats each (X, Y) as a box center with a width and height, and draws a Bezier from an
        /// edge of one box to an edge of the other.
        /// </summary>
        public static void DrawRectangleLine(Graphics g, Pen LinePen, int vAX, int vAY, int vAW, int vAH, int vBX, int vBY, int vBW, int vBH)
        {
            int AX, AY, AW, AH;
            int BX, BY, BW, BH;
            bool Mirror = false;
            // Orders the boxes so A is the left one, and equal X also swaps. Mirror records the
            // swap so the final curve still runs from the first box to the second.
            if (vAX < vBX)
            {
                AX = vAX;
                AY = vAY;
                AW = vAW;
                AH = vAH;
                BX = vBX;
                BY = vBY;
                BW = vBW;
                BH = vBH;
            }
            else
            {
                AX = vBX;
                AY = vBY;
                AW = vBW;
                AH = vBH;
                BX = vAX;
                BY = vAY;
                BW = vAW;
                BH = vAH;
                Mirror = true;
            }

            int one, oney, two, twoy;
            // A's right edge lies past B's left edge, so the boxes overlap horizontally. The curve
            // joins the facing top and bottom edges, with both control points at the vertical
            // midpoint.
            if (AX + AW / 2 > BX - BW / 2)
            {
                if (AY < BY)
                {
                    AY += AH / 2;
                    BY -= BH / 2;
                }
                else
                {
                    AY -= AH / 2;
                    BY += BH / 2;
                }
                int Center = AY + (BY - AY) / 2;
                one = AX;
                oney = Center;
                two = BX;
                twoy = Center;
            }
            else
            if (AY + AH / 2 > BY - BH / 2 && AY - AH / 2 < BY + BH / 2)
            {
                AX += AW / 2;
                BX -= BW / 2;

                int Center = AX + (BX - AX) / 2;
                one = Center;
                oney = AY;
                two = Center;
                twoy = BY;
            }
            else
            {
                // Diagonal placement: the larger of the horizontal and vertical gaps between the
                // nearest edges decides whether side edges or top/bottom edges are joined.
                if (AY < BY)
                {
                    if (Math.Abs((AX + AW / 2) - (BX - BW / 2)) > Math.Abs((AY + AH / 2) - (BY - BH / 2)))
                    {
                        AX += AW / 2;
                        BX -= BW / 2;
                        int Center = AX + (BX - AX) / 2;
                        one = Center;
                        oney = AY;
                        two = Center;
                        twoy = BY;
                    }
                    else
                    {
                        AY += AH / 2;
                        BY -= BH / 2;
                        int Center = AY + (BY - AY) / 2;
                        one = AX;
                        oney = Center;
                        two = BX;
                        twoy = Center;
                    }
                }
                else
                {
                    if (Math.Abs((AX + AW / 2) - (BX - BW / 2)) > Math.Abs((AY - AH / 2) - (BY + BH / 2)))
                    {
                        AX += AW / 2;
                        BX -= BW / 2;
                        int Center = AX + (BX - AX) / 2;
                        one = Center;
                        oney = AY;
                        two = Center;
                        twoy = BY;
                    }
                    else
                    {
                        AY -= AH / 2;
                        BY += BH / 2;
                        int Center = AY + (BY - AY) / 2;
                        one = AX;
                        oney = Center;
                        two = BX;
                        twoy = Center;
                    }

                }
            }
            // In the mirrored case the points are passed in reverse, so the path runs in the
            // caller's A-to-B order.
            if (Mirror == false)
                g.DrawBezier(LinePen, AX, AY, one, oney, two, twoy, BX, BY);
            else
                g.DrawBezier(LinePen, BX, BY, two, twoy, one, oney, AX, AY);

        }
    }
}
