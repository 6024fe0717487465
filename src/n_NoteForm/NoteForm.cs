/*
 * Runs a borderless note editor as a blocking call. Run shows the form and pumps messages until a
 * button hides it, then returns the edited text on OK, or null on cancel or if already visible.
 * The gray prompt text is cleared on the first click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using c_FormMover;

namespace n_NoteForm
{
	public partial class NoteForm : Form
	{
		bool isOK;
		FormMover fm;
		
		public NoteForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			this.ImeMode=ImeMode.Off;
			isOK=false;
			fm=new FormMover(this);
		}
		public string Run(string Mes)
		{
			if(this.Visible) return null;
			if(Mes=="请在此输入您的注释信息") richTextBox1.ForeColor=System.Drawing.Color.Gray;
			else richTextBox1.ForeColor=Color.Black;
			richTextBox1.Text=Mes;
			richTextBox1.SelectionStart=Mes.Length;
			
			this.Visible=true;
			while(this.Visible) Application.DoEvents();
			if(isOK) return richTextBox1.Text;
			return null;
		}
		void Button确定Click(object sender, EventArgs e)
		{
			richTextBox1.Focus();
			isOK=true;
			this.Visible=false;
		}
		void Button取消Click(object sender, EventArgs e)
		{
			richTextBox1.Focus();
			isOK=false;
			this.Visible=false;
		}
		void RichTextBox1MouseDown(object sender, MouseEventArgs e)
		{
			if(richTextBox1.Text=="请在此输入您的注释信息")
			{
				richTextBox1.Text="";
				richTextBox1.ForeColor=Color.Black;
			}
		}
	}
}
