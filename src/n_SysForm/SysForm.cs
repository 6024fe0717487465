/*
 * Lists boolean switches of SystemData in a checked list. Run loads each switch by reflection,
 * shows the dialog, and on OK writes every check back and saves.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using n_MainSystemData;

namespace n_SysForm
{
	//系统设置: 勾选各开关, 确定后写入设置文件
	public class SysForm : Form
	{
		/// <summary>
		/// Each row pairs the name of a public static bool field of SystemData with its shown
		/// label, and row order is list index order.
		/// </summary>
		static string[][] Items = {
			new string[] { "isBlack", "深色界面" },
			new string[] { "ModuleLibClick", "点击展开模块库" },
			new string[] { "ShowOldModule", "显示过时模块" },
			new string[] { "SwitchOldFile", "打开文件时替换旧模块" },
			new string[] { "isTouchMode", "触摸屏模式" },
			new string[] { "ShowNewVersion", "启动时显示版本信息" },
		};
		CheckedListBox List;
		
		public SysForm()
		{
			Text = "系统设置 (部分设置重启后生效)";
			ClientSize = new Size(360, 200);
			StartPosition = FormStartPosition.CenterScreen;
			List = new CheckedListBox();
			List.Dock = DockStyle.Fill;
			List.CheckOnClick = true;
			foreach(string[] s in Items) List.Items.Add(s[1]);
			Button ok = new Button();
			ok.Text = "确定";
			ok.Dock = DockStyle.Bottom;
			ok.DialogResult = DialogResult.OK;
			Controls.Add(List);
			Controls.Add(ok);
			AcceptButton = ok;
		}
		
		static FieldInfo Field(int i)
		{
			return typeof(SystemData).GetField(Items[i][0]);
		}
		
		public void Run()
		{
			for(int i = 0; i < Items.Length; i++) List.SetItemChecked(i, (bool)Field(i).GetValue(null));
			// Closing the window without OK leaves the fields and the settings file unchanged.
			if(ShowDialog() != DialogResult.OK) return;
			for(int i = 0; i < Items.Length; i++) Field(i).SetValue(null, List.GetItemChecked(i));
			SystemData.Save();
		}
	}
}
