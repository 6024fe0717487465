/*
 * Hosts one editable project in a WinForms panel and starts the application. GFilePanel sizes an
 * ImagePanel, loads the project's GUI text into it and records the first history entry. On each
 * save it writes the panel's variables back into the code. TryClose offers to save changes, then
 * releases the project, panel, pens and control. Launcher2.Main works only with administrator
 * rights: it initialises application state, registers file associations and runs the main form.
 * Without those rights it relaunches itself elevated and exits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Principal;
using n_GUIset;
using n_ImagePanel;
using n_OS;
using n_FileType;
using n_CCode;
using n_ControlCenter;
using n_GFilePanel;
using v_GForm;
using n_ImageEditForm;

namespace n_GFilePanel
{
    public class GFilePanel : Panel
    {
        /// <summary>
        /// Blue and red dashed pens, created in the constructor and disposed in TryClose.
        /// </summary>
        Pen p1;
        Pen p2;
        public CCode ccode;

        public ImagePanel GPanel;
        /// <summary>
        /// W and H become the size of both this panel and the inner ImagePanel; vFilePath is handed
        /// to CCode to load the project.
        /// </summary>
        public GFilePanel(string vFilePath, int W,int H)
        {
            BackColor = GUIset.FormColor;
            BorderStyle = BorderStyle.None;
            Dock = System.Windows.Forms.DockStyle.Fill;
            Width = W;
            Height = H;

            // The image panel is first built at the full working area of the primary screen, then
            // shrunk to W by H further down.
            GPanel = new ImagePanel(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);

            // The image panel's header forwards its auto and simulate actions to ControlCenter
            // through these delegates.
            GPanel.GHead.DeleAuto = ControlCenter.Auto;
            GPanel.GHead.DeleSimulate = ControlCenter.Simulate;

            // 被调用次数不固定，需要先侦听着
            SizeChanged += GPanel.GHead.SizeChanged;

            GPanel.Location = new Point(0, 0);
            // Kept hidden while the module loads and only made visible just before the language
            // setup below.
            GPanel.Visible = false;
            Controls.Add(GPanel);
            GPanel.Width = W;
            GPanel.Height = H;
            // 载入文件
            // 文件载入-----------------------------------------------------------------------
            ccode = new CCode(vFilePath);
            // GForm.SaveAsFile reads G.ccode, so it must point at the project of the
            // current panel.
            G.ccode = ccode;
            // The GUI part of the project is loaded before the history is recorded, so the first
            // history entry is taken after the load.
            GPanel.LoadModule(ccode.GUItext);

            GPanel.HistoryList_Record();
            // ---------------------------------------------------------
            // -------------------------------------------------------------------------------
            // 此文件处于被编辑状态时，将不会触发IsSystemFile生成对其它几个系统文件的修改
            ccode.isSystemFile = false;
            // 还原
            ccode.isNew = false;
            // 如果保存，就执行下面的方法
            ccode.Saved += Text_Saved;

            // Both pens use a 1-pixel dashed line and must be disposed; TryClose does this.
            p1 = new Pen(Color.Blue, 1);
            p1.DashStyle = DashStyle.Dash;
            p2 = new Pen(Color.Red, 1);
            p2.DashStyle = DashStyle.Dash;

            // ...对Panel、图片,设置语言
            GPanel.Visible = true;
            // Runs after the panel is made visible and before it takes focus.
            GPanel.AutoSetTableLanguage();
            GPanel.Focus();
        }
        /// <summary>
        /// Returns false and leaves everything open when a save fails or the user picks Cancel.
        /// Otherwise it tears the panel down and returns true. An unchanged project closes without
        /// any prompt.
        /// </summary>
        public bool TryClose()
        {
            DialogResult myResult;
            if (ccode.isChanged == true)
            {
                myResult = MessageBox.Show("文件已经被修改,需要保存吗?", "关闭前文件保存", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (myResult == DialogResult.Yes)
                {
                    // A failed save aborts the close before any teardown, so the project and its
                    // unsaved edits stay in place.
                    if (ccode.Save() == false)
                        return false;
                }
                if (myResult == DialogResult.Cancel)
                {
                    //按下取消了，就取消结束操作
                    return false;
                }
                // Choosing No falls through to the same teardown as a successful save, so the
                // changes are dropped.
                if (myResult == DialogResult.No)
                {
                    //按下不保存，不用管进程，也不用停操作
                }
                
            }
            //
            // 后需要删除，否则导致内存泄漏(原来，程序是通过此方式来侦听)
            ccode = null;
            // ---------------------------------------------
            GPanel.Close();
            // Pens are disposed here because the constructor created them and nothing else
            // releases them.
            p1.Dispose();
            p2.Dispose();
            // 销毁句柄, 排队的鼠标消息不再送到已关闭的画布
            Dispose();

            // True tells the caller the panel is gone and must not be used again.
            return true;
            // ---------------------------------------------
        }

        /// <summary>
        /// Handles ccode.Saved: it rebuilds the GUI text from the panel's current variables, then
        /// sets the code to the user text followed by that GUI text. For example, user text "A" and
        /// GUI text "B" give the code "AB".
        /// </summary>
        void Text_Saved(object sender, EventArgs e)
        {
            ccode.GUItext = GPanel.VarToText();
            ccode.SetCode(ccode.UserText + ccode.GUItext);
        }
    }
}

namespace Launcher
{
    public static class Launcher2
    {

        /// <summary>
        /// Shared by the association methods, so the first-run notice shows at most once per
        /// process.
        /// </summary>
        static private bool FirstRun = true;

        static public v_GForm.GForm MainForm;

        static public n_ImageEditForm.Form1 ImageEditBox;

        /// <summary>
        /// Checks whether the project-file extension already opens with SystemRoot + USER + ".exe".
        /// If not, it shows the first-run notice and an explanation (skipped when G.NotLinkboy is
        /// true), then registers the association. On failure it tells the user to run as
        /// administrator or set the association by hand.
        /// </summary>
        static public void FileExternNameReg_Linkboy()
        {
            string APath = n_OS.OS.SystemRoot + n_OS.OS.USER + ".exe";

            bool isSaved = n_FileType.FileType.isSaveRegFileType(APath, "." + n_OS.OS.LinkboyFile);
            if (isSaved == false)
            {
                ShowFirstMessage();
                string Info = "为了用户可以直接双击打开项目文件(." + n_OS.OS.LinkboyFile + ")并进行编辑,\n";
                Info += "系统将会关联此类文件的打开方式为:\n " + APath;
                if (G.NotLinkboy == false)
                {
                    MessageBox.Show(Info);
                }
                bool Result = n_FileType.FileType.SaveRegFileType(APath, "." + n_OS.OS.LinkboyFile);
                if (Result == false)
                {
                    Info = "关联[." + n_OS.OS.LinkboyFile + "]文件打开方式时失败, 请您右键选择\"以管理员身份运行\"打开此软件完成此关联操作\n";
                    Info = Info + "或者您也可以手工设置[." + n_OS.OS.LinkboyFile + "]后缀名文件的打开方式为 " + n_OS.OS.USER + ".exe";
                    MessageBox.Show(Info);
                }
            }
        }
        /// <summary>
        /// Same steps as the project-file association, but for the .vex extension and remo-base.exe
        /// under SystemRoot.
        /// </summary>
        static public void FileExternNameReg_Remo()
        {
            string APath = n_OS.OS.SystemRoot + "remo-base.exe";

            bool isSaved = n_FileType.FileType.isSaveRegFileType(APath, ".vex");
            if (isSaved == false)
            {
                ShowFirstMessage();
                string Info = "为了用户可以直接双击运行vex作品文件(.vex),\n";
                Info = Info + "系统将会关联此类文件的打开方式为:\n " + APath;
                if (G.NotLinkboy == false)
                {
                    MessageBox.Show(Info);
                }
                bool Result = n_FileType.FileType.SaveRegFileType(APath, ".vex");
                if (Result == false)
                {
                    Info = "关联vex文件打开方式时失败, 请您右键选择\"以管理员身份运行\"打开此软件完成此关联操作\n";
                    Info = Info + "或者您也可以手工设置[.vex]后缀名文件的打开方式为 remo-cv.exe";
                    MessageBox.Show(Info);
                }
            }
        }

        /// <summary>
        /// Same steps again for the .iny extension, mapped to MusicBox.exe under SystemRoot.
        /// </summary>
        static public void FileExternNameReg_Iny()
        {
            string APath = n_OS.OS.SystemRoot + "MusicBox.exe";

            bool isSaved = n_FileType.FileType.isSaveRegFileType(APath, ".iny");
            if (isSaved == false)
            {
                ShowFirstMessage();
                string Info = "为了用户可以直接双击打开音乐简谱旋律文件(.iny),\n";
                Info = Info + "系统将会关联此类文件的打开方式为:\n " + APath;
                if (G.NotLinkboy == false)
                {
                    MessageBox.Show(Info);
                }
                bool Result = n_FileType.FileType.SaveRegFileType(APath, ".iny");
                if (Result == false)
                {
                    Info = "关联iny音乐文件打开方式时失败, 请您右键选择\"以管理员身份运行\"打开此软件完成此关联操作\n";
                    Info = Info + "或者您也可以手工设置[.iny]后缀名文件的打开方式为 MusicBox.exe";
                    MessageBox.Show(Info);
                }
            }
        }

        /// <summary>
        /// The notice names the product through OS.USER unless G.NotLinkboy is true, in which case
        /// a neutral wording is used.
        /// </summary>
        static public void ShowFirstMessage()
        {
            if (FirstRun == true)
            {
                string vName = n_OS.OS.USER;
                if (G.NotLinkboy == false)
                {
                    string Info = vName + "用户您好! 系统检测到您是首次安装并运行" + vName + "软件(或者您刚刚安装了更高的版本),";
                    Info = Info + "为了更好地提升软件的用户体验, 接下来将会执行一些文件关联操作, 您只需依次点击 <确定> 按钮即可.";
                    MessageBox.Show(Info, "首次运行提示");
                }
                else
                {
                    string Info = "用户您好! 系统检测到您是首次安装并运行此软件(或者您刚刚安装了更高的版本),";
                    Info = Info + "为了更好地提升软件的用户体验, 接下来将会执行一些文件关联操作, 您只需点击 <确定> 按钮即可.";
                    MessageBox.Show(Info, "首次运行提示");
                }
            }
            // Cleared on every call, whichever branch ran, so later association prompts skip the
            // notice.
            FirstRun = false;
        }

        /// <summary>
        /// Does its work only with administrator rights; otherwise it relaunches itself elevated
        /// and exits (quietly, if the user declines the elevation).
        /// </summary>
        [STAThread]
        private static void Main(string[] Args)
        {
            // Administrator membership of the current Windows identity decides between running
            // normally and relaunching elevated.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            Application.EnableVisualStyles();

            WindowsPrincipal principal = new WindowsPrincipal(identity);

            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                Application.EnableVisualStyles();

                try
                {
                    AppState.isGForm = true;

                    // These defaults are assigned before AppState.Init reads the arguments.
                    n_OS.OS.DefaultUser = "Carto";
                    n_OS.OS.DefaultUserFile = "ca";

                    // 初始化GForm窗体
                    // =-======================================
                    string vFile = AppState.Init(Args);
                    // ---------------------------
                    if (vFile == "Q")
                        return;

                    // Reached only when Init returns something other than "Q"; "Q" ends Main
                    // before any association or form work.
                    FileExternNameReg_Linkboy();
                    FileExternNameReg_Remo();

                    // =-======================================
                    MainForm = new v_GForm.GForm(vFile);
                    // Blocks until the main form closes; AppState.Close runs only after a normal
                    // return from here.
                    Application.Run(MainForm);

                    // ---------------------------
                    AppState.Close();
                    // =-======================================
                }
                catch (Exception ex)
                {
                    // Any exception during startup or the message loop is shown in full instead of
                    // ending the process silently.
                    MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = Application.ExecutablePath;
                // Each argument is wrapped in quotes so that paths with spaces stay single
                // arguments, e.g. a b and c become "a b" "c".
                startInfo.Arguments = String.Join(" ", Array.ConvertAll(Args, arg => "\"" + arg + "\""));
                //... 使申请管理员权限
                startInfo.Verb = "runas";
                try
                {
                    // The runas verb makes Windows show the elevation prompt; if accepted, the new
                    // process enters Main again with administrator rights.
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == 1223)
                {
                    // 1223: the user declined the elevation prompt, so nothing is started.
                }

                // This unelevated instance does nothing further whether or not the relaunch
                // happened.
                Application.Exit();
            }
        }
    }
}
