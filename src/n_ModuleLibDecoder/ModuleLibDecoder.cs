/*
 * Reads a module library listing and replays its nested folders and items through three static
 * callbacks, so a caller can build a tree from it. Init picks the config and library file paths,
 * trims every line and blanks "//" lines, then ReadFolderToNode walks the lines recursively. All
 * levels share one index by ref, so each caller resumes after the "</fold>" its nested call
 * stopped on. The first config line names hidden folders and items; hidden parts are still parsed
 * but raise no callbacks. The delegates are invoked without null checks, so they must be set
 * before Init.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace n_ModuleLibDecoder
{
	public static class ModuleLibDecoder
	{
		public delegate void DeleEnterFolder(string Name,Color c);
		public delegate void DeleLeaveFolder();
		public delegate void DeleAddNode(string Name,string Path);
		public static DeleEnterFolder deleEnterFolder;
		public static DeleLeaveFolder deleLeaveFolder;
		public static DeleAddNode deleAddNode;
		public static string TempLibName=null;
		/// <summary>
		/// When true, the config comes from a shared file, path entries tagged ",SS:N" are dropped
		/// and ",SS:O" kept, and "temp" folders are not forced hidden.
		/// </summary>
		public static bool Sale=false;//销售版
		static string CurrentFolderName;
		static string LibConfig;
		
		/// <summary>
		/// True while inside a hidden folder; it suppresses enter and leave callbacks and all item
		/// entries.
		/// </summary>
		static bool ignoreFold;
		static int LastPecent,MaxLength;
		/// <summary>
		/// Maps the line index onto buckets 0..10 as i*11/MaxLength and emits one mark per bucket
		/// change; with 110 lines, index 10 gives bucket 1, so at most ten marks appear.
		/// </summary>
		static void DealProgress(int i)
		{
			int p=(i*11)/MaxLength;
			if(p==LastPecent) return;
			LastPecent=p;
			if(G.InitMes!=null) G.InitMes("■");
		}
		public static void Init()
		{
			// The library name defaults to the OS user name.
			if(TempLibName==null) TempLibName=n_OS.OS.USER;
			string ConfigFileName=n_OS.OS.ModuleLibPath+"libconfig_"+n_OS.OS.USER+".txt";
			if(Sale) ConfigFileName=n_OS.OS.SystemRoot+"sercenter"+n_OS.OS.PATH_S+"libconfig_linkboy.txt";
			string LibFileName=n_OS.OS.ModuleLibPath+TempLibName+".txt";
			
			// A default user overrides both paths, in sale mode too.
			if(n_OS.OS.DefaultUser!=null)
			{
				ConfigFileName=n_OS.OS.SystemPrePath+n_OS.OS.DefaultUser+n_OS.OS.PATH_S+"libconfig.txt";
				LibFileName=n_OS.OS.SystemPrePath+n_OS.OS.DefaultUser+n_OS.OS.PATH_S+"lib.txt";
			}
			LibConfig=n_OS.VIO.OpenTextFile(ConfigFileName);
			// Only the first config line is used; entries match as ",name," or ",folder:item,"
			// substrings, so the first and last entries need commas on both sides.
			LibConfig=LibConfig.Split('\n')[0];
			string LibText=n_OS.VIO.OpenTextFile(LibFileName);
			string[] Line=LibText.Split('\n');
			
			for(int i=0;i<Line.Length;i++)
			{
				// Blanked comment lines fall into the empty-line branch of the parser.
				Line[i]=Line[i].Trim(" \t".ToCharArray());
				if(Line[i].StartsWith("//")) Line[i]="";
			}
			LastPecent=0;
			MaxLength=Line.Length;
			int currentIndex=0;
			// A "</fold>" at top level would call deleLeaveFolder and end the whole parse.
			ReadFolderToNode(Line,ref currentIndex);
		}
		/// <summary>
		/// Consumes lines until the matching "&lt;/fold&gt;" or the end; on return Index points at
		/// that "&lt;/fold&gt;", and the caller's Index++ steps past it.
		/// </summary>
		static void ReadFolderToNode(string[] Line,ref int Index)
		{
			while(Index<Line.Length)
			{
				DealProgress(Index);
				string MyLine=Line[Index];
				if(MyLine=="") 
				{}
				else if(MyLine.StartsWith("</fold>")) 
				{
					if(!ignoreFold)deleLeaveFolder();
					return;
				}
				else if(MyLine.StartsWith("<fold>")) 
				{
					DealProgress(Index);
					// The header ends in a fixed 12-char suffix: one separator and "R-G-B" in
					// three-digit parts. "<fold>Sensors 255-128-064" gives RGB 255,128,64 and
					// title "Sensors".
					string[] RGB=MyLine.Remove(0,MyLine.Length-12).Remove(0,1).Split('-');
					string TitleName=MyLine.Remove(MyLine.Length-12).Remove(0,6);
					Color c=Color.FromArgb(int.Parse(RGB[0]),int.Parse(RGB[1]),int.Parse(RGB[2]));
					
					// The outer folder's name and hiding are kept and restored once the nested
					// folder closes; a folder inside a hidden folder is hidden too.
					string OuterFolderName=CurrentFolderName;
					bool OuterIgnore=ignoreFold;
					CurrentFolderName=TitleName;
					// A folder is hidden if its parent is, or if ",Title," appears in the config
					// line.
					ignoreFold=OuterIgnore || !(LibConfig.IndexOf(","+CurrentFolderName+",")==-1);
					if(!Sale)
					{
						// Outside sale mode, folders whose names start with "temp" are always
						// hidden.
						if(CurrentFolderName.StartsWith("temp")) ignoreFold=true;
					}
					
					if(!ignoreFold) deleEnterFolder(TitleName,c);
					Index++;
					ReadFolderToNode(Line,ref Index);
					CurrentFolderName=OuterFolderName;
					ignoreFold=OuterIgnore;
				}
				else if(MyLine.StartsWith("<item>"))
				{
					DealProgress(Index);
					// Without the trailing comma, Index is not moved, so the item's body lines are
					// read by the outer loop as ordinary lines.
					if(!MyLine.EndsWith(",")) MessageBox.Show("<item> 缺少结尾逗号: "+MyLine);
					else
					{
						// "<item>Sensors," becomes "Sensors".
						string LibName=MyLine.Remove(MyLine.Length-1).Remove(0,6);
						// Single items are hidden by a ",Folder:Item," entry.
						bool ignoreItem=!(LibConfig.IndexOf(","+ CurrentFolderName+":"+LibName+",")==-1);
						bool isOldMoudle=!n_MainSystemData.SystemData.ShowOldModule && LibName=="过时模块";
						
						string ActionList=null;
						int ItemIndex=Index+1;
						// The body is scanned to "</item>" even when hidden, so Index skips it;
						// Index only moves if "</item>" is found.
						while(ItemIndex<Line.Length)
						{
							if(Line[ItemIndex]=="") {ItemIndex++;continue;}
							if(Line[ItemIndex]=="</item>")
							{
								Index=ItemIndex;
								break;
							}
							if(ignoreFold || ignoreItem || isOldMoudle)
							{
								ItemIndex++;continue;
							}
							if(Line[ItemIndex]!="<nextcolumn>")
							{
								// Drops the text up to and including the first space; a line
								// without a space is kept whole, since IndexOf gives -1 and the
								// removal count is 0.
								string ActionString=Line[ItemIndex].Remove(0,Line[ItemIndex].IndexOf(' ')+1);
								
								
								if(!ActionString.EndsWith(",")) MessageBox.Show("路径项缺少结尾逗号: "+ActionString);
								else
								{
									ActionString=ActionString.Remove(ActionString.Length-1);
									// "a.txt,SS:N," becomes "a.txt" outside sale mode and is
									// skipped in sale mode; ",SS:O" works the other way round.
									if(ActionString.EndsWith(",SS:N"))
									{
										if(Sale){ItemIndex++;continue;}
										ActionString=ActionString.Remove(ActionString.Length-5);
									}
									if(ActionString.EndsWith(",SS:O"))
									{
										if(!Sale){ItemIndex++;continue;}
										ActionString=ActionString.Remove(ActionString.Length-5);
									}
									
									string Rotation=null;
									// A trailing ",90" becomes "=90" after the path, so
									// "x.txt,90," is added as "x.txt=90,".
									if(ActionString.EndsWith(",90"))
									{
										ActionString=ActionString.Remove(ActionString.Length-3);
										Rotation="=90";
									}
									else  Rotation=null;
									

									// "var" bypasses the file check; a missing file is reported
									// and left out of the list.
									if(ActionString!="var" && !File.Exists(n_OS.OS.ModuleLibPath+ActionString))MessageBox.Show("不存在的库文件: "+n_OS.OS.ModuleLibPath+ActionString);
									else ActionList+=ActionString+Rotation+",";
								}
							}
							else
							{
								// "<nextcolumn>" passes into the list unchanged as a separator
								// entry.
								ActionList+=Line[ItemIndex]+",";
							}

							ItemIndex++;
						}
						// The list stays null if every entry was hidden or dropped, and then no
						// node is added. Otherwise it is comma-terminated, e.g.
						// "a.txt,<nextcolumn>,b.txt=90,".
						if(ActionList!=null)deleAddNode(LibName,ActionList);
					}
				}
				else
				{
					// MyLine is non-empty here, so its first character code can be shown.
					MessageBox.Show("装载组件库时遇到未知的类型: ["+MyLine+"]"+MyLine.Length.ToString()+" - "+((int)MyLine[0]).ToString());
				}
				Index++;
			}
		}
	}
}
