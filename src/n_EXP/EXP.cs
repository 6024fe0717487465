/*
 * Edits and renders one nested expression that belongs to a MyObject. The expression is kept as a
 * space-separated string in which parentheses mark sub-expressions. Set stores the string, Paser
 * flattens it into the ExpTree array with each bracketed group replaced by a "#index" reference,
 * Scan lays out each node's depth, offset and width, and ScaleAndRefresh and RefreshBitmap paint
 * the tree into a cached bitmap that Draw copies to the panel. The mouse handlers hit-test nodes
 * from the end of the array. A click opens a type-specific editor whose result replaces one node,
 * then JionEXP rebuilds the full string and Set runs again. GetExpCode walks the same tree to emit
 * code text, and it sets GUIcoder flags and error state as it goes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using n_GUIset;
using n_MyObject;
using n_MyIns;
using n_EventIns;
using n_UserFunctionIns;
using n_ImagePanel;
using n_GUIcoder;
using n_MainSystemData;
using n_Shape;
using n_OS;

namespace n_EXP
{
    /// <summary>
    /// Each instance owns one expression of its owner object. The static ExpHeight is shared by all
    /// instances and by ENote, and every new instance resets it from GUIset.ExpFont. Set must run
    /// before Draw, the mouse handlers or GetExpCode, because the bitmap, its Graphics and the root
    /// node only exist after that.
    /// </summary>
    public class EXP
    {
        //                                   | width || height |
        //   ---------------------------------     |        |
        //   |   ------------------------    |     |        |
        //   |   |     [整表达式]        |    |  ---|        |
        //   |   |   ------------------   |    |     |      EXP
        //   |   |   |     表达式     |   |    |     |        |
        //   |   |   |   ----------   |   |    |   ---        |
        //   |   |   |   |  文本  |   |   |    |              |
        //   |   |   |   |EXP     | ExpHeight |              |
        //   |   |   |   ----------   |   |    |              |
        //   |   |   ------------------   |    |              |
        //   |   |                        |    |              |
        //   |   ---PerLevelHeight-padding-x------------------|
        //   |                                                |
        //   --------------------------------------------------

        public delegate void deleExpChanged();
        /// <summary>
        /// Invoked at the end of every Set, including the Set calls made after a click edit, a
        /// rename refresh or an error rollback; when it is left null nothing is notified.
        /// </summary>
        public deleExpChanged ExpChanged = null;

        private const int ExpModuleWPadding = 0;    // 表达式模块在W方向上的间距
        /// <summary>
        /// Added twice, once for the top and once for the bottom, to the Height computed in Paser.
        /// </summary>
        private const int ExpModuleHPadding = 1;     // 表达式模块在H方向上的间距
        private const int ExpAllHPadding = 2;       // 整表达式在H方向上的间距
        private const int WordPadding = 0;          // 单词间距
        /// <summary>
        /// Vertical step per nesting level. A node at level n sits n*4 pixels above the bottom of
        /// the root, and each level also adds 4 to the total Height.
        /// </summary>
        private const int PerLevelHeight = 4;       // 每表达式层次和高

        // ==============成员=================

        MyObject owner;

        /// <summary>
        /// Offsets of the expression within its owner. Draw adds owner.MidX and owner.MidY to them,
        /// and the mouse handlers subtract X and flip around Y+Height to get node coordinates.
        /// </summary>
        public int X;
        public int Y;           // 左下角位置(相对owner)
        public int Width;
        public int Height;

        /// <summary>
        /// Cached rendering at the current ImagePanel.AScale. ScaleAndRefresh replaces it together
        /// with g, and RefreshBitmap redraws its contents.
        /// </summary>
        Bitmap EXPImage;
        String strEXP;                  // 表达式
        /// <summary>
        /// Graphics bound to EXPImage with a scale transform, so drawing code can work in unscaled
        /// coordinates.
        /// </summary>
        Graphics g;

        /// <summary>
        /// Flat node array. Index 0 is the root, and every child is appended after the node that
        /// contains it, so a child's index is always larger than its parent's. It has a fixed 80
        /// entries, and a parse that needs more throws.
        /// </summary>
        public ENote[] ExpTree;         // 表达式调用树
        /// <summary>
        /// Number of valid entries in ExpTree; entries past it are left over from earlier parses
        /// and are not cleared.
        /// </summary>
        int Length;                     // 表达式指令个数
        /// <summary>
        /// Deepest Level reached by Scan; Paser uses it to compute Height.
        /// </summary>
        int MaxLevel;                   // 调用树最大深度
        /// <summary>
        /// Static, so ENote's constructor can read it when computing node heights.
        /// </summary>
        static int ExpHeight;           // 单个表达式的高度(ENote中无padding的高度)

        /// <summary>
        /// True while any part of the expression is drawn as hovered. MouseMove uses it to redraw
        /// one more time after the mouse leaves.
        /// </summary>
        bool isHighted;

        Brush WordBrush;    // 数据(只读)显示单词颜色
        Brush CModuleBrush; // 功能指令颜色
        Pen CModuleEagePen; // 功能指令描边
        Brush VoidOperBrush;// 结构指令底色
        Brush VoidOperBrush1;// 第二层
        Pen VoidOperPen;    // 描边
        Pen VoidOperPen1;   // 第二层
        Brush ValueOperBrush;// 取值计算表达式
        Pen ValueOperPen;   // 描边

        Pen MouseOnPen;     // 鼠标在上面时的描边

        Brush FillBrush0;
        Pen FillPen0;
        Brush FillBrush1;
        Pen FillPen1;

        /// <summary>
        /// AScale the current bitmap was built at, in 1/1024 units, so 1024 means unscaled.
        /// </summary>
        int LastScale;

        // ==============函数=================

        public EXP(MyObject o, int x, int y)
        {
            owner = o;
            ExpTree = new ENote[80];
            Length = 0;

            isHighted = false;
            X = x;
            Y = y;
            Width = 0;
            Height = 0;

            ExistNullIns = false;

            // Because ExpHeight is static, constructing any EXP resets it for every instance and
            // for all ENote heights created afterwards.
            ExpHeight = GUIset.ExpFont.Height;

            MouseOnPen = new Pen(Color.OrangeRed, 2);

            // The color set is chosen once, at construction, from SystemData.isBlack. ShowOne also
            // reads the flag directly for its text brushes.
            if (SystemData.isBlack)
            {
                CModuleBrush = new SolidBrush(Color.FromArgb(160, 175, 228));
                CModuleEagePen = Pens.SlateBlue;
                FillBrush0 = new SolidBrush(Color.FromArgb(255, 255, 255));
                FillPen0 = new Pen(Color.FromArgb(255, 255, 255));
                FillBrush1 = new SolidBrush(Color.FromArgb(180, 180, 180));
                FillPen1 = new Pen(Color.FromArgb(100, 100, 100));

                VoidOperBrush = new SolidBrush(Color.FromArgb(235, 179, 147));
                VoidOperBrush1 = new SolidBrush(Color.FromArgb(235, 179, 147));
                VoidOperPen = new Pen(Color.FromArgb(180, 100, 60));
                VoidOperPen1 = new Pen(Color.FromArgb(180, 100, 60));

                WordBrush = new SolidBrush(Color.FromArgb(194, 193, 235));
            }
            else
            {
                CModuleBrush = new SolidBrush(Color.FromArgb(90, 110, 250));
                CModuleEagePen = new Pen(Color.White);
                FillBrush0 = new SolidBrush(Color.White);
                FillPen0 = new Pen(Color.FromArgb(0, 0, 255));
                FillBrush1 = new SolidBrush(Color.White);
                FillPen1 = new Pen(Color.FromArgb(0, 0, 255));

                VoidOperBrush = new SolidBrush(Color.FromArgb(190, 160, 230));
                VoidOperBrush1 = new SolidBrush(Color.FromArgb(170, 140, 210));
                VoidOperPen = new Pen(Color.FromArgb(150, 80, 140));
                VoidOperPen1 = new Pen(Color.FromArgb(120, 65, 120));

                ValueOperBrush = new SolidBrush(Color.FromArgb(210, 120, 210));
                ValueOperPen = new Pen(Color.FromArgb(150, 80, 40));

                WordBrush = new SolidBrush(Color.FromArgb(60, 170, 120));
            }

            // Starting at the identity scale means Draw rebuilds the bitmap only when AScale
            // differs from 1024. Set has already built the bitmap at the scale current at that
            // time.
            LastScale = 1024;
            LastFlash = false;
        }

        // 图片的左下角坐标为原点
        public void Draw( Graphics g, int StartX, int StartY )
        {
            // Only objects that have a myObjectList get blink and zoom updates; any other object
            // draws its cached bitmap as it is.
            if(owner.myObjectList != null)
            {
                // 指令红光变化
                if( G.CGPanel != null && LastFlash != ImagePanel.Flash && ExistNullIns )
                {
                    // Re-renders only when the blink state has flipped and an empty node exists,
                    // since only empty placeholders change color with ImagePanel.Flash.
                    RefreshBitmap( isHighted );
                }

                // 缩放位图
                if(LastScale != ImagePanel.AScale) ScaleAndRefresh();
                LastScale = ImagePanel.AScale;
                LastFlash = ImagePanel.Flash;
            }
            // The bitmap is built at AScale but drawn into the unscaled Width × Height rectangle,
            // placed at the owner's midpoint plus X and Y.
            g.DrawImage(EXPImage, StartX + owner.MidX + X, StartY + owner.MidY + Y, Width, Height);
        }

        /// <summary>
        /// Handles a click at panel coordinates. It finds the hit node, opens the matching editor,
        /// writes the result into that node and reparses the whole expression. Any exception rolls
        /// the expression back to its text from before the click.
        /// </summary>
        public void MouseClick(int mX, int mY)
        {
            // Converts the click to node space: x relative to the expression's left edge, and y
            // measured upward from its bottom, matching ENote.X and ENote.Y, which grow rightward
            // and upward.
            mX = mX - X;
            mY = Y + Height - mY;
            int i;
            string oldEXP = strEXP;
            bool flag = false;
            try
            {
                // Searching from the end finds the deepest overlapping node first. Children are
                // always stored after the node that contains them, and they are drawn on top of
                // it.
                for (i = Length - 1; i >= 0; i--)
                {
                    if (isMouseIn(mX, mY, ExpTree[i]))
                    {
                        // 触控模式
                        if (SystemData.isTouchMode) return;

                        // 提取节点值
                        string EditorValue = null;
                        // The words after the type and the tag form the current value passed to
                        // the editor. For example, ?int32 @WORD 12 gives "12". Nodes with two or
                        // fewer words pass null, and child references appear as #n tokens.
                        if (ExpTree[i].WordList.Length >= 3)
                        {
                            int x;
                            for (x = 2; x < ExpTree[i].WordList.Length; x++)
                            {
                                EditorValue += ExpTree[i].WordList[x] + " ";
                            }
                            EditorValue = EditorValue.Remove(EditorValue.Length - 1);     // 删除末尾空格
                        }

                        // 提取TOP返回类型
                        string TopRType = null;
                        // Walks PreIns back to the first instruction of the chain to find the
                        // enclosing return type: a user function's RType, ?void for an event, and
                        // null otherwise. The cast throws if the owner is not a MyIns, and the
                        // catch below reports that.
                        MyIns tempins = (MyIns)owner;
                        while (tempins.PreIns != null)
                            tempins = tempins.PreIns;
                        if (tempins is UserFunctionIns)
                            TopRType = ((UserFunctionIns)tempins).RType;
                        if (tempins is EventIns)
                            TopRType = "?void";

                        // 对话框编辑编辑

                        int sindex;
                        // A null result leaves the node unchanged. sindex indexes
                        // commonEXPBox.InnerNameList and stays 0 for the other editors.
                        string Value = ShowEXPEditor(TopRType, out sindex, ExpTree[i].GetOperType(), EditorValue, ExpTree[i].GetExpType());

                        // The module checks below need the common box's cM, and they use sindex to
                        // look up the chosen inner name.
                        if (Value != null && G.commonEXPBox.cM != null)
                        {
                            string Warning = null;
                            string IName = G.commonEXPBox.InnerNameList[sindex];

                            // 清除文本缓冲
                            if (G.commonEXPBox.cM.MacroFilePath == OS.ModuleLibPath + "engine\\Text_v1\\Text.B" ||
                                G.commonEXPBox.cM.MacroFilePath == OS.ModuleLibPath + "engine\\Text_v2\\Text.B" )
                            {
                                // Only for the two Text engine libraries: records in GUIcoder
                                // flags that number-showing or clearing commands are in use.
                                if (IName == "show_number" || IName == "show_number_f") GUIcoder.ExistShowNumberIns = true;
                                if (IName == "clear" || IName == "clear_line" || IName == "set_format") GUIcoder.ExistClearNumberIns = true;
                            }

                            // 输出警告信息
                            if (
                                  G.commonEXPBox.cM.MacroFilePath == OS.ModuleLibPath + "engine\\Text\\Text.B" &&
                                  IName == "show_number"
                                )
                            {
                                // For the engine\Text library, show_number adds a warning to the
                                // message panel. It says the command does not erase digits already
                                // on screen and suggests overwriting them with spaces first.
                                Warning =
                                    "您用到了信息显示器的显示数字功能, 这个功能不会清除屏幕上对应位置的旧数字, 会导致显示的数字和屏幕原来的字符混到一起, " +
                                    "例如: 之前屏幕从第一行第一列开始显示数字12345, 这次通过这个指令从第一行第一列开始显示67, 那么屏幕上最终结果是 67345. 为了避免这种情况, 您需要清掉之前的数字, " +
                                    "可在显示数字之前通过清空屏幕指令实现. 或者也可以通过在指定位置显示若干个空格字符间接达到清屏的效果. " + 
                                    "推荐的最佳方案是: 在指定位置显示数字之前, 先通过显示(几个空格)信息指令, 覆盖之前的字符";
                            }

                            if (Warning != null)
                                G.CGPanel.AddMesPanel(Warning, PAFeedBack.COMMON_MSG, owner);
                        }

                        if (Value != null)
                        {
                            // An empty result resets the node to its bare type, which isNull
                            // treats as an empty placeholder. Otherwise the type is kept and the
                            // edited text follows it. The new single entry contains spaces, so the
                            // node is only valid again once the whole string is rebuilt and
                            // reparsed below.
                            if (Value == "")
                                Value = ExpTree[i].GetOperType();
                            else
                                Value = ExpTree[i].GetOperType() + " " + Value;
                            ExpTree[i].WordList = (new string[1] { Value });
                            flag = true;
                        }
                        // Only the first hit node is edited.
                        break;
                    }
                }
                if (flag)
                {
                    // JionEXP rebuilds the full text from the root, expanding #n references in
                    // parentheses. Set then reparses it so the layout and the bitmap match the
                    // edit.
                    strEXP = JionEXP(ExpTree[0]);
                    Set(strEXP);
                }
            }
            catch (Exception e)
            {
                // Any exception from the editor path or from reparsing restores the previous
                // string and re-renders it before the error is shown.
                flag = false;
                strEXP = oldEXP;
                Set(strEXP);

                MessageBox.Show("表达式错误: " + e.ToString());
            }
        }

        /// <summary>
        /// Flash state at the last Draw, so that Draw re-renders only when ImagePanel.Flash
        /// toggles.
        /// </summary>
        bool LastFlash;

        public void MouseMove( bool visMouseOn, int mX, int mY )
        {
            // Nothing needs updating when the mouse is outside and nothing is highlighted. The
            // first call after the mouse leaves still runs, once, to clear the highlight.
            if (!visMouseOn && !isHighted) return;
            mX = mX - X;
            mY = Y + Height - mY;
            int i;
            for (i = 0; i < Length; i++)
            {
                // All hover flags are cleared first, so at most one node stays marked: the last
                // one in array order that contains the point.
                ExpTree[i].isMouseOn = false;
            }
            isHighted = false;
            for (i = Length - 1; i >= 0; i--)
            {
                if (isMouseIn(mX, mY, ExpTree[i]))
                {
                    isHighted = true;
                    ExpTree[i].isMouseOn = true;
                    break;
                }
            }
            // While the owner is under the mouse, the expression counts as highlighted even if no
            // node is hit.
            isHighted |= visMouseOn;
            // Renders with whole-expression hover colors when visMouseOn is set; the marked node
            // then overrides them in ShowOne.
            RefreshBitmap(visMouseOn);
        }

        public void Set(string Exp)
        {
            isHighted = false;
            strEXP = Exp;
            // Paser rewrites Width, Height and ExpTree, and it may change strEXP when the root
            // type is not allowed, so the bitmap has to be rebuilt afterwards.
            Paser(Exp);

            ScaleAndRefresh();

            if (ExpChanged != null)
                ExpChanged();
        }

        public string Get()
        {
            return strEXP;
        }

        /// <summary>
        /// Set by ShowOne during RefreshBitmap. Draw reads it to decide on blink redraws, and
        /// GetExpCode reads it to record an error.
        /// </summary>
        bool ExistNullIns;

        /// <summary>
        /// ExistNullIns comes from the latest RefreshBitmap, so it reflects the empty nodes as last
        /// rendered. Code is still generated after the error is recorded.
        /// </summary>
        public string GetExpCode()
        {
            if (ExistNullIns)
            {
                GUIcoder.ExistError = true;
                GUIcoder.ErrorObject = owner;
                GUIcoder.ErrorMessage = "指令或者表达式不能为空" ;
            }
            return GetExpCodeForENote(ExpTree[0]);
        }

        /// <summary>
        /// Round-trips the tree through JionEXP and Set, so node text changed in place is reparsed
        /// and redrawn.
        /// </summary>
        public void RefreshRename()
        {
            strEXP = JionEXP(ExpTree[0]);
            Set(strEXP);
        }

        //=================================================================
        //                               内部函数
        //=================================================================

        bool isMouseIn(int mX, int mY, ENote e)
        {
            // The 1-pixel shift matches the origin (1, Height-1) that RefreshBitmap passes to
            // ShowOne. A node covers x in [X, X+Width) and y in (Y, Y+Height]. Example: a level-1
            // node with X 10, Width 20 and ExpHeight 12 has Y 4 and Height 16, so it accepts mX
            // from 11 to 30 and mY from 6 to 21.
            mX = mX - 1;
            mY = mY - 1;
            if (
                mX >= e.X && mX < e.X + e.Width &&
                mY <= e.Y + e.Height && mY > e.Y
                )
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Emits code text for one node, chosen by the tag in WordList[1], and recurses into
        /// ExpTree for each #n reference. c starts as null, which C# string concatenation treats as
        /// empty.
        /// </summary>
        string GetExpCodeForENote(ENote e)
        {
            string c = null;
            int n = e.WordList.Length;
            // The words form a function name with each argument slot written as "_", and the
            // argument codes, each in parentheses, go into one call list. Example: ?int32 @USER
            // add #1 to #2, with children a and b, gives add_to_((a),(b)).
            if (e.GetExpType() == ENote.t_USER)
            {
                string valuestr = "";
                for (int i = 2; i < n; i++)
                {
                    string w = e.WordList[i];
                    if (w.StartsWith("#"))
                    {
                        int index = int.Parse(w.Remove(0, 1));
                        string codestr = GetExpCodeForENote(ExpTree[index]);
                        valuestr = valuestr + "(" + codestr + "),";
                        c += "_";
                    }
                    else
                    {
                        c += w;
                    }
                }
                c = c + "(" + valuestr.TrimEnd(',') + ")";
            }
            else if (e.GetExpType() == ENote.t_FLOW)
            {
                // The three known flow words map to return, break and continue, and any other word
                // is emitted inside angle brackets. An optional fourth word that is a #n reference
                // appends that child's code after a space, as in "return x".
                if(e.WordList[2] == "返回")
                    c = c + "return";
                else if(e.WordList[2] == "退出循环")
                    c = c + "break";
                else if(e.WordList[2] == "继续循环")
                    c = c + "continue";
                else
                    c = c + "<" + e.WordList[2] + ">";

                if (n > 3)
                {
                    string w = e.WordList[3];
                    if (w.StartsWith("#"))
                    {
                        int index = int.Parse(w.Remove(0, 1));
                        string codestr = GetExpCodeForENote(ExpTree[index]);
                        c = c + " " + codestr;
                    }
                }
            }
            else if (e.GetExpType() == ENote.t_MFUNC)
            {
                // Same as the @USER case, but WordList[2] is a module name followed by a dot. So
                // ?void @MFUNC m set #1, with child ?int32 @WORD 5, gives m.set_((5s)).
                string valuestr = "";
                c = c + e.WordList[2] + ".";// 模块名
                for (int i = 3; i < n; i++)
                {
                    string w = e.WordList[i];
                    if (w.StartsWith("#"))
                    {
                        int index = int.Parse(w.Remove(0, 1));
                        string codestr = GetExpCodeForENote(ExpTree[index]);
                        valuestr = valuestr + "(" + codestr + "),";
                        c += "_";
                    }
                    else
                    {
                        c += w;
                    }
                }
                c = c + "(" + valuestr.TrimEnd(',') + ")";
            }
            else if (e.GetExpType() == ENote.t_OPER)
            {
                // Words are concatenated with no separator, and each child is wrapped in
                // parentheses. "=" becomes "==" only in a ?bool node; other node types keep "=".
                // The logical words become Python keywords or C-style operators depending on
                // GUIcoder.CodePython.
                for (int i = 2; i < n; i++)
                {
                    string w = e.WordList[i];
                    if (w.StartsWith("#"))
                    {
                        int index = int.Parse(w.Remove(0, 1));
                        string codestr = GetExpCodeForENote(ExpTree[index]);
                        w = "(" + codestr + ")";
                    }
                    else
                    {
                        // 绝对值 is written as unary plus and 取负数 as unary minus.
                        w = w.Replace("绝对值", "+");
                        w = w.Replace("取负数", "-");
                        if(e.GetOperType() == "?bool")
                        {
                            if (w == "=")
                            {
                                w = "==";
                            }
                        }
                        if (w == "≠") w = "!=";
                        if (w == "≤") w = "<=";
                        if (w == "≥") w = ">=";

                        if (GUIcoder.CodePython == true)
                        {
                            w = w.Replace("不成立", "not");
                            w = w.Replace("并且", "and");
                            w = w.Replace("或者", "or");
                        }
                        else
                        {
                            w = w.Replace("不成立", "!");
                            w = w.Replace("并且", "&&");
                            w = w.Replace("或者", "||");
                        }
                    }
                    c += w;
                }
            }
            else if (e.GetExpType() == ENote.t_OPERS)
            {
                // String comparison. Words 2 and 4 must be #n references and word 3 must be == or
                // !=; int.Parse throws otherwise. Both sides go to sys_string_lib.equal, and !=
                // negates the call. LoadStringLib is set even when the operator is rejected.
                string t;
                string left = e.WordList[2];
                int index_left = int.Parse(left.Remove(0, 1));
                string codeleft = GetExpCodeForENote(ExpTree[index_left]);
                string right = e.WordList[4];
                int index_right = int.Parse(right.Remove(0, 1));
                string coderight = GetExpCodeForENote(ExpTree[index_right]);
                t = e.WordList[3];
                if(t == "==")
                {
                    c = c + "sys_string_lib.equal((" + codeleft + "),(" + coderight + "))";
                }
                else if(t == "!=")
                {
                    c = c + "(!sys_string_lib.equal((" + codeleft + "),(" + coderight + ")))";
                }
                else
                    MessageBox.Show("<GetExpCodeForENote> 异常:" + t);
                GUIcoder.LoadStringLib = true;
            }
            else if (e.GetExpType() == ENote.t_MVAR)
            {
                // The module name and the following words are joined by dots; for example, ?int32
                // @MVAR m a b gives m.a.b.
                c = c + e.WordList[2] + ".";// 模块名
                for (int i = 3; i < n; i++)
                {
                    string w = e.WordList[i];
                    c = c + w + ".";
                }
                c = c.TrimEnd('.');
            }
            else if (e.GetExpType() == ENote.t_VAR)
            {
                c = e.WordList[2];
            }
            else if (e.GetExpType() == ENote.t_WORD)
            {
                string w = e.WordList[2];

                // 启用 and 禁用 set the named target's _enable flag, and 结束 deletes its task. These
                // forms ignore any further words.
                if (w == "启用" || w == "禁用" || w == "结束")
                {
                    if (w == "启用")
                        c = e.WordList[3] + "_enable = true";
                    else if (w == "禁用")
                        c = e.WordList[3] + "_enable = false";
                    else
                        c = "OS0.DeleteTask( #addr " + e.WordList[3] + " )";
                }
                else
                {
                    // A literal that starts with [ is moved into GUIcoder.DefineCode as a numbered
                    // v_Protocol constant and referenced by name. ProtocalNumber increments for
                    // each literal, so generating the same expression twice defines two constants.
                    if (w.StartsWith("["))
                    {
                        c = c + "v_Protocol" + GUIcoder.ProtocalNumber + " ";
                        GUIcoder.DefineCode += "[#.code uint32*?] v_Protocol" + GUIcoder.ProtocalNumber + " = " + w + ";\n";
                        GUIcoder.ProtocalNumber++;
                    }
                    else
                    {
                        if(GUIcoder.CodePython == true)
                        {
                            if( w == "是" || w == "真" )
                                w = "True";
                            if (w == "否" || w == "假")
                                w = "False";
                        }
                        else
                        {
                            if( w == "是" || w == "真" )
                                w = "true";
                            if (w == "否" || w == "假")
                                w = "false";
                        }

                        // Integer literals, meaning a leading digit or minus and no dot, get an s
                        // suffix: 12 becomes 12s and -3 becomes -3s, while 1.5 is left as it is.
                        if(w.Length > 0 && (w[0] == '-' || (w[0] >= '0' && w[0] <= '9') ) && w.IndexOf(".") == -1)
                        {
                            c = c + w + "s ";
                        }
                        else
                        {
                            c = c + w + " ";
                        }
                    }

                    // The remaining words are appended separated by spaces, and the trailing space
                    // is trimmed.
                    for (int i = 3; i < n; i++)
                    {
                        w = e.WordList[i];
                        c = c + w + " ";
                    }
                    c = c.TrimEnd(' ');

                }
            }
            else
            {
                // Empty nodes report t_NULL and so also end up here, producing their tag as text
                // after the flash message.
                G.FlashBox.Run("表达式格式不正确, 未知的表达式类型: " + e.GetExpType());
                c = c + e.GetExpType() + " ";
            }
            return c;
        }

        void ScaleAndRefresh()
        {
            // AScale is in 1/1024 units. With AScale 2048, a 100×26 expression gets a 200×52
            // bitmap, and the transform below lets the drawing code keep unscaled coordinates.
            int sw = Width * ImagePanel.AScale / 1024;
            int sh = Height * ImagePanel.AScale / 1024;
            // The old Graphics and bitmap are released before the new ones are created.
            if (g != null) g.Dispose();
            if (EXPImage != null) EXPImage.Dispose();
            EXPImage = new Bitmap(sw, sh);
            g = Graphics.FromImage(EXPImage);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.ScaleTransform((float)ImagePanel.AScale / 1024, (float)ImagePanel.AScale / 1024);
            RefreshBitmap(false);
        }

        // 刷新位图
        void RefreshBitmap( bool visMouseOn)
        {
            // ExistNullIns is recomputed on every render; ShowOne sets it when it meets an empty
            // node or the default placeholder expression.
            g.Clear(Color.Transparent);
            ExistNullIns = false;
            // The root's bottom-left corner is at (1, Height-1) in unscaled pixels. Children are
            // drawn against the same origin using their own X and Y.
            ShowOne( visMouseOn, ExpTree[0], 1, Height - 1);
        }

        // (x,y)左下角
        void ShowOne( bool visMouseOn, ENote e, int x, int y )
        {
            // y is the bottom edge and e.Y grows upward, so the rectangle's top is y - e.Y -
            // e.Height. Deeper nodes are shifted up by PerLevelHeight for each level.
            Rectangle rect = new Rectangle(x + e.X, y - e.Y - e.Height, e.Width, e.Height);
            GraphicsPath gpl = Shape.CreateRoundedRectanglePath(rect);
            Pen ModulePen = CModuleEagePen;
            Brush ModuleTextBrush;
            Brush TextBrush, FillBrush;
            Pen FillPen;
            Brush ModuleBrush = CModuleBrush;
            if (SystemData.isBlack)
            {
                TextBrush = Brushes.Black;
                ModuleTextBrush = Brushes.Black;
            }
            else
            {
                TextBrush = Brushes.Black;
                ModuleTextBrush = Brushes.White;
            }

            // Colors are assigned in layers, and later assignments win: level parity first, then
            // operator colors (light theme only), then node type, then empty-placeholder blinking,
            // then flow or hover colors, and last the invalid-owner grey.
            if (e.Level % 2 == 0)
            {
                FillBrush = FillBrush0;
                FillPen = FillPen0;
            }
            else
            {
                FillBrush = FillBrush1;
                FillPen = FillPen1;
            }

            if(!SystemData.isBlack)
            {
                if (e.GetExpType() == ENote.t_OPER || e.GetExpType() == ENote.t_OPERS)
                {
                    // The root and odd levels use the first operator color and even levels above 0
                    // use the second, so nested operators alternate.
                    if (e.Level == 0 || e.Level % 2 != 0)
                    {
                        FillPen = VoidOperPen;
                        FillBrush = VoidOperBrush;
                    }
                    else
                    {
                        FillPen = VoidOperPen1;
                        FillBrush = VoidOperBrush1;
                    }
                }
            }

            if (e.GetExpType() == ENote.t_WORD || e.GetExpType() == ENote.t_VAR)
            {
                FillPen = Pens.DarkGreen;
                FillBrush = WordBrush;
            }
            else if(e.GetExpType() == ENote.t_USER)
            {
                FillPen = Pens.Teal;
                if (SystemData.isBlack)
                    FillBrush = Brushes.DarkSeaGreen;
                else
                {
                    FillBrush = Brushes.MediumPurple;
                    FillPen = Pens.Purple;
                }
            }
            else if ((e.isNull() || strEXP == "?void @MFUNC 模块类 功能指令") && !e.isMouseOn)
            {
                // Empty nodes, or an expression still equal to the default placeholder, blink
                // between yellow with red and blue as ImagePanel.Flash toggles, unless they are
                // hovered. Without a myObjectList they are drawn grey.
                if (owner.myObjectList != null)
                {
                    if (ImagePanel.Flash )
                    {
                        TextBrush = Brushes.Black;
                        FillPen = Pens.Red;
                        FillBrush = Brushes.Yellow;
                        ModuleBrush = Brushes.Yellow;
                        ModulePen = Pens.Red;
                        ModuleTextBrush = Brushes.Black;
                    }
                    else
                    {
                        TextBrush = Brushes.White;
                        if (SystemData.isBlack)
                            FillPen = Pens.White;
                        else
                            FillPen = Pens.Black;
                        FillBrush = Brushes.Blue;
                        ModuleBrush = Brushes.Blue;
                        ModulePen = Pens.White;
                        ModuleTextBrush = Brushes.White;
                    }
                }
                else
                {
                    TextBrush = Brushes.Black;
                    FillPen = Pens.Gray;
                    FillBrush = Brushes.WhiteSmoke;
                }
            }

            // Flow nodes ignore whole-expression hover and turn green only when they are the
            // hovered node.
            if ( e.GetExpType() == ENote.t_FLOW )
            {
                if ( owner.myObjectList != null && e.isMouseOn)
                {
                    FillBrush = Brushes.LimeGreen;
                    FillPen = Pens.PaleGreen;
                    TextBrush = Brushes.White;
                }
                else
                {
                    FillBrush = Brushes.DarkKhaki;
                    FillPen = Pens.Olive;
                    TextBrush = Brushes.Black;
                }
            }
            else
            {
                // Whole-expression hover turns everything white first; the hovered node then turns
                // green on top of that.
                if( owner.myObjectList != null && visMouseOn )
                {
                    TextBrush = Brushes.Black;
                    if (!SystemData.isBlack)
                        ModuleTextBrush = Brushes.Black;
                    FillBrush = Brushes.White;
                    FillPen = Pens.Gray;
                    ModuleBrush = Brushes.White;
                    ModulePen = Pens.Silver;
                }
                if( owner.myObjectList != null && e.isMouseOn )
                {
                    TextBrush = Brushes.White;
                    ModuleTextBrush = Brushes.White;
                    ModuleBrush = Brushes.MediumSeaGreen;
                    ModulePen = Pens.MediumSeaGreen;
                    FillBrush = Brushes.LimeGreen;
                    FillPen = Pens.PaleGreen;
                }
            }

            // An owner with no myObjectList and the name (无效) is drawn grey whatever the node
            // type.
            if (owner.myObjectList == null && owner.Name == "(无效)")
            {
                FillBrush = Brushes.Silver;
                FillPen = Pens.Gray;
                TextBrush = Brushes.DimGray;
            }

            int yPadding = 0;
            // The node's fill is painted before its children are drawn, so children appear on top
            // of their parent.
            g.FillPath(FillBrush, gpl);
            g.DrawPath(FillPen, gpl);
            gpl.Dispose();

            // The default placeholder expression counts as empty for GetExpCode even though its
            // nodes are not empty.
            if (strEXP == "?void @MFUNC 模块类 功能指令")
                ExistNullIns = true;

            // 绘制单独空单词(将此表达式设置为空指令或未命名量)
            if (e.isNull())
            {
                // Empty nodes show a label for their type instead of the type text. Scan measures
                // the same labels, so the two lists must stay in step. Types not listed are shown
                // as written.
                string ws = e.WordList[0];
                if (ws == "?void")
                    ws = "新指令";
                else if (ws == "?base")
                    ws = "基本量";
                else if (ws == "?bool" || ws == "*bool")
                    ws = "条件量";
                else if (ws == "?int32" || ws == "*int32")
                    ws = "数值量";
                else if (ws == "?float")
                    ws = "浮点数";

                g.DrawString(ws, GUIset.ExpFont, TextBrush, x + e.X, y - e.Y - e.Height + 2 + yPadding);
                ExistNullIns = true;
            }
            // 绘制多个单词
            else
            {
                int n = e.WordList.Length;
                int xPadding = 0;
                int i;
                // Words start at index 2, after the type and the tag. Children draw themselves at
                // their own X, and xPadding advances by each child's width so the next word
                // follows it.
                for (i = 2; i < n; i++)
                {
                    string w = e.WordList[i];

                    // 指令块?void var var
                    if (w.StartsWith("#"))
                    {
                        int index = int.Parse(w.Remove(0, 1));
                        ShowOne( visMouseOn, ExpTree[index], x, y);
                        xPadding += ExpTree[index].Width;
                    }
                    // 单词块
                    else
                    {
                        int WordWidth = 0;
                        // The first word of a module function or variable is the module name,
                        // drawn on its own rounded box. Its width is 1 plus the text width, the
                        // same value Scan uses.
                        if (i == 2 && (e.GetExpType() == ENote.t_MFUNC || e.GetExpType() == ENote.t_MVAR))    // 函数名或变量名
                        {
                            int TextWidth = (int)GUIset.mg.MeasureString(w, GUIset.ExpFont).Width;
                            WordWidth = 1 + TextWidth;

                            Rectangle rPadding = new Rectangle(
                                x + e.X + 2 - 1,
                                y - e.Y - e.Height + 2 - 1,
                                TextWidth,
                                ExpHeight + 2);
                            GraphicsPath gpPadding = Shape.CreateRoundedRectanglePath(rPadding);

                            g.FillPath(ModuleBrush, gpPadding);
                            g.DrawPath(ModulePen, gpPadding);
                            gpPadding.Dispose();
                            g.DrawString(
                                w,
                                GUIset.ExpFont,
                                ModuleTextBrush,
                                x + e.X + xPadding + 1,
                                y - e.Y - e.Height + 2 + yPadding);
                        }
                        else
                        {
                            WordWidth = (int)GUIset.mg.MeasureString(w, GUIset.ExpFont).Width;
                            g.DrawString(
                                w,
                                GUIset.ExpFont,
                                TextBrush,
                                x + e.X + xPadding,
                                y - e.Y - e.Height + 2 + yPadding);
                        }
                        xPadding += WordWidth;
                    }
                }
            }
        }

        void Paser(string exp)
        {
            Width = 0;
            MaxLevel = 0;

            // 处理表达式子模块, 平铺输出
            Length = 1;
            ExpTree[0] = new ENote(exp);
            for (int i = 0; i < Length; i++)
            {
                PaserOneNote(ExpTree[i]);
            }

            // Lays out the tree from the root at level 0 and x 0, filling in Width and MaxLevel.
            Scan(0, 0, 0);

            // Example: with ExpHeight 12 and MaxLevel 2, the height is 12 + 4 + 8 = 24, plus 2 for
            // padding, giving 26. Width gets 2 extra pixels.
            Height = ExpHeight + PerLevelHeight + MaxLevel * PerLevelHeight;
            Width = Width + 2;
            Height = Height + 2 * ExpModuleHPadding;

            // 顶节点返回类型不是 void/bool/int32 时, 改为 ?void
            if (ExpTree[0].GetOperType() != "?void" &&
                ExpTree[0].GetOperType() != "?bool" &&
                ExpTree[0].GetOperType() != "?int32")
            {
                // Only the root's type word and the first token of strEXP are rewritten; the flash
                // box shows the corrected string.
                ExpTree[0].WordList[0] = "?void";
                strEXP = "?void " + strEXP.Remove(0, 1 + strEXP.IndexOf(' '));
                G.FlashBox.Run(strEXP);
            }
        }

        // 处理子节点
        void PaserOneNote(ENote exp)
        {
            // Tokens must be separated by single spaces, with each parenthesis as a token of its
            // own; JionEXP writes text in this form.
            string expstr = exp.WordList[0];

            // 一级分割
            string[] words = expstr.Split(' ');

            // 二级处理
            string newExpStr = "";
            int i;
            for (i = 0; i < words.Length; i++)
            {
                // 存在括号
                if (words[i] == "(")
                {
                    // 切分括号内的语句
                    string newWordStr = "";
                    // count tracks nested parentheses inside the group. The group closes at the
                    // ")" that brings count below zero. Inner groups stay as text and are split
                    // later, when that child is parsed.
                    int count = 0;
                    int j;
                    for (j = i + 1; j < words.Length; j++)
                    {
                        // 嵌套计数
                        if (words[j] == "(")
                        {
                            count++;
                        }
                        // 闭合括号
                        if (words[j] == ")" || j == words.Length - 1)
                        {
                            count--;
                            if (count < 0)
                            {
                                newWordStr = newWordStr.TrimEnd(' ');
                                // The group becomes a new node at the end of ExpTree, and this
                                // node refers to it as #index.
                                ExpTree[this.Length] = new ENote(newWordStr);
                                this.Length++;

                                i = j;
                                break;
                            }
                        }
                        newWordStr = newWordStr + words[j] + " ";
                    }

                    newExpStr = newExpStr + "#" + (this.Length - 1) + " ";
                }
                else
                    newExpStr = newExpStr + words[i] + " ";

            }

            // The node's single text entry becomes its word list: the type, the tag, then the
            // words and #n references.
            exp.WordList = newExpStr.TrimEnd(' ').Split(' ');
        }

        /// <summary>
        /// Assigns each node its depth and left offset and stores its width in
        /// ExpTree[index].Width. Children start at the parent's X plus the width of the words
        /// before them, so sibling nodes sit side by side.
        /// </summary>
        void Scan( int index, int NewLevel, int LastStartX )
        {
            ExpTree[index].Level = NewLevel;
            ExpTree[index].X = LastStartX;

            int ExpWidth = 0;
            int n = ExpTree[index].WordList.Length;
            if ( !ExpTree[index].isNull() )
            {
                int i;
                for (i = 2; i < n; i++)
                {
                    string w = ExpTree[index].WordList[i];
                    if (w.StartsWith("#"))
                    {
                        int wIndex = int.Parse(w.Remove(0, 1));
                        Scan(wIndex, NewLevel + 1, LastStartX + ExpWidth);
                        ExpWidth += ExpTree[wIndex].Width;
                    }
                    else
                    {
                        int w_width = 0;
                        // These measurements must match ShowOne's drawing, including the 1 extra
                        // pixel for module names.
                        if (i == 2 && (ExpTree[index].GetExpType() == ENote.t_MFUNC || ExpTree[index].GetExpType() == ENote.t_MVAR) )
                        {
                            w_width = 1;
                            w_width += (int)GUIset.mg.MeasureString(w, GUIset.ExpFont).Width;
                        }
                        else
                        {
                            w_width = (int)GUIset.mg.MeasureString(w, GUIset.ExpFont).Width;
                        }
                        ExpWidth += w_width;
                    }
                }
            }
            else
            {
                // An empty node is drawn as a placeholder name, so its width must come from that
                // name and not from the raw type, with the same labels as ShowOne.
                string w = ExpTree[index].WordList[0];
                if (w == "?void")
                    w = "新指令";
                else if (w == "?base")
                    w = "基本量";
                else if (w == "?bool" || w == "*bool")
                    w = "条件量";
                else if (w == "?int32" || w == "*int32")
                    w = "数值量";
                else if (w == "?float")
                    w = "浮点数";

                ExpWidth = (int)GUIset.mg.MeasureString(w, GUIset.ExpFont).Width;
            }
            ExpTree[index].Width = ExpWidth;
            // Width ends as the widest node, which is the root, because each node's width includes
            // the widths of all its children.
            if (MaxLevel < NewLevel)
                MaxLevel = NewLevel;
            if (Width < ExpWidth)
                Width = ExpWidth;
        }

        // 全展开表达式e
        String JionEXP(ENote e)
        {
            // Empty nodes expand to their bare type. Each #n is replaced by the child's text
            // wrapped as "( ... )" with spaces, the format PaserOneNote splits. A node whose
            // single entry already contains spaces, as after a click edit, is copied as it is.
            if (e.isNull())
            {
                return e.GetOperType();
            }

            String s = "";
            int n = e.WordList.Length;
            int i;
            for (i = 0; i < n; i++)
            {
                string w = e.WordList[i];
                if (w.StartsWith("#"))
                {
                    int wIndex = int.Parse(w.Remove(0, 1));
                    string ws = JionEXP(ExpTree[wIndex]);
                    s = s + "( " + ws + " ) ";
                }
                else
                    s = s + w + " ";
            }
            return s.TrimEnd(' ');
        }

        //=================================================================
        //                          类型节点类(静态)
        //=================================================================

        public class ENote
        {
            // Note类型
            public const string t_NULL = "@NULL";  // NULL
            public const string t_USER = "@USER";  // @USER user
            public const string t_FLOW = "@FLOW";  // @FLOW return,...
            public const string t_MFUNC = "@MFUNC";// 模块名类型的function
            public const string t_MVAR = "@MVAR";  // 模块名类型的变量
            public const string t_OPER = "@OPER";  // 操作
            public const string t_OPERS = "@OPERS";// 操作字符串的操作
            public const string t_WORD = "@WORD";  // 单词
            public const string t_VAR = "@VAR";    // 变量
            public const string t_SPLIT = "-";     // 切分符

            // 变量类型
            public const string v_void = "?void";      // 只用于function
            public const string v_bool = "?bool";      // bool型变量
            public const string v_int32 = "?int32";    // int型变量
            public const string v_mbool = "*bool";     // bool型变量(可修改)
            public const string v_mint32 = "*int32";   // int型变量(可修改)
            public const string v_float = "?float";    // float型变量
            public const string v_Achar = "?Achar";    // char型变量组
            public const string v_Astring = "?Astring";// char型变量组
            public const string v_Cstring = "?Cstring";// char型变量组
            public const string v_music = "?music";    // music型变量
            public const string v_bitmap = "?bitmap";  // bitmap型变量
            public const string v_font = "?font";      // font型变量
            public const string v_time = "?time";      // time型变量
            public const string v_Time = "?Time";      // Time型变量
            public const string v_protocol = "?protocol";// ?protocol型变量

            private int vvLevel;
            /// <summary>
            /// Setting Level also sets Y to Level * PerLevelHeight; for example, level 3 gives Y
            /// 12. Scan relies on this to place nodes vertically.
            /// </summary>
            public int Level
            {
                get
                {
                    return vvLevel;
                }
                set
                {
                    vvLevel = value;
                    Y = vvLevel * PerLevelHeight;
                }
            }
            public int X;
            public int Y;   // 左下角位置
            public int Width;
            /// <summary>
            /// The same for every node: ExpHeight + PerLevelHeight, set in the constructor.
            /// </summary>
            public int Height;
            public bool isWord;
            public string[] WordList;// 单词
            public bool isMouseOn;

            public ENote(string exp)
            {
                Level = 0;
                X = 0;
                Width = 0;
                Height = ExpHeight + PerLevelHeight;

                isWord = false;
                isMouseOn = false;
                if (exp != null)
                {
                    WordList = new string[]{exp};
                }
                else
                    WordList = null;
            }

            /// <summary>
            /// A node is empty when it is a single token with no space, that is, only a type such
            /// as ?int32. Before PaserOneNote splits a node, its single entry holds the whole text
            /// and so does not count as empty.
            /// </summary>
            public bool isNull()
            {
                if (WordList.Length == 1 && WordList[0].IndexOf(' ') == -1)
                {
                    return true;
                }
                else
                    return false;
            }

            public string GetExpType()
            {
                // WordList[1] holds the tag only after the node has been split into words.
                if (isNull()) return t_NULL;
                else return WordList[1];
            }

            public string GetOperType()
            {
                return WordList[0];
            }

            public string Show()
            {
                // Debug text: X after S, Width after W and Level after L, then the words and a
                // trailing comma.
                string r = "S" + X + ", W" + Width + ", L" + Level + " - ";
                for (int i = 0; i < WordList.Length; i++)
                    r = r + WordList[i] + " ";
                return r.TrimEnd(' ') + ",";
            }
        }

        //=================================================================
        //                          调用表达式编辑框
        //=================================================================
        string ShowEXPEditor(string ReturnType, out int sindex, string NeedType, string Value, string ExpType)
        {
            // Dispatches on the node's type to one of the shared editor boxes in G. ?float uses
            // the common box as ?int32 with the last flag set. Unknown types show a message and
            // return null, which leaves the node unchanged.
            sindex = 0;
            if(
                NeedType == ENote.v_int32 ||
                NeedType == ENote.v_bool ||
                NeedType == ENote.v_mbool ||
                NeedType == ENote.v_mint32 ||
                NeedType == ENote.v_Achar ||
                NeedType == ENote.v_Astring ||
                NeedType == ENote.v_Cstring ||
                NeedType == ENote.v_void )
            {
                return G.commonEXPBox.Run(ReturnType, out sindex, NeedType, ExpType, owner, Value, false);
            }
            else if(NeedType == ENote.v_float)
            {
                return G.commonEXPBox.Run(ReturnType, out sindex, ENote.v_int32, ExpType, owner, Value, true);
            }
            else if(NeedType == ENote.v_music || NeedType == ENote.v_bitmap || NeedType == ENote.v_font || NeedType == ENote.v_Time)
            {
                return G.extendEXPBox.Run(NeedType);
            }
            else if(NeedType == ENote.v_time)
            {
                return G.timeEXPBox.Run(true);
            }
            else if(NeedType == ENote.v_protocol)
            {
                return G.protocolEXPBox.Run(Value);
            }
            else
            {
                MessageBox.Show("<ShowEXPEditor> 未知的类型: " + NeedType);
                return null;
            }
        }
    }
}
