using System;
using System.IO;
using System.Windows.Forms;
using n_OS;
using n_GUIcoder;
using n_StartFile;

namespace n_CCode
{
	//项目文件: UserText(用户代码) + GUItext(图形界面生成的代码和配置)
	public class CCode
	{
		public static string Filter { get { return OS.USER + "文件 (*." + OS.LinkboyFile + ")|*." + OS.LinkboyFile; } }
		
		public static string GetLinkboyFileName()
		{
			return "我的小作品";
		}
		
		//保存前触发, 由侦听者刷新代码
		public event EventHandler Saved;
		
		public string PathAndName;
		public string FilePath;
		public string FileName;
		public string UserText;
		public string GUItext;
		public bool isChanged;
		public bool isNew;
		public bool isSystemFile;
		public bool isStartFile;
		string Code;
		
		public CCode(string vPathAndName)
		{
			PathAndName = vPathAndName;
			GetFileNameAndPath();
			isStartFile = PathAndName == StartFile.SFile;
			SetCode(VIO.OpenTextFile(PathAndName));
		}
		
		public void GetFileNameAndPath()
		{
			FilePath = Path.GetDirectoryName(PathAndName) + OS.PATH_S;
			FileName = Path.GetFileNameWithoutExtension(PathAndName);
		}
		
		public void SetCode(string vCode)
		{
			Code = vCode;
			GUIcoder.CodeSplit(Code, ref UserText, ref GUItext);
		}
		
		public string GetCode()
		{
			return Code;
		}
		
		//返回false表示取消或者失败; 起始文件(模板)不会被覆盖, 需要另选文件名
		public bool Save()
		{
			if(isStartFile) {
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Filter = Filter;
				dlg.FileName = GetLinkboyFileName();
				if(dlg.ShowDialog() != DialogResult.OK) return false;
				PathAndName = dlg.FileName;
				if(!PathAndName.ToLower().EndsWith("." + OS.LinkboyFile)) PathAndName += "." + OS.LinkboyFile;
				GetFileNameAndPath();
				isStartFile = false;
			}
			if(Saved != null) Saved(this, EventArgs.Empty);
			try {
				VIO.SaveTextFile(PathAndName, Code);
			}
			catch(Exception e) {
				VIO.Show("文件保存失败: " + e.Message);
				return false;
			}
			isChanged = false;
			return true;
		}
	}
}
