using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using n_GUIset;
using n_OS;
using n_LaterFilesManager;
using c_FormMover;
using n_StartFile;
using n_CCode;
using n_GFilePanel;

namespace v_GForm
{
    /// <summary>
    /// Borderless window that paints no frame and does its own hit testing to provide dragging and
    /// resizing.
    /// </summary>
    public class GForm : Form
    {
        private const int MovePadding = 5;
        private const int TopPadding = 5;
        private const int LeftPadding = 5;
        private const int RightPadding = 5;
        private const int BottomPadding = 5;

        private const int WM_NCCALCSIZE = 0x0083;
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCPAINT = 0x0085;
        private const int WM_NCACTIVATE = 0x0086;

        private const int HTCAPTION = 2;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;

        FormMover fm;
        GFilePanel myGFilePanel;

        string AFileName;

        private System.ComponentModel.IContainer components = null;

        public GForm(string StartFileName)
        {
            InitializeComponent();
            // A 5-pixel padding matches MovePadding, so child controls never cover the resize band
            // and the form still receives the hit tests there.
            Padding = new Padding(5, 5, 5, 5);
            // Maximizing fills the working area and leaves the taskbar uncovered.
            MaximizedBounds = Screen.PrimaryScreen.WorkingArea;
            BackColor = GUIset.FormColor;
            Text = OsSettings.USER;
            fm = new FormMover(this);
            // Centres on the working area, e.g. 1920x1040 with a 1045x650 form gives (960-522,
            // 520-325) = (438, 195).
            Point V = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - Width / 2, Screen.PrimaryScreen.WorkingArea.Height / 2 - Height / 2);
            Location = V;
            AFileName = StartFileName;
            if (AFileName == null)
            {
                // With no file given, the template file is opened, the same file NewFile copies.
                AFileName = StartFile.SFile;
            }   
            
        }

