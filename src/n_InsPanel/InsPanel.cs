/*
 * Builds a side palette of instruction templates and turns a click on one into a fresh, named
 * instruction added to G.CGPanel.myModuleList. The constructor stacks the templates vertically in
 * C_MyInsList, each block construct as a head followed by its linked end block, and Draw paints
 * them shifted by SX and SY. MouseMove keeps hover and drag scrolling current, LeftMouseDown
 * hit-tests the templates and calls CloneNewIns, and the panel then hides until the pointer next
 * moves past its right edge. The New... helpers build and link each instruction and its end block,
 * and both the templates and the clones come from them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using n_MyObject;
using n_ImagePanel;
using n_MyIns;
using n_CondiEndIns;
using n_ElseIns;
using n_FuncIns;
using n_WaitIns;
using n_ForeverIns;
using n_IfElseIns;
using n_LoopIns;
using n_WhileIns;
using n_GUICommon;
using n_UserFunctionIns;

namespace n_InsPanel
{
    public class InsPanel
    {
        const int InsPadding0 = 5;
        /// <summary>
        /// Vertical gap added after each complete template.
        /// </summary>
        const int InsPadding1 = 15;
        public delegate void D_HideEvent();
        /// <summary>
        /// Invoked on every write through ShowLogicPanel, whether showing or hiding; code in this
        /// class writes v_ShowLogicPanel directly wherever the event should not fire.
        /// </summary>
        public D_HideEvent HideEvent;

        public Color BackColor = Color.FromArgb(235, 235, 235);
        bool isMouseOn;
        Brush BackBrush;
        /// <summary>
        /// Fixed capacity of 100; the constructor fills 17 entries and C_MyInsListLength counts the
        /// used ones.
        /// </summary>
        MyIns[] C_MyInsList;
        int C_MyInsListLength;

        Font f;

        bool v_ShowLogicPanel;
        public bool ShowLogicPanel
        {
            get { return v_ShowLogicPanel; }
            set {
                v_ShowLogicPanel = value;
                if (HideEvent != null)
                {
                    HideEvent();
                }
            }
        }

        /// <summary>
        /// SX and SY offset the templates for drawing and hit-testing, and SY changes with wheel
        /// scrolling and dragging; Height is the stacked template height set by the constructor.
        /// </summary>
        public int SX, SY, Width, Height;
        SolidBrush alphab;
        SolidBrush onb;
        /// <summary>
        /// Template under the pointer, refreshed by MouseMove and redrawn on top by Draw.
        /// </summary>
        MyIns MouseOnIns;

        /// <summary>
        /// Stays true while a press on the panel misses every template; MouseMove then drags the
        /// list vertically.
        /// </summary>
        bool isMouseDown;
        int LastX, lastY;

        /// <summary>
        /// Set after a clone hides the panel; MouseMove reopens it once the pointer moves right of
        /// Width, unless auto-hide is on.
        /// </summary>
        bool NeedShow;

        /// <summary>
        /// Each first-use hint is shown once per panel instance, on the first clone of that type.
        /// </summary>
        bool FirstAddFuncIns = true;
        bool FirstAddIfcIns = true;
        bool FirstAddWhileIns = true;
        public InsPanel(int x, int y)
        {
            f = new Font("宋体", 11f);
            BackBrush = new SolidBrush(BackColor);
            alphab = new SolidBrush(Color.FromArgb(120, Color.LightGray));
            onb = new SolidBrush(Color.FromArgb(120, Color.LightGray));
            C_MyInsList = new MyIns[100];
            C_MyInsListLength = 0;

            // HideEvent is still null at this point, so this write raises nothing.
            ShowLogicPanel = false;
            isMouseDown = false;
            isMouseOn = false;

            // Templates start 115 pixels down, or 40 when GUIset.UserUI is set.
            int curY = 115;
            if (n_GUIset.GUIset.UserUI) {
                curY = 40;
            }
            int blockHeight = 20;
            int blockX = 7;

            NeedShow = false;

            // Each two-block template takes 25 pixels for the head (20 + 5) and 35 for the end
            // block (20 + 15), so with a start of 115 the forever template begins at 175, 60
            // pixels lower.
            UserFunctionIns ufi = NewUserFunctionIns("", blockX, curY);
            ufi.UserName = "?void 自定义指令";
            C_MyInsList[C_MyInsListLength] = ufi;
            C_MyInsListLength++;
            curY += blockHeight + 5;

            C_MyInsList[C_MyInsListLength] = ufi.InsEnd;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            ForeverIns lif = NewForeverIns("", blockX, curY);
            lif.UserMouseMove(true, blockX + lif.Width / 4, curY + lif.Height / 2);

            C_MyInsList[C_MyInsListLength] = lif;
            C_MyInsListLength++;
            curY += blockHeight + 5;

            C_MyInsList[C_MyInsListLength] = lif.InsEnd;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            LoopIns loi = NewLoopIns("", blockX, curY);
            loi.UserMouseMove(true, blockX + loi.Width / 4, curY + loi.Height / 2);

            C_MyInsList[C_MyInsListLength] = loi;
            C_MyInsListLength++;
            curY += blockHeight + 5;

            C_MyInsList[C_MyInsListLength] = loi.InsEnd;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            WhileIns wi = NewWhileIns("", blockX, curY);
            wi.UserMouseMove(true, blockX + wi.Width / 4, curY + wi.Height / 2);

            C_MyInsList[C_MyInsListLength] = wi;
            C_MyInsListLength++;
            curY += blockHeight + 5;

            C_MyInsList[C_MyInsListLength] = wi.InsEnd;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            IfElseIns ifci = NewIfElseIns("", blockX, curY);
            ifci.UserMouseMove(true, blockX + ifci.Width / 4, curY + ifci.Height / 2);

            C_MyInsList[C_MyInsListLength] = ifci;
            C_MyInsListLength++;
            curY += blockHeight + 5;

            C_MyInsList[C_MyInsListLength] = ifci.InsEnd;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            // The wait template has no end block, so only one 35-pixel step follows it.
            WaitIns iw = NewWaitIns("", blockX, curY);
            iw.UserMouseMove(true, blockX + iw.Width / 4, curY + iw.Height / 2);

            C_MyInsList[C_MyInsListLength] = iw;
            C_MyInsListLength++;
            curY += blockHeight + InsPadding1;

            // From here each template advances curY by its own Height instead of the fixed
            // blockHeight.
            FuncIns fi = NewFuncIns("", "?void @FLOW 返回", blockX, curY);
            fi.UserMouseMove(true, blockX + fi.Width/4, curY + fi.Height/2);

            C_MyInsList[C_MyInsListLength] = fi;
            C_MyInsListLength++;
            curY += fi.Height + InsPadding1;

            FuncIns fi1 = NewFuncIns("", "?void @FLOW 返回 ( ?int32 )", blockX, curY);
            fi1.UserMouseMove(true, blockX + fi1.Width / 4, curY + fi1.Height / 2);

            C_MyInsList[C_MyInsListLength] = fi1;
            C_MyInsListLength++;
            curY += fi1.Height + InsPadding1;

            FuncIns fi2 = NewFuncIns("", "?void @FLOW 返回 ( ?bool )", blockX, curY);
            fi2.UserMouseMove(true, blockX + fi2.Width / 4, curY + fi2.Height / 2);

            C_MyInsList[C_MyInsListLength] = fi2;
            C_MyInsListLength++;
            curY += fi2.Height + InsPadding1;

            FuncIns fi3 = NewFuncIns("", "?void @FLOW 退出循环", blockX, curY);
            fi3.UserMouseMove(true, blockX + fi3.Width / 4, curY + fi3.Height / 2);

            C_MyInsList[C_MyInsListLength] = fi3;
            C_MyInsListLength++;
            curY += fi3.Height + InsPadding1;

            FuncIns fi4 = NewFuncIns("", "?void @FLOW 继续循环", blockX, curY);
            fi4.UserMouseMove(true, blockX + fi4.Width / 4, curY + fi4.Height / 2);

            C_MyInsList[C_MyInsListLength] = fi4;
            C_MyInsListLength++;
            curY += fi4.Height + InsPadding1;

            // Unlike the other templates, this one gets no UserMouseMove call.
            FuncIns fi5 = NewFuncIns("", "?void @MFUNC 模块类 功能指令", blockX, curY);

            C_MyInsList[C_MyInsListLength] = fi5;
            C_MyInsListLength++;
            curY += fi5.Height + InsPadding1;


            this.SX = x;
            this.SY = y;
            this.Width = 130;
            // The panel height is the final curY, which includes the last template and its
            // 15-pixel gap.
            this.Height = curY;
        }

        /// <summary>
        /// Nothing is drawn while hidden. The background fills from the origin, not from SX and SY,
        /// and a separator line runs one pixel right of Width.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (ShowLogicPanel == false) return;
            Brush b;
            if (isMouseOn)
            {
                b = BackBrush;
            }
            else
            {
                b = BackBrush;
            }

            Rectangle r = new Rectangle(0, 0, Width, Height);
            g.FillRectangle(b, r);
            g.DrawLine(n_GUIset.GUIset.BackPen, Width + 1, 0, Width + 1, Height);

            for (int i = 0; i < C_MyInsListLength; i++)
            {
                C_MyInsList[i].Draw1(g, SX, SY);
            }
            // The hovered template is drawn again over the list with up to two following blocks
            // via NextIns, so a construct's head and its end block appear together.
            if (isMouseOn)
            {
                if (MouseOnIns != null)
                {
                    // An end or else block under the pointer is walked back through PreIns to its
                    // head, which also overwrites MouseOnIns; two steps reach the head even in the
                    // three-block if/else layout, where the end block's PreIns is the else block.
                    if (MouseOnIns is CondiEndIns) MouseOnIns = MouseOnIns.PreIns;
                    if (MouseOnIns is ElseIns) MouseOnIns = MouseOnIns.PreIns;
                    MouseOnIns.Draw1(g, SX, SY);
                    if (MouseOnIns.NextIns != null)
                    {
                        MouseOnIns.NextIns.Draw1(g, SX, SY);
                        if (MouseOnIns.NextIns.NextIns != null)
                        {
                            MouseOnIns.NextIns.NextIns.Draw1(g, SX, SY);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Returns true whenever the pointer is over the panel, hit or not, so the host treats the
        /// click as taken. Hover comes from the last MouseMove, and hit tests subtract SX and SY to
        /// work in template coordinates.
        /// </summary>
        public bool LeftMouseDown(int mX, int mY)
        {
            if (ShowLogicPanel == false) return false;
            if (isMouseOn)
            {
                isMouseDown = true;
                LastX = mX;
                lastY = mY;
                MyIns mi = null;
                for (int i = 0; i < C_MyInsListLength; i++)
                {
                    if (C_MyInsList[i].MouseIsInside(mX - SX, mY - SY))
                    {
                        mi = C_MyInsList[i];
                        break;
                    }
                }
                if (mi != null)
                {
                    // On a hit the panel hides without raising HideEvent, NeedShow arms the reopen
                    // in MouseMove, and the drag is cancelled; on a miss isMouseDown stays true,
                    // so later moves scroll the list.
                    CloneNewIns(mi);
                    v_ShowLogicPanel = false;
                    NeedShow = true;
                    isMouseDown = false;
                }
                return true;
            }

            return false;
        }
        public void LeftMouseUp(int mX, int mY)
        {
            isMouseDown = false;
        }
        /// <summary>
        /// Returns whether the pointer is over the panel's column.
        /// </summary>
        public bool MouseMove(int mX, int mY)
        {
            // Runs before the hidden check so that a panel closed by a click can reopen; this
            // write also skips HideEvent.
            if (NeedShow == true && mX > Width && n_Head.Head.AutoHide == false) {
                v_ShowLogicPanel = true;
                NeedShow = false;
            }
            if (ShowLogicPanel == false) return false;

            // Dragging moves only SY, by the vertical change since the last event: going from
            // lastY 200 to mY 230 shifts the list down 30 pixels.
            if (isMouseDown)
            {
                SY += mY - lastY;
                LastX = mX;
                lastY = mY;
            }

            // Only the x coordinate counts, so any point left of Width is over the panel whatever
            // its height.
            isMouseOn = (mX < Width);
            if (isMouseOn)
            {
                MouseOnIns = null;
                for (int i = 0; i < C_MyInsListLength; i++)
                {
                    if (C_MyInsList[i].MouseIsInside(mX - SX, mY - SY))
                    {
                        MouseOnIns = C_MyInsList[i];
                        break;
                    }
                }
            }
            else
            {
                // With auto-hide on, leaving the panel hides it through the property, so HideEvent
                // fires.
                if (n_Head.Head.AutoHide) ShowLogicPanel = false;
            }
            return isMouseOn;
        }
        /// <summary>
        /// The wheel delta shifts the list directly; MouseMove then recomputes which template is
        /// under the pointer, which has not moved.
        /// </summary>
        public bool Scroll(int mX, int mY, int Delta)
        {
            if (ShowLogicPanel == false) return false;
            if (mX > Width) return false;
            SY += Delta;
            MouseMove(mX, mY);
            return true;
        }
        /// <summary>
        /// Half-open test on the panel rectangle at SX, SY: the left and top edges count as inside,
        /// the right and bottom edges as outside.
        /// </summary>
        bool isMouseInSide(int mX, int mY)
        {
            if (mX >= SX && mX < SX + Width && mY >= SY && mY < SY + Height)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Type tests run in order and the first match wins. Each clone gets a fresh name from
        /// GUICommon.SearchName; for constructs with an end block, the head is already in
        /// myModuleList when the end block's name is requested, and the end block is added after
        /// it.
        /// </summary>
        void CloneNewIns(MyIns mi)
        {
            // End and else blocks map back to their head, so a click anywhere on a construct
            // clones the whole construct.
            if (mi is CondiEndIns) mi = mi.PreIns;
            if (mi is ElseIns) mi = mi.PreIns;
            // All six FuncIns templates land here; the clone copies the template's Mes, so it
            // keeps that template's text.
            if (mi is FuncIns)
            {
                // isNewTick is set to MaxNewTick on every new copy. Its meaning is defined elsewhere.
                FuncIns pi = NewFuncIns(n_GUICommon.GUICommon.SearchName(G.CGPanel),((FuncIns)mi).Mes,0,0);
                pi.isNewTick = MyObject.MaxNewTick;
                // The first FuncIns clone of any kind shows this hint, attached to the new
                // instruction.
                if (FirstAddFuncIns) {
                    FirstAddFuncIns = false;
                    string mess = "由于<模块功能指令>很常用, 所以专门增加了一个快捷操作, 通过鼠标双击空白区域也可以添加一个此指令. ";
                    G.CGPanel.AddMesPanel(mess, PAFeedBack.SELECT_MSG, pi);
                }
                G.CGPanel.myModuleList.Add(pi);

            }
            else if (mi is WaitIns)
            {
                WaitIns pi = NewWaitIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0, 0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);

            }
            else if (mi is IfElseIns)
            {
                // New if blocks come without an else branch, because they are built by
                // NewIfElseIns.
                IfElseIns pi = NewIfElseIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0, 0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);
                pi.InsEnd.Name = n_GUICommon.GUICommon.SearchName(G.CGPanel);
                pi.InsEnd.isNewTick = MyObject.MaxNewTick;
                if (FirstAddIfcIns) {
                    FirstAddIfcIns = false;
                    string mess = "<如果>判断语句默认不带有<否则>分支, 如需要<否则>分支, 请把鼠标放置在<如果>语句的结束块, 会出现<加否则>, 点击即可.";
                    G.CGPanel.AddMesPanel(mess, PAFeedBack.SELECT_MSG, pi);
                }
                G.CGPanel.myModuleList.Add(pi.InsEnd);

            }
            else if(mi is ForeverIns)
            {
                ForeverIns pi = NewForeverIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0, 0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);
                pi.InsEnd.Name = n_GUICommon.GUICommon.SearchName(G.CGPanel);
                pi.InsEnd.isNewTick = MyObject.MaxNewTick;
                // This warning shows on every ForeverIns copy, not only the first, as a COMMON_MSG.
                string mess = "<反复执行语句>是高手专用, 小白谨慎使用. 因为它会阻塞当前事件永不退出, 导致当前事件不再响应下一次的触发(除非使用退出循环指令). 强烈建议修改您的程序, 去掉这个语句. 可以用 <控制器.反复执行> 代替反复执行语句, 或者用定时器定时执行";
                G.CGPanel.AddMesPanel(mess, PAFeedBack.COMMON_MSG, pi);
                G.CGPanel.myModuleList.Add(pi.InsEnd);
            }
            else if (mi is LoopIns)
            {
                LoopIns pi = NewLoopIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0, 0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);
                pi.InsEnd.Name = n_GUICommon.GUICommon.SearchName(G.CGPanel);
                pi.InsEnd.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi.InsEnd);
            }
            else if (mi is WhileIns)
            {
                WhileIns pi = NewWhileIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0, 0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);
                pi.InsEnd.Name = n_GUICommon.GUICommon.SearchName(G.CGPanel);
                pi.InsEnd.isNewTick = MyObject.MaxNewTick;
                if (FirstAddWhileIns) {
                    FirstAddWhileIns = false;
                    string mess = "<条件循环>语句, 当条件成立时, 反复循环, 条件不成立则退出循环.";
                    G.CGPanel.AddMesPanel(mess, PAFeedBack.SELECT_MSG, pi);
                }
                G.CGPanel.myModuleList.Add(pi.InsEnd);
            }
            else if (mi is UserFunctionIns)
            {
                UserFunctionIns pi = NewUserFunctionIns(n_GUICommon.GUICommon.SearchName(G.CGPanel), 0,0);
                pi.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi);
                pi.InsEnd.Name = n_GUICommon.GUICommon.SearchName(G.CGPanel);
                pi.InsEnd.isNewTick = MyObject.MaxNewTick;
                G.CGPanel.myModuleList.Add(pi.InsEnd);
            }
            else
            {
                // Any other template type only shows a message naming its type, and nothing is
                // added.
                G.FlashBox.Run("未知的指令类型: "+mi.GetType());
            }
        }
        /// <summary>
        /// Only user-function end blocks get CanLinked = false. The end block sits 5 pixels below
        /// the head, and the two are linked both ways through InsStart/InsEnd and NextIns/PreIns.
        /// </summary>
        UserFunctionIns NewUserFunctionIns(string Name, int x, int y)
        {
            UserFunctionIns ufi = new UserFunctionIns();
            ufi.SetUserValue(Name, "?void 闪烁 ?int32 A 次", x, y, 0, true);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + ufi.Height + 5, 0);
            cei.CanLinked = false;

            cei.InsStart = ufi;
            ufi.InsEnd = cei;

            ufi.NextIns = cei;
            cei.PreIns = ufi;
            return ufi;
        }
        FuncIns NewFuncIns(string Name, string Mes, int x, int y)
        {
            FuncIns fi = new FuncIns();
            fi.SetUserValue(Name,Mes, x, y, 0);
            return fi;
        }
        /// <summary>
        /// A single block with a ?bool slot and no end block.
        /// </summary>
        WaitIns NewWaitIns(string Name, int x, int y)
        {
            WaitIns wi = new WaitIns();
            wi.SetUserValue(Name, "?bool", x, y, 0);
            return wi;
        }
        /// <summary>
        /// Same head and end-block pattern as the user function, with a ?bool slot.
        /// </summary>
        WhileIns NewWhileIns(string Name, int x, int y)
        {
            WhileIns wi = new WhileIns();
            wi.SetUserValue(Name, "?bool", x, y, 0);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + wi.Height + 5, 0);

            wi.InsEnd = cei;
            wi.NextIns = cei;
            cei.PreIns = wi;

            cei.InsStart = wi;
            return wi;
        }
        /// <summary>
        /// Three-block if/else: the else block sits one head height plus 5 below, the end block two
        /// head heights plus 10 below, chained if, else, end, with both InsStart links pointing
        /// back to the head.
        /// </summary>
        IfElseIns NewIfElseIns0(string Name, int x, int y)
        {
            IfElseIns ifci = new IfElseIns();
            ifci.SetUserValue(Name, "?bool", x, y, 0);

            ElseIns eis = new ElseIns();
            eis.SetUserValue(Name, x, y + ifci.Height + 5, 0);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + 2 * ifci.Height + 10, 0);

            ifci.InsEnd = cei;
            cei.InsStart = ifci;

            ifci.ElseIns = eis;
            eis.InsStart = ifci;
            eis.InsEnd = cei;

            ifci.NextIns = eis;
            eis.PreIns = ifci;
            eis.NextIns = cei;
            cei.PreIns = eis;
            return ifci;
        }
        /// <summary>
        /// Two-block if with ElseIns null, chained straight from the head to the end block.
        /// </summary>
        IfElseIns NewIfElseIns(string Name, int x, int y)
        {
            IfElseIns ifci = new IfElseIns();
            ifci.SetUserValue(Name, "?bool", x, y, 0);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + ifci.Height + 5, 0);

            ifci.InsEnd = cei;
            cei.InsStart = ifci;

            ifci.ElseIns = null;

            ifci.NextIns = cei;
            cei.PreIns = ifci;
            return ifci;
        }
        /// <summary>
        /// The forever head takes no slot text.
        /// </summary>
        ForeverIns NewForeverIns(string Name, int x, int y)
        {
            ForeverIns lif = new ForeverIns();
            lif.SetUserValue(Name, x, y, 0);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + lif.Height + 5, 0);

            lif.InsEnd = cei;

            lif.NextIns = cei;
            cei.PreIns = lif;

            cei.InsStart = lif;
            return lif;
        }
        /// <summary>
        /// The loop head carries a ?int32 slot.
        /// </summary>
        LoopIns NewLoopIns(string Name, int x, int y)
        {
            LoopIns loi = new LoopIns();
            loi.SetUserValue(Name,"?int32", x, y, 0);

            CondiEndIns cei = new CondiEndIns();
            cei.SetUserValue(Name, x, y + loi.Height + 5, 0);

            loi.InsEnd = cei;

            loi.NextIns = cei;
            cei.PreIns = loi;

            cei.InsStart = loi;
            return loi;
        }
    }
}
