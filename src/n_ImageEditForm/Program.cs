/*
 * Starts the Windows Forms application. Any command-line arguments are joined with single spaces
 * into one string, or left null when there are none, and that string is passed to Form1.
 */
using System;
using System.Windows.Forms;
using n_ImageEditForm;
namespace n_ImageEditForm
{
    internal sealed class Program
    {
        [STAThread]
			static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
            string param=null;
            if(args!=null && args.Length>0)
            {
                string ts = "";
                for(int i=0;i<args.Length;i++)
                {
                    ts += " "+args[i];
                }
                param = ts.Trim(' ');
            }
			
			Application.Run(new Form1(param));
			
			
		}
    }
}
