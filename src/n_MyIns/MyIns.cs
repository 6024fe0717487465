/*
 * Abstract base for all instruction blocks in the visual editor. Blocks form a doubly linked chain
 * through PreIns and NextIns, and FormatLocation places each following block under its
 * predecessor, indenting after block openers and outdenting at else and end markers. MouseDown1
 * either inserts a new FuncIns through the add button or starts a press. MouseMove1 counts moves
 * and, once a press becomes a drag, detaches the block with its nested body, moves it and looks
 * for a drop target held in myObjectList.TipIns. MouseUp1 then treats the press as a click,
 * deletes the chain into the recycler, or splices it after the target. Init must run before the
 * add images are drawn.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using n_GUIcoder;


using n_MyObject;
using n_MyObjectList;
using n_MainSystemData;
using n_OS;
using n_ImagePanel;
using n_GUIcoder;
using n_EXP;
using n_IfElseIns;
using n_ForeverIns;
using n_CondiEndIns;
using n_WhileIns;
using n_FuncIns;
using n_ElseIns;
using n_Shape;
using n_UserFunctionIns;
using n_GUIset;
using n_LoopIns;
using n_EventIns;
using n_GUICommon;
using c_MIDI;

namespace n_MyIns {
    public abstract class MyIns : MyObject {
        protected const int EXPStartX = 53;


        /// <summary>
        /// Used by subclasses as the width and top offset of the vertical body stripe.
        /// </summary>
        protected const int LineOffset = 5;
        protected const int HeadRectYOffset = 0;
        protected const int HeadStringYOffset = 2;

        /// <summary>
        /// The drag handle point sits at (SX + 10, SY - 20); MouseMove1 uses this point to find a
        /// drop target. FindX is also the selection bar offset and the extra gap in FormatLocation.
        /// </summary>
        const int FindX = 10;
        const int FindY = -20;
        /// <summary>
        /// Number of mouse moves with the button held before a press is treated as a drag instead
        /// of a click.
        /// </summary>
        const int MaxClickTimes = 4;

        /// <summary>
        /// Size of the add-button image and of the hit areas in MouseAddNear and MouseAddOn.
        /// </summary>
        const int AddWidth = 20;
        protected Brush FlowBackColor;
        protected Brush FlowForeColor;
        protected Brush EventBackColor;
        protected Brush EventNameBackColor;
        protected Brush EventForeColor;
        protected Brush UserBackColor;

        public bool Visible;
        public bool ShowFollow;

        SolidBrush SelectBrush;
        SolidBrush BackBlockBrush;
        /// <summary>
        /// Counts mouse moves since the press. MouseUp1 compares it with MaxClickTimes to tell a
        /// click from a drag.
        /// </summary>
        int ClickTime;
        /// <summary>
        /// Chooses the mode of FormatLocation: true sets animation targets, false moves blocks
        /// immediately.
        /// </summary>
        bool NeedMove = false;
        public bool ShowTip;


        public MyIns() {
            ignoreHit = true;

            Visible = true;
            ShowFollow = true;
            WidthPadding = 0;
            ExYLPadding = 0;
            AddNear = false;
            AddOn = false;
            Width = 150;
            Height = AddWidth;
            ClickTime = 0;
            ShowTip = false;

            PreIns = null;
            NextIns = null;
            isMouseOn = false;

            BackBlockBrush = new SolidBrush(Color.FromArgb(46, 67, 75));
            SelectBrush = new SolidBrush(Color.FromArgb(200, Color.OrangeRed));

            // The theme flag is read once per block at construction, so a theme change only
            // affects blocks created afterwards.
            if (SystemData.isBlack) {

                EventBackColor = new SolidBrush(Color.FromArgb(155, 210, 156));
                EventNameBackColor = new SolidBrush(Color.FromArgb(120, 180, 130));
                EventForeColor = Brushes.Black;
                UserBackColor = EventBackColor;

                MoveLine = new Pen(Color.WhiteSmoke, 1);
                TipLine = new Pen(Color.Yellow, 4);
            } else {
                EventBackColor = new SolidBrush(Color.FromArgb(200, 135, 50));
                EventNameBackColor = new SolidBrush(Color.FromArgb(130, 190, 140));
                EventForeColor = Brushes.Black;
                UserBackColor = Brushes.MediumPurple;

                MoveLine = new Pen(Color.SlateGray, 1);
                TipLine = new Pen(Color.Blue, 4);
            }
          
            

            if (SystemData.isBlack) {
                FlowBackColor = new SolidBrush(Color.FromArgb(226, 219, 152));
            } else {
                FlowBackColor = new SolidBrush(Color.FromArgb(210, 170, 30));
            }

            FlowForeColor = Brushes.Black;


        }


        Pen MoveLine;
        Pen TipLine;


        public bool AddNear;
        public bool AddOn;






        static Font PortFont = new Font("Courier New", 11, FontStyle.Bold);

        public static bool MidMoveAll = false;



        public override bool MouseIsInEX(int mX, int mY) {
            // Always false, so blocks never report a hit in this region.
            return false;
        }

        /// <summary>
        /// Moves the drawn position (myX, myY) toward targetSX and targetSY by one fifth of the
        /// remaining distance per redraw, at least 1 px. For example, an offset of 23 moves by 4,
        /// then 3 (19 left), and the last few steps by 1 px.
        /// </summary>
        private void Refresh0() {
            int offL = myX - targetSX;
            int offH = myY - targetSY;
            int n = 5;

            if (AutoMove) {
                if (offL < 0) {
                    int L = (0 - offL) / n;
                    if (L == 0)
                        L = 1;
                    myX += L;
                }
                if (offL > 0) {
                    int L = (offL) / n;
                    if (L == 0)
                        L = 1;
                    myX -= L;
                }

                if (offH < 0) {
                    int H = (0 - offH) / n;
                    if (H == 0)
                        H = 1;
                    myY += H;
                }
                if (offH > 0) {
                    int H = (offH) / n;
                    if (H == 0)
                        H = 1;
                    myY -= H;
                }
                // Animation stops only when both axes match exactly. The invalidate call requests
                // another repaint, which keeps stepping the animation.
                if (myX == targetSX && myY == targetSY)
                    AutoMove = false;
                G.CGPanel.Invalidate();
            }
        }


        /// <summary>
        /// Subclasses implement these for clicks and hovers; the base class calls them from
        /// MouseUp1 and MouseMove1.
        /// </summary>
        public abstract void UserMouseClick(int mX, int mY);
        public abstract void UserMouseMove(bool isMouseOn, int mX, int mY);





        public override void Draw2(Graphics g, int StartX, int StartY) {
            if (Visible == false) return;

            if (isNewTick!=0) {
                return;
            }

            // The animation advances once per Draw2 call, so its speed depends on the repaint
            // rate.
            Refresh0();

            if (isSelect) {
                // The selection bar is 5 px wide, FindX pixels left of the block, and extends 3 px
                // above and below it.
                g.FillRectangle(SelectBrush, StartX+SX-FindX, StartY+ SY-3, 5, Height+6);
            }

            if (ShowFollow) {
                // Add images appear only on blocks that accept followers. AddOn (pointer on the
                // button) takes priority over AddNear (pointer near the block).
                if(!(this is CondiEndIns) ||( this as CondiEndIns).CanLinked) {
                  
                    if (AddOn) {
                        g.DrawImage(BackImage1, StartX + SX - AddWidth, StartY + SY + Height - AddWidth- 2, AddWidth, AddWidth);

                    } else if (AddNear) {
                        g.DrawImage(BackImage0, StartX + SX - AddWidth, StartY + SY + Height - AddWidth- 2, AddWidth, AddWidth);
                    } else { }


                }
            }

            // Else and end markers, event heads and user function heads get no drag handle.
            if (this is ElseIns || this is CondiEndIns || this is EventIns || this is UserFunctionIns) {

            } else {
                //识别
                if (isMousePress) {
               
                    if (n_MainSystemData.SystemData.isBlack) {


                    // The handle is a circle at the FindX/FindY point joined to the block's top
                    // edge by a line; only the outer circle's colour depends on the theme.
                    g.FillEllipse(Brushes.WhiteSmoke, StartX + SX + FindX - 5, StartY + SY + FindY - 5, FindX, FindX);
                    g.DrawLine(MoveLine, StartX + SX + FindX, StartY + SY + FindY, StartX + SX + FindX, StartY + SY);
                    g.FillEllipse(Brushes.LightGreen, StartX + SX + FindX - 4, StartY + SY + FindY - 4, 8, 8);

                } else {


                        g.FillEllipse(Brushes.Green, StartX + SX + FindX - 5, StartY + SY + FindY - 5, FindX, FindX);
                        g.DrawLine(MoveLine, StartX + SX + FindX, StartY + SY + FindY, StartX + SX + FindX, StartY + SY);
                        g.FillEllipse(Brushes.LightGreen, StartX + SX + FindX - 4, StartY + SY + FindY - 4, 8, 8);
                    }
                }
            }
        }

        public override void Draw3(Graphics g, int StartX, int StartY) {
            if (Visible == false) return;

            if (isNewTick!=0) {
                return;
            }


        }



        public override void DrawHighLight(Graphics g, int StartX, int StartY) {
            if (Visible == false) return;

            if (isNewTick!=0) {
                return;
            }
            if (ShowTip) {
                // The drop target is outlined 4 px outside its bounds.
                g.DrawRectangle(TipLine,  StartX + SX - 4, StartY + SY - 4, Width + 8, Height + 8);
          
            }



        }


        //-------------------

        public override void Remove() {
            // Only this block's slot is cleared; the array length stays the same and its chain
            // links are not changed.
            for (int i = 0; i < myObjectList.ModuleList.Length; i++) {
                if (myObjectList.ModuleList[i] == null)
                    continue;
                if (myObjectList.ModuleList[i] == this) {
                    myObjectList.ModuleList[i] = null;
                    break;
                }
            }
        }



        public override bool MouseDown1(int mX, int mY) {

            if (Visible == false) return false;

            //点击延长号
            if (ShowFollow && AddOn) {
                // Pressing the add button inserts a new FuncIns after this block. The new block
                // copies this block's expression text if this is a FuncIns, and uses the default
                // text otherwise.
                if (!(this is CondiEndIns) || (this as CondiEndIns).CanLinked) {
                
                    FuncIns NewIns = new FuncIns();
                    if (this is FuncIns) {
                        // The starting position is only a seed; FormatLocation below sets the
                        // final target.
                        NewIns.SetUserValue(GUICommon.SearchName(G.CGPanel), (this as FuncIns).MyEXP.Get(), SX - NewIns.Width, SY + Height, 0);
                    } else {
                        NewIns.SetUserValue(GUICommon.SearchName(G.CGPanel), "?void @MFUNC 模块类 功能指令", SX - NewIns.Width, SY + Height, 0);
                    }

                    G.CGPanel.myModuleList.Add(NewIns);


                    // Splice: this → new block → the old next block, with both back links updated.
                    MyIns NextTemp = NextIns;
                    NextIns = NewIns;
                    NewIns.PreIns = this;
                    NewIns.NextIns = NextTemp;
                    if (NextTemp != null) NextTemp.PreIns = NewIns;

                    // NeedMove is set only around this call, so the new block and everything after
                    // it slide to their new slots.
                    NeedMove = true;
                    FormatLocation(this);
                    NeedMove = false;
                    G.CGPanel.SelPanel.CancelSelect();

                    Music.PlaySound(5, 93, 100);

                    return true;
                }
            }

            if (MouseIsInside(mX, mY) == false) {
                return false;
            }

            ClickTime = 0;
            // isMousePress can still be true here only if MouseUp1 left it set during creation
            // ticks. In that case the press jumps straight to drag mode.
            if (isMousePress) ClickTime = MaxClickTimes;
            isMousePress = true;
            Last_mX = mX;
            Last_mY = mY;

            return true;
        }
        public override void MouseUp1(int mX, int mY) {
            if (Visible == false) return;

            if (isMousePress) {
                // Fewer than MaxClickTimes moves while pressed counts as a click.
                if (ClickTime < MaxClickTimes) {
                    UserMouseClick(mX, mY);

                } else {

                    // Mouse coordinates are converted to panel coordinates scaled by AScale/1024.
                    // For example, StartX 100, mX 412 and AScale 512 give 256.
                    int newX = (G.CGPanel.StartX + mX) * ImagePanel.AScale / 1024;
                    int newY = (G.CGPanel.StartY + mY) * ImagePanel.AScale / 1024;


                    //移动到垃圾里
                    if (G.CGPanel.myRecycler.isInside(newX, newY)) {
                        MyIns tempIns = this;
                        if (tempIns is EventIns) {
                            (tempIns as EventIns).isDeleted = true;
                        }
                        // Dropping in the recycler removes this block and every block after it in
                        // its chain.
                        while (tempIns != null) {
                            tempIns.Remove();

                            tempIns = tempIns.NextIns;
                        }
                        if (myObjectList.TipIns != null) {
                            myObjectList.TipIns.ShowTip = false;
                            myObjectList.TipIns = null;
                        }
                        Music.PlaySound(6, 60, 100);

                    } else if (myObjectList.TipIns != null) {//增加模块

                        //断开 TipIns连接
                        MyIns tempNextIns = myObjectList.TipIns.NextIns;
                        myObjectList.TipIns.NextIns = this;
                        PreIns = myObjectList.TipIns; //添加新连接

                        if (tempNextIns != null) {
                            MyIns DifIns = this;
                            while (DifIns.NextIns != null) DifIns = DifIns.NextIns;
                            DifIns.NextIns = tempNextIns;
                            tempNextIns.PreIns = DifIns;
                        }



                        NeedMove = true;
                        // Re-laying out from TipIns animates the inserted chain and everything
                        // below it into place.
                        FormatLocation(myObjectList.TipIns);
                        NeedMove = false;




                        myObjectList.TipIns.ShowTip = false;
                        myObjectList.TipIns = null;
                        G.CGPanel.SelPanel.CancelSelect();
                        Music.PlaySound(5, 93, 100);

                    } else {
                      
                    }
                }
            }
            // While creation ticks remain, the press state is kept so the next MouseDown1 starts a
            // drag.
            if (isNewTick == 0)
                isMousePress = false;

        }


        public bool isActive() {
            // A block counts as active when DataList[2] is nonzero.
            return (this.DataList[2] == 0) ? false : true;
        }



        /// <summary>
        /// Changes every block after this one through the end of the chain, but not this block
        /// itself.
        /// </summary>
        public void SetFollowVisible(bool b) {
            MyIns TipIns = this;
            while (TipIns.NextIns != null) {
                TipIns = TipIns.NextIns;
                TipIns.Visible = b;
            }
        }




        /// <summary>
        /// Walks from StartIns to the end of the chain, placing each next block relative to its
        /// predecessor. X shifts +25 after opener blocks and -25 before end or else markers. Y is
        /// the previous top + previous height + 10 - (next height - font height), but never above
        /// the previous bottom. For example, a previous block at 100 with height 24, a font of 20
        /// and a next height of 24 give 130.
        /// </summary>
        protected void FormatLocation(MyIns StartIns) {//每个模块都需检查下一个是否需更新位置

            while (StartIns.NextIns != null) {
                MyIns TemIns = StartIns.NextIns;

                int OffsetXTemp = 0;
                int ExWidth = 25;

                if (StartIns is FuncIns) {
                    OffsetXTemp = 0;
                }
                // After an opener followed directly by its end marker, the two shifts cancel to 0,
                // so the end sits at the opener's X.
                if (StartIns is WhileIns || StartIns is IfElseIns || StartIns is ElseIns || StartIns is ForeverIns || StartIns is LoopIns || StartIns is EventIns || StartIns is UserFunctionIns) {
                    OffsetXTemp = ExWidth;
                }
                if (TemIns is CondiEndIns) {
                    OffsetXTemp -= ExWidth;
                }
                if (TemIns is ElseIns) {
                    OffsetXTemp -= ExWidth;
                }

                // In animated mode, positions are computed from the predecessor's target rather
                // than its current position, so the whole chain converges on a consistent layout.
                if (NeedMove) {
                    TemIns.targetSX = StartIns.targetSX + OffsetXTemp;
                    int AddValue = StartIns.targetSY + StartIns.Height + FindX - (TemIns.Height - GUIset.ExpFont.Height);
                    TemIns.targetSY = AddValue;
                    if (AddValue < StartIns.targetSY + StartIns.Height) {
                        TemIns.targetSY = StartIns.targetSY + StartIns.Height;
                    }
                    TemIns.AutoMove = true;
                } else {
                    TemIns.SX = StartIns.SX + OffsetXTemp;
                    int AddValue = StartIns.SY + StartIns.Height + FindX - (TemIns.Height - GUIset.ExpFont.Height);
                    TemIns.SY = AddValue;
                    if (AddValue < StartIns.SY + StartIns.Height) {
                        TemIns.SY = StartIns.SY + StartIns.Height;
                    }
                }


                StartIns = TemIns;
            }


        }

        public override int MouseMove1(int mX, int mY) {
            if (Visible == false) return 0;


            //新建模块时
            if (isNewTick == MaxNewTick) {
                isNewTick--;

                if (this is ElseIns || this is CondiEndIns) return 2;

                isMousePress = true;
                SX = mX - Width / 2;
                SY = mY - Height / 2;
                Last_mX = mX;
                Last_mY = mY;

                if (this is IfElseIns || this is WhileIns || this is ForeverIns || this is LoopIns || this is EventIns || this is UserFunctionIns) {
                    FormatLocation(this);
                }

                return 2;
            }

            // Counts down the remaining creation ticks.
            if (isNewTick > 0) isNewTick--;

            isMouseOn = MouseIsInside(mX, mY);

            MouseAddNear(mX, mY);
            MouseAddOn(mX, mY);

            // Markers only update the add-button state and never drag.
            if (this is CondiEndIns || this is ElseIns) return 0;

            UserMouseMove(isMouseOn, mX, mY);

            // Returns 0 when neither hovered nor pressed, 1 when only hovered, and 2 while
            // pressed.
            if (isMouseOn == false && isMousePress == false) return 0;

            if (isMousePress == false) {
                return 1;
            }


            ClickTime++;
            // Becoming a drag detaches a segment from the chain. The scan below finds the
            // segment's last block: openers add 1 to the depth, end markers subtract 1, and an
            // else subtracts 1 only when it does not belong to an if counted during the scan.
            if (ClickTime >= MaxClickTimes) {   //移动延长
                MyIns PreTemp = this;
                int TimesTemp = 0;
                int ifNum = 0;
                bool isSelect = PreTemp.isSelect;


                //先找到最尾端模块
                while (true) {


                    if (PreTemp is EventIns) TimesTemp++;
                    if (PreTemp is UserFunctionIns) TimesTemp++;
                    if (PreTemp is LoopIns) TimesTemp++;
                    if (PreTemp is ForeverIns) TimesTemp++;
                    if (PreTemp is WhileIns) TimesTemp++;
                    if (PreTemp is IfElseIns) {
                        ifNum++;
                        TimesTemp++;
                    }
                    if (PreTemp is CondiEndIns) TimesTemp--;
                    if (PreTemp is ElseIns) {
                        if (ifNum == 0) { //找到未匹配的
                            TimesTemp--;
                        } else {
                            ifNum--;
                        }
                    }

                    // An unselected block stops when the depth returns to 0: a FuncIns stops at
                    // itself, an opener at its matching end. A selected block continues through
                    // the following selected blocks, stopping before the first unselected one or
                    // before the block that makes the depth negative.
                    if (isSelect == false) {
                        if (TimesTemp == 0) break;
                    } else {
                        if (TimesTemp < 0) {
                            PreTemp = PreTemp.PreIns;
                            break;
                        } else {
                            if (PreTemp.isSelect == false) {
                                PreTemp = PreTemp.PreIns;
                                break;
                            }
                        }
                    }


                    if (PreTemp.NextIns == null) break;
                    PreTemp = PreTemp.NextIns;



                }
                // The previous block is reconnected to whatever followed the detached segment, or
                // becomes the chain end.
                if (PreTemp.NextIns == null) {
                    if (this.PreIns != null) this.PreIns.NextIns = null;
                } else {
                    if (this.PreIns != null) this.PreIns.NextIns = PreTemp.NextIns;
                    PreTemp.NextIns.PreIns = this.PreIns;
                }

                if (this.PreIns != null) {

                    NeedMove = true;
                    // The remaining chain slides up to close the gap.
                    FormatLocation(this.PreIns);
                    NeedMove = false;
                }

                this.PreIns = null;

                PreTemp.NextIns = null;



                // AllMove also advances Last_mX and Last_mY, so the next delta is measured from
                // the current mouse position.
                AllMove(mX - Last_mX, mY - Last_mY);
            }


            // Event and user function heads are never dropped into another chain, so the target
            // search is skipped.
            if (this is EventIns || this is UserFunctionIns) {


                return 2;
            }




            //寻找合适放置位置
            if (ClickTime >= MaxClickTimes) {
                // The target is any visible, linkable block whose rectangle contains the handle
                // point. Every block is checked, so TipIns ends as the last match in list order,
                // and non-matching blocks lose their highlight.
                myObjectList.TipIns = null;
                int SelX = SX + FindX;
                int SelY = SY + FindY;




                for (int i = 0; i < myObjectList.ModuleList.Length; i++) {
                    if (myObjectList.ModuleList[i] == null) continue;
                    if ((myObjectList.ModuleList[i] is MyIns) == false) continue;
                    MyIns Temp = (MyIns)myObjectList.ModuleList[i];
                    if (Temp.Visible == false) continue;
                    if (Temp.ShowFollow == false) continue;

                    if ((Temp is CondiEndIns) && ((Temp as CondiEndIns).CanLinked == false)) continue;

                    if ((SelX >= Temp.SX) && (SelX < Temp.SX + Temp.Width) && (SelY >= Temp.SY) && (SelY < Temp.SY + Temp.Height)) {
                        Temp.ShowTip = true;

                        if (myObjectList.TipIns != Temp) {


                            myObjectList.TipIns = Temp;







                        }
                    } else {
                        Temp.ShowTip = false;
                    }

                }
            }
            return 2;
        }



        /// <summary>
        /// Recurses down NextIns, shifting this block and every block after it by the same offset.
        /// </summary>
        public void AllMove(int offmX, int offmY) {
            isMoving = true;
            SX += offmX;
            SY += offmY;
            Last_mX += offmX;
            Last_mY += offmY;
            if (NextIns != null)
                NextIns.AllMove(offmX, offmY);
        }



        /// <summary>
        /// AddNear covers the area from AddWidth left of the block to its right edge, in a vertical
        /// band AddWidth tall and centred on the block. For a height of 24, the band is SY + 2 to
        /// SY + 22.
        /// </summary>
        private void MouseAddNear(int mX, int mY) {
            AddNear = false;
            if ((mX >= SX - AddWidth) && (mX <= SX + Width)
            && (mY >= SY + (Height - AddWidth) / 2) && (mY <= SY + Height - (Height - AddWidth) / 2)) AddNear = true;
        }


        /// <summary>
        /// AddOn is only the AddWidth-wide column left of the block, from SY + Height - 22 down to
        /// the bottom of the centred band.
        /// </summary>
        private void MouseAddOn(int mX, int mY) {
            AddOn = false;
            if ((mX >= SX - AddWidth) && (mX <= SX)
            && (mY >= SY + Height - AddWidth - 2) && (mY <= SY + Height - (Height - AddWidth) / 2)) AddOn = true;
        }


        public bool isMoving;



        public MyIns PreIns;
        public MyIns NextIns;
        public bool isMouseOn;

        static Image BackImage0;
        static Image BackImage1;

        /// <summary>
        /// Loads the two add-button images shared by all blocks; it must run before Draw2 draws
        /// AddNear or AddOn.
        /// </summary>
        public static void Init() {

            string p = OS.SystemRoot + "Resource" + OS.PATH_S + "gui" + OS.PATH_S + "GFormControls" + OS.PATH_S;

            BackImage0 = new Bitmap(p + "Add0.png");
            BackImage1 = new Bitmap(p + "Add1.png");

        }




    }
}