        // Form
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCPAINT)
            {
                return;
            }
            // Not passing this on makes the client area the whole window, with no nonclient frame.
            if (m.Msg == WM_NCCALCSIZE)
            {
                return;
            }

            // Default handling would paint the inactive frame. Returning 1 when wParam is zero
            // still lets the window deactivate.
            if (m.Msg == WM_NCACTIVATE)
            {
                if (m.WParam == IntPtr.Zero)
                {
                    m.Result = (IntPtr)1;
                }
                return;
            }

            if (m.Msg == WM_NCHITTEST)
            {
                // LParam packs screen X in the low word and Y in the high word. Point(int) splits
                // them as signed, so negative coordinates on other monitors stay negative.
                Point p = new Point(m.LParam.ToInt32());

                int x = p.X;
                int y = p.Y;

                // Corners are tested before edges, so a point within 5 px of two edges resizes
                // diagonally. Anything not near an edge reports HTCAPTION, so the whole uncovered
                // surface drags the window.
                if (x <= Left + MovePadding && y <= Top + MovePadding)
                    m.Result = (IntPtr)HTTOPLEFT;

                else if (x >= Right - MovePadding && y <= Top + MovePadding)
                    m.Result = (IntPtr)HTTOPRIGHT;

                else if (x >= Right - MovePadding && y >= Bottom - MovePadding)
                    m.Result = (IntPtr)HTBOTTOMRIGHT;

                else if (x <= Left + MovePadding && y >= Bottom - MovePadding)
                    m.Result = (IntPtr)HTBOTTOMLEFT;

                else if (x <= Left + LeftPadding)
                    m.Result = (IntPtr)HTLEFT;

                else if (y <= Top + TopPadding)
                    m.Result = (IntPtr)HTTOP;

                else if (x >= Right - RightPadding)
                    m.Result = (IntPtr)HTRIGHT;

                else if (y >= Bottom - BottomPadding)
                    m.Result = (IntPtr)HTBOTTOM;

                else
                    m.Result = (IntPtr)HTCAPTION;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        private void OpenFile()
        {
            OpenFileDialog m = new OpenFileDialog();

            m.Filter = CCode.Filter;

            m.Title = "请选择文件";
            DialogResult result = m.ShowDialog();
            if (result == DialogResult.OK)
            {
                OpenFile(false, m.FileName);
            }
        }
        /// <summary>
        /// Creates the project by copying the template, overwriting any existing file. The
        /// extension is appended unless the name already ends with it in any case.
        /// </summary>
        private void NewFile()
        {
            SaveFileDialog m = new SaveFileDialog();

            m.Filter = CCode.Filter;
            
            m.Title = "保存文件";
            m.FileName = "我的小作品";
            DialogResult result = m.ShowDialog();
            if (result == DialogResult.OK)
            {
                string NFile = m.FileName;
                if (!NFile.ToLower().EndsWith("."+OsSettings.LinkboyFile))
                {
                    NFile = NFile + "."+OsSettings.LinkboyFile;
                }
                File.Copy(StartFile.SFile, NFile, true);
                OpenFile(false, NFile);
            }
        }
        /// <summary>
        /// Writes the current panel content to the new name, then reopens it without the save
        /// prompt; the old file keeps its last saved state.
        /// </summary>
        private void SaveAsFile()
        {
            SaveFileDialog m = new SaveFileDialog();

            m.Filter = CCode.Filter;
            
            m.Title = "文件另存为...";

            m.FileName = "我的小作品";
            DialogResult result = m.ShowDialog();
            if (result == DialogResult.OK)
            {
                string NFile = m.FileName;
                if (!NFile.ToLower().EndsWith("." + OsSettings.LinkboyFile))
                {
                    NFile = NFile + "." + OsSettings.LinkboyFile;
                }


                RichTextBox AText = new RichTextBox();
                AText.SelectAll();
                AText.SelectedText = "";
                // 
                GlobalState.ccode.GUItext = myGFilePanel.GPanel.VarToText();
                GlobalState.ccode.SetCode(GlobalState.ccode.UserText + GlobalState.ccode.GUItext);
                FileIo.SaveTextFile(NFile, GlobalState.ccode.GetCode());

                OpenFile(true, NFile);
                MessageBox.Show("当前文档已经关闭, 其内容已经另存为新文档, 您现在编辑的文档为另存后的文档:" + NFile, "文档编辑提示");
            }
        }
        /// <summary>
        /// IgnoreSave skips the save prompt. If the prompt is cancelled, the current panel stays
        /// and nothing changes.
        /// </summary>
        private void OpenFile(bool IgnoreSave, string FileName)
        {
            if (myGFilePanel != null)
            {
                if ((!IgnoreSave)&&!myGFilePanel.TryClose())
                {
                    // 关闭不成功的话，就取消操作
                    return;
                }

                Controls.Remove(myGFilePanel);
            }

            // 能走到这里，说明上面的内容已经被处理完了
            if (FileName != StartFile.SFile)
            {
                LaterFilesManager.AddFile(FileName);
            }
            // ---------------------

            myGFilePanel = new GFilePanel(FileName, Width,Height);

            GlobalState.CGPanel = myGFilePanel.GPanel;
            // Called once by hand because the panel's SizeChanged hook only fires on later size
            // changes.
            GlobalState.CGPanel.GHead.SizeChanged(null, null);

            // Each new panel has its own header, so the file commands must be wired again every
            // time.
            myGFilePanel.GPanel.GHead.DeleNewFile = NewFile;
            myGFilePanel.GPanel.GHead.DeleOpenFile = OpenFile;
            myGFilePanel.GPanel.GHead.DeleSaveAsFile = SaveAsFile;

            myGFilePanel.GPanel.GHead.TargetForm = this;

            Controls.Clear();
            Controls.Add(myGFilePanel);

            GlobalState.CGPanel.Invalidate();
        }

        private void GFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (myGFilePanel != null)
            {
                if (!myGFilePanel.TryClose())
                {
                    // Cancelling keeps the window open when the user cancels or the save fails.
                    e.Cancel = true;
                }
            }
        }

        private void GFormResize(object sender, EventArgs e)
        {
            if (myGFilePanel != null)
            {
                myGFilePanel.GPanel.Invalidate();
            }
        }

        private void GFormLoad(object sender, EventArgs e)
        {
            // ... 打开初始化时的文件
            if (AFileName != null)
            {
                // No panel exists yet at load, so there is nothing to prompt about.
                OpenFile(true, AFileName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GForm));
            this.SuspendLayout();
            // 
            // GForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Silver;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1045, 650);
            this.ControlBox = false;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "linkboy";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GFormFormClosing);
            this.Load += new System.EventHandler(this.GFormLoad);
            this.Resize += new System.EventHandler(this.GFormResize);
            this.ResumeLayout(false);
        }
    }
}
