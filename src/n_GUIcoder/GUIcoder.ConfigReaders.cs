/*
 * Rebuilds canvas objects (variables, instruction blocks and hardware components) from a saved
 * project that has already been split into rows of space-separated tokens. Each section reader
 * starts at an index into the row array and walks forward until its own closing row, collecting
 * values from the keys it recognises. It then builds one object, adds it to the shared object list
 * and returns the index where it stopped. Component sections also load the component definition
 * through GetModuleFromMacroFile, which sorts the definition's element rows into interface, link
 * interface, event and variable lists. The saved event, link interface and parameter values are
 * then written into those lists, and event links are recorded on the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using n_MyObjectList;
using n_GVar;
using n_HardModule;
using n_ImagePanel;
using n_FuncIns;
using n_UserFunctionIns;
using n_UIModule;
using n_EventIns;
using n_WaitIns;
using n_LoopIns;
using n_WhileIns;
using n_IfElseIns;
using n_CondiEndIns;
using n_ForeverIns;
using n_ElseIns;
using n_EventLink;
using n_Debug;
using n_OS;
using n_Config;
using n_GUIset;
using System.Collections.Generic;
using c_MyObjectSet;
using static G;

namespace n_GUIcoder
{
	public static partial class GUIcoder
	{

		//模块类变量配置项
		static private int VarConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			// Reads one variable section up to the "[变量结束]" row and returns that row's index, or
			// ConfigList.Length if the row never appears. Unknown keys only show a message box, so
			// reading carries on past them. Unlike the block readers, the object is created before
			// the loop, so a missing opening row does not leave it null.
			GVar module = new GVar();

			//配置参数
			string name = null;
			// Starts as "" rather than null, so a variable with no parameter block passes an empty
			// string to SetUserValue.
			string paramString="";
			bool isConst = false;
			string type = null;
			string textToStore="";

			//位置及大小
			int X = 0;
			int Y = 0;
			int Width = 0;
			int Height = 0;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				// The opening row carries no data and is simply stepped over.
				if(oneItem[0]== "[变量]")
				{

				}
				else if(oneItem[0]== "[变量结束]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[常量]")
				{
					// Only the exact text "True" sets the flag; "true" or any other value gives
					// false.
					if(oneItem[1]=="True")
						isConst = true;
					else
						isConst = false;
				}
				else if(oneItem[0]== "[类型]")
				{
					type = oneItem[1];
				}
				else if(oneItem[0]== "[存储]")
				{
					textToStore = oneItem[1];
				}
				else if(oneItem[0]== "[坐标]")
				{
					// Coordinate rows keep the axis name in the second token and the number in the
					// fourth; the third token is never read. A non-numeric value makes int.Parse
					// throw out of this method.
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						MessageBox.Show("<ModuleConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[尺寸]")
				{
					if(oneItem[1]=="Width")
						Width = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Height")
						Height = int.Parse( oneItem[3] );
					else
						MessageBox.Show("<ModuleConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[参数]")
				{
					// Multi-line block: every following row up to "[参数结束]" is rejoined with single
					// spaces and appended with a newline. For example, rows [a b] and [c] give "a
					// b\nc" once the trailing newline is trimmed.
					for(int j=i+1;j<ConfigList.Length;j++)
					{
						string[] oneItem_1 = ConfigList[j];

						if(oneItem_1[0]== "[参数结束]")
						{
							// Moving i to the end row lets the outer loop's i++ step past the
							// whole block, so its rows are not read again as keys.
							i = j;
							paramString = paramString.TrimEnd('\n');
							break;
						}

						paramString += String.Join(" ",oneItem_1)+"\n";
					}
				}
				else
					ConfigError("<ModuleConfig> 未知的配置项: "+oneItem[0]);

			}
			// Values absent from the section reach SetUserValue with their defaults: name and type
			// null, coordinates and size 0.
			module.SetUserValue(name,type,textToStore,paramString,isConst,X,Y,Width,Height);

			myModuleList.Add(module);

			return i;
		}

		//UserFunctionIns 系统功能函数方块配置项
		static private int UserFunctionInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;
			bool isOpen = true;

			// Stays null until the "[UserFunctionIns]" row is seen, so i has to point at that
			// opening row on entry because SetUserValue below is called on this object.
			UserFunctionIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[UserFunctionIns]")
				{
					module = new UserFunctionIns();
				}
				else if(oneItem[0]== "[/UserFunctionIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[参数]")
				{
					// Tokens after the key are rejoined with single spaces, so [参数] x + 1 gives "x
					// + 1". Concatenating a null string with text yields just the text, so nothing
					// is prepended. A row holding only the key leaves paramString null.
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						MessageBox.Show("<UserFunctionInsConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[展开]")
				{
					// Any value other than the exact text "True" collapses the block; without this
					// row the block stays expanded.
					isOpen = (oneItem[1] == "True");
				}
				else
					ConfigError("<UserFunctionInsConfig> 未知的配置项: "+oneItem[0]);
			}
			// Returns the index of the "[/UserFunctionIns]" row, telling the caller where the
			// section ended.
			module.SetUserValue(name,paramString,X,Y,Angle,isOpen);

			myModuleList.Add(module);

			return i;
		}
		
		//EventIns (declare Event ...)	配置
		static private int EventInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X=0;
			int Y=0;
			int Angle = 0;
			bool isOpen = true;

			EventIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[EventIns]")
				{
					module = new EventIns();
				}
				else if(oneItem[0]== "[/EventIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
					// Saved event names with the older suffixes are rewritten to the current ones,
					// so "X_系统启动时" becomes "X_初始化". Both checks run, so a string containing both
					// suffixes gets both replacements.
					if(paramString.IndexOf("_系统空闲时")!=-1)
					{
						paramString = paramString.Replace("_系统空闲时","_反复执行");
					}
					if(paramString.IndexOf("_系统启动时")!=-1)
					{
						paramString = paramString.Replace("_系统启动时","_初始化");
					}

				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						MessageBox.Show("<EventInsConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[展开]")
				{
					isOpen = (oneItem[1] == "True");
				}
				else
					ConfigError("<EventInsConfig> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle,isOpen);

			myModuleList.Add(module);

			return i;
		}


		//WaitIns 模块类变量配置项
		static private int WaitInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			// Follows the same pattern as the other block readers: the object is built on the
			// opening "[WaitIns]" row and the closing row stops the loop. An unknown coordinate
			// axis only shows a plain message box rather than going through ConfigError.
			WaitIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[WaitIns]")
				{
					module = new WaitIns();
				}
				else if(oneItem[0]== "[/WaitIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						MessageBox.Show("<WaitIns> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<WaitIns> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}


		//	FuncIns 模块类变量配置项
		static private int FuncInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			FuncIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[FuncIns]")
				{
					module = new FuncIns();
				}
				else if(oneItem[0]== "[/FuncIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					// Here an unknown axis goes through ConfigError, unlike the WaitIns reader
					// above.
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<FuncIns> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<FuncIns> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}

		//	ForeverIns 模块类变量配置项
		static private int ForeverInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			// ForeverIns sections carry no parameter row, so only name, angle and position reach
			// SetUserValue; a "[参数]" row in this section is reported as unknown.
			int X = 0;
			int Y = 0;
			int Angle = 0;

			ForeverIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[ForeverIns]")
				{
					module = new ForeverIns();
				}
				else if(oneItem[0]== "[/ForeverIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<ForeverInsConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<ForeverInsConfig> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}
		
		//	LoopIns 模块类变量配置项
		static private int LoopInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			LoopIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[LoopIns]")
				{
					module = new LoopIns();
				}
				else if(oneItem[0]== "[/LoopIns]")
				{
					break;
				}
				else if(oneItem[0]== "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0]== "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0]== "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<LoopInsConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<LoopInsConfig> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}
		
		//	WhileIns 模块类变量配置项
		static private int WhileInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			WhileIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				// This reader builds a WhileIns, but its section is delimited by "[IfIns]" and
				// "[/IfIns]" and its messages carry the "<IfInsConfig>" tag.
				if(oneItem[0] == "[IfIns]")
				{
					module = new WhileIns();
				}
				else if(oneItem[0] == "[/IfIns]")
				{
					break;
				}
				else if(oneItem[0] == "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0] == "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0] == "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0] == "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<IfInsConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<IfInsConfig> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}
		
		//	IfElseIns 模块类变量配置项
		static private int IfElseInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			string paramString = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			IfElseIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0] == "[IfElseIns]")
				{
					module = new IfElseIns();
				}
				else if(oneItem[0] == "[/IfElseIns]")
				{
					break;
				}
				else if(oneItem[0] == "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0] == "[参数]")
				{
					for(int j=1;j<oneItem.Length;j++)
					{
						paramString = paramString + oneItem[j];
						if(j!=oneItem.Length-1)
							paramString += " ";
					}
				}
				else if(oneItem[0] == "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0] == "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<IfElseIns> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<IfElseIns> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,paramString,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}
		
		//	ElseIns 模块类变量配置项
		static private int ElseInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			// Like ForeverIns, the ElseIns and CondiEndIns readers take no parameter row.
			int X = 0;
			int Y = 0;
			int Angle = 0;

			ElseIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0] == "[ElseIns]")
				{
					module = new ElseIns();
				}
				else if(oneItem[0] == "[/ElseIns]")
				{
					break;
				}
				else if(oneItem[0] == "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0] == "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0] == "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<ElseIns> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<ElseIns> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}
		
		//	CondiEndIns 模块类变量配置项
		static private int CondiEndInsConfig(MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string name = null;
			int X = 0;
			int Y = 0;
			int Angle = 0;

			CondiEndIns module = null;

			for(;i<ConfigList.Length;i++)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0] == "[CondiEndIns]")
				{
					module = new CondiEndIns();
				}
				else if(oneItem[0] == "[/CondiEndIns]")
				{
					break;
				}
				else if(oneItem[0] == "[名称]")
				{
					name = oneItem[1];
				}
				else if(oneItem[0] == "[角度]")
				{
					Angle = int.Parse(oneItem[1]);
				}
				else if(oneItem[0] == "[坐标]")
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						ConfigError("<CondiEndIns> 未知的坐标配置项: "+oneItem[1]);
				}
				else
					ConfigError("<CondiEndIns> 未知的配置项: "+oneItem[0]);
			}
			module.SetUserValue(name,X,Y,Angle);

			myModuleList.Add(module);

			return i;
		}


		//模块类变量配置项
		static private int ModuleConfig(ImagePanel vGPanel, MyObjectList myModuleList, string[][] ConfigList , int i)
		{
			//配置参数
			string     name = null;
			// Reads one component section up to "[组件结束]". The loop advances i by hand at its end,
			// so the failed-path branch below does its own i++ before its continue.
			string     language = null;
			string     packstring = null;

			//位置及大小
			int X = 0;
			int Y = 0;
			// -1 means "not given": the size from the definition file is kept unless a size row or
			// a font row sets a value.
			int Width  = -1;
			int Height = -1;

			//角度
			int Angle = 0;

			//模块可配资源
			HardModule module = null;             //模块对象

			string ModulePath = null;             //模块配置文件路径
			Color BackColor  = Color.Empty;       //模块背景
			Color FrameColor = Color.Empty;       //模块边框
			Color TextColor  = Color.Empty;       //字体颜色
			Font vfont = null;                  //字体

			string Text = null;                   //显示的内容 
			string extendString = null;           //扩展参数
			string extendString1 = null;          //扩展参数1
			bool Flip = false;                    //翻转

			//处理模块配置项的数据
			while(i<ConfigList.Length)
			{
				string[] oneItem = ConfigList[i];

				if(oneItem[0]== "[组件]")
				{
				}
				else if(oneItem[0]== "[组件结束]")
				{
					break;
				}
				else if(oneItem[0]== "[组件路径]")
				{
					string oneItemConnect = null;
					// Path tokens from the third onward are rejoined with single spaces, which
					// restores a relative path that the tokenizer split at spaces; the second
					// token is not read.
					for(int j=2;j<oneItem.Length;j++)
					{
						oneItemConnect += oneItem[j];
						if(j!=oneItem.Length-1)
							oneItemConnect += " ";
					}

					ModulePath = OS.ModuleLibPath + oneItemConnect;
					//处理升级的组件名称
					if(File.Exists(ModulePath)==false)
					{
						// When the saved file is missing, VersionSwitch.Switch is asked for a
						// replacement path for the same relative name. If it returns null or
						// another missing file, a warning text is stored and the row is skipped.
						ModulePath = VersionSwitch.Switch(oneItemConnect);
						if(ModulePath == null || File.Exists(ModulePath) == false)
						{
							Warning.ErrorLoadMessage = "<ModuleConfig> 不存在的文件: " + ModulePath +"\n系统打开文件时遇到了一个严重问题, 您的文件中用到了一个过时的模块导致无法正常工作. 一般每种过时模块都会有对应的新版模块, 可直接删除替换即可. \n如果用到了旧版音乐库, 目前也已经不支持, 请直接拖进来新的音乐变量, 然后通过打开按钮导入音乐库即可. \n如果不解决问题的话, 这个黄色提示框会一直显示. 请尝试按照上述解决步骤操作并保存, 关闭软件后再重新打开此文件即可.";
							// continue bypasses the i++ at the loop's end, so i is advanced here.
							// module stays null, so the section is later dropped without anything
							// being added.
							i++;
							continue;
						}
					}
					
					// Returns null when reading fails, which also leads to the section being
					// dropped at the end.
					module = GetModuleFromMacroFile(ModulePath);
				}
				else if(oneItem[0]== "[名称]")                           //组件名称
				{
					name = oneItem[1];
				}
				else if(oneItem[0]== "[语言]")                           //组件语言
				{
					language = oneItem[1];
				}
				else if(oneItem[0]== "[封包]")                           //组件想封包的容器
				{
					packstring = oneItem[1];
				}
				else if(oneItem[0]== "[文字]")                           //组件想显示的程序内定位文字
				{
					oneItem[0] = "";
					// Blanking the key and rejoining leaves a leading space that Remove(0,1)
					// strips, so [文字] hello world gives "hello world". The row array inside
					// ConfigList is changed in place.
					Text = String.Join(" ", oneItem).Remove(0,1);
				}
				else if(oneItem[0]== "[扩展参数]")                       //组件的扩展参数
				{
					oneItem[0] = "";
					extendString = String.Join(" ", oneItem).Remove(0,1);
				}
				else if(oneItem[0]== "[扩展参数1]")                      //组件的扩展参数
				{
					oneItem[0] = "";
					extendString1 = String.Join(" ", oneItem).Remove(0,1);
				}
				else if(oneItem[0]== "[背景颜色]")                       //组件背景色
				{
					// The stored integer is taken as a packed ARGB value.
					BackColor = Color.FromArgb( int.Parse( oneItem[1] ) );
				}
				else if(oneItem[0]== "[边框颜色]")                       //组件边框颜色
				{
					FrameColor = Color.FromArgb( int.Parse( oneItem[1] ) );
				}
				else if(oneItem[0]== "[文字颜色]")                       //组件文字颜色
				{
					TextColor = Color.FromArgb( int.Parse( oneItem[1] ) );
				}
				else if(oneItem[0]== "[字体]")                           //组件文字字体
				{
					oneItem[0] = "";
					string s = String.Join(" ", oneItem).Remove(0,1);
					vfont = Common.GetFontFromString(s);
					// Setting a font also sets Height to the measured height of "0" in that font.
					// A "[尺寸]" Height row that comes later overrides it, while an earlier one is
					// overwritten.
					Height = (int)GUIset.mg.MeasureString("0",vfont).Height;
				}
				else if(oneItem[0]== "[坐标]")                           //组件的坐标
				{
					if(oneItem[1]=="X")
						X = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Y")
						Y = int.Parse( oneItem[3] );
					else
						FlashBox.Run("<ModuleConfig> 未知的坐标配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[尺寸]")                           //组件的大小
				{
					if(oneItem[1]=="Width")
						Width = int.Parse( oneItem[3] );
					else if(oneItem[1]=="Height")
						Height = int.Parse( oneItem[3] );
					else
						FlashBox.Run("<ModuleConfig> 未知的尺寸配置项: "+oneItem[1]);
				}
				else if(oneItem[0]== "[角度]")                           //组件角度
				{
					Angle = int.Parse( oneItem[1] );
				}
				else if(oneItem[0]== "[翻转]")                           //组件翻转
				{
					Flip = (oneItem[1] == "True");
				}
				else if(oneItem[0]== "[事件]")                           //组件事件
				{
					// Event rows hold the element name in the second token and the saved handler
					// name in the fourth; old suffixes are renamed as in EventInsConfig.
					string s0 = oneItem[1];
					string s1 = oneItem[3];

					//兼容旧版事件名称
					if(s1.IndexOf("_系统空闲时")!=-1)
					{
						s1 = s1.Replace("_系统空闲时","_反复执行");
					}
					if(s1.IndexOf("_系统启动时")!=-1)
					{
						s1 = s1.Replace("_系统启动时","_初始化");
					}
					
					// s0 is the element name in field 2; the saved handler name goes into field 0
					// of the first matching event only. This needs module, so the path entry must
					// come before events in the section. The panel link below is added even when
					// no element matches or the module could not be read.
					if(module!=null)
					for(int k=0;k<module.EventList.Length;k++)
						if(module.EventList[k][2] == s0)
						{
							module.EventList[k][0] = s1;
							break;
						}

					//关联对应组件
					ELNote en = new ELNote(name,s0,s1);
					vGPanel.EL.Add(en);
				}
				else if(oneItem[0]== "[接口]")
				{
					// Writes the fourth token into field 0 of the first link interface whose field
					// 2 matches. Like events, this needs module to have been loaded by an earlier
					// path row.
					string s0 = oneItem[1];
					if(module!=null)
					for(int k=0;k<module.LinkInterfaceList.Length;k++)
						if(module.LinkInterfaceList[k][2] == s0)
						{
							module.LinkInterfaceList[k][0] = oneItem[3];
							break;
						}
				}
				else if(oneItem[0]== "[参数]")                           //组件参数
				{
					string s0 = oneItem[1];
					string s1 = oneItem[3];
					// Unlike events and interfaces there is no break, so every variable entry
					// whose field 2 matches receives the value.
					if(module!=null)
					for(int k=0;k<module.VarList.Length;k++)
						if(module.VarList[k][2] == s0)
						{
							module.VarList[k][0] = s1;
						}
				}
				else
					ConfigError("<ModuleConfig> 未知的配置项: "+oneItem[0]);

				i++;
			}
			
			// A section whose definition could not be loaded adds nothing to the list but still
			// returns the end index.
			if(module==null)
				return i;

			module.SetUserValue(name,language,X,Y,Angle,Flip);

			if(Width!=-1)
				module.Width = Width;
			if(Height!=-1)
				module.Height = Height;

			//解析组件额外参数
			if(packstring!=null)
			{
				module.PackOwner = packstring;
				// Only the first comma-separated part is checked: "hid,Box1" marks the component
				// as hidden-packed and floatable, while the full string is kept in PackOwner.
				string[] OwnerPackString = packstring.Split(',');
				if(OwnerPackString[0] == "hid")
				{
					module.PackHid = true;
					module.CanFloat = true;
				}
			}

			//专门为泛型模块设置
			if(module.ImageName == "SYS_PADSHAP")
			{
				module.CanFloat = true;
			}

			//模块额外参数设置
			if(BackColor!=Color.Empty)                         //组件背景颜色
				module.BackColor = BackColor;                    
			// Color.Empty and null serve as "not saved" markers, so each property keeps the
			// definition file's value unless the section set it.
			if(FrameColor!=Color.Empty)                        //组件边框颜色
				module.FrameColor = FrameColor;                  
			if(TextColor!=Color.Empty)                         //组件文字颜色
				module.ForeColor = TextColor;                    
			if(vfont!=null)                                  //组件文字字体
				module.TextFont = vfont;                         
			if(Text!=null)                                   //组件显示文字
				module.Text = Text;                              
			if(extendString!=null)	                         //组件扩展参数
				module.ExtendValue = extendString;	             
			if(extendString1!=null)	                         //组件扩展参数1
				module.ExtendValue1 = extendString1;	             

			//创建客户端模块
			if(module.isClientModule)
			{
				// Client components are wrapped in a UIModule, and only the wrapper is added to
				// the list.
				UIModule cModule = new UIModule(module);
				myModuleList.Add(cModule);
			}
			else
			{
				myModuleList.Add(module);
			}

			return i;
		}


		//错误配置项
		static private void ConfigError(string Mes)
		{
			// Only informs the user; it neither throws nor stops, so every reader keeps going
			// after an unknown key.
			MessageBox.Show( "遇到未知条目，建议您在官网下载最新版软件打开此文件：\n" + Mes);
			return;
		}

		//获得自定义宏文件内容配置
		static public HardModule GetModuleFromMacroFile(string FilePath)
		{
			// Picks the reader by the ".B" ending: such files are read as the definition itself,
			// and any other file as a module file that names a driver file. Any exception is shown
			// in a message box and turned into a null result.
			try
			{
				if(FilePath.EndsWith(".B"))
					return GetModuleFromMacroFileBase(null,FilePath,null);
				else
					return GetModuleFromModuleFile(FilePath);
			}
			catch(Exception e)
			{
				MessageBox.Show( e.ToString() );
				return null;
			}
		}

		/// <summary>
		/// Parses a component definition file into a HardModule. In the ".B" case RealPath and
		/// cModule are null and the object comes from the "[组件文件]" row. GetModuleFromModuleFile
		/// instead passes in its own object and the module file as RealPath.
		/// </summary>
		static private HardModule GetModuleFromMacroFileBase(string RealPath,string FilePath,HardModule cModule)
		{
			string[] NameList = null;
			string[] LanguageList = null;
			// FilePath must start with OS.ModuleLibPath, because that prefix is removed by length
			// here and again for MacroFilePathPart.
			string CommonRefFile = Config.PathPre_ModuleLib + " " + FilePath.Remove(0, OS.ModuleLibPath.Length);

			//读取配置文件并分析
			string fileString = VIO.OpenTextFile( FilePath );
			int vcount = 0;
			string[][] configListTemp = null;
			string[] ResourceList = null;
			string[] UIModuleEXList = null;
			ModuleMessage[] mm = null;
			string CommonRef = null;
			int SimulateType = 0;
			string ImageList = "";
			string chiptype = "";

			//根据文件内容获得一个配置列表
			string[][] ConfigList = GetConfigFromText(fileString);

			//分析每一行配置，并根据组件的类型初始化模块，配置值
			for(int i=0;i<ConfigList.Length;i++)
			{
				switch(ConfigList[i][0])
				{
					case "[组件文件]":
						// The named component file is resolved against FilePath's directory,
						// keeping the trailing backslash; this row replaces any object passed in.
						string s = FilePath.Remove(FilePath.LastIndexOf("\\")+1);
						cModule = new HardModule( s + ConfigList[i][1] );
						break;
					case "[公共引用]":
						CommonRef = ConfigList[i][1];
						break;
					case "[实物图片]":
						ImageList = ConfigList[i][1];
						// Image names switch from .png to .jpg, and each comma-separated name gets
						// an "a" prefix unless the list already starts with "a". For example,
						// "p1.png,p2.png" becomes "ap1.jpg,ap2.jpg"; only the first name is
						// checked for the prefix.
						ImageList = ImageList.Replace(".png",".jpg");
						if(ImageList!="")
						{
							if(!ImageList.StartsWith("a"))
							{
								ImageList = "a"+ImageList.Replace(",",",a");
							}
						}
						break;
					case "[组件名称]":
						NameList = ConfigList[i];
						break;
					case "[模块型号]":
						chiptype = ConfigList[i][1];
						break;
					case "[资源占用]":
						ConfigList[i][0] = "";
						// Blanking the key, joining with commas and trimming the edge commas
						// leaves the remaining tokens, so [资源占用] A B gives {"A","B"}.
						ResourceList = String.Join(",",ConfigList[i]).Trim(',').Split(',');
						break;
					case "[控件属性]":
						UIModuleEXList = ConfigList[i][1].Split(',');
						break;
					case "[仿真类型]":
						SimulateType = int.Parse( ConfigList[i][1] );
						break;
					case "[语言列表]":
						string FilePathExName = FilePath.Remove(FilePath.LastIndexOf("."));
						// Per-language extra text is loaded using FilePath without its extension
						// as the base name, together with this language row.
						mm = LoadExtendFile(FilePathExName,ConfigList[i]);
						ConfigList[i][0] = null;
						// The key is set to null, which String.Join writes as empty text, so after
						// TrimStart only the language names remain, for example {"zh","en"}.
						LanguageList = String.Join(" ",ConfigList[i]).TrimStart(' ').Split(' ');
						// The element buffer is created here, one slot smaller than the row count,
						// which leaves room for every other row. Element rows therefore have to
						// come after this row, because configListTemp is null until it is read.
						configListTemp = new string[ ConfigList.Length - 1 ][];
						break;
					case "[元素子项]":
						// Rejoining and splitting gives each element row a new token array: field
						// 0 still holds the key, field 1 the element kind and field 2 its name.
						configListTemp[vcount] = String.Join(" ",ConfigList[i]).Split(' ');
						vcount ++;
						break;
					default:
						MessageBox.Show("<ModuleConfig> 未知的配置项: "+ConfigList[i][0]);
						break;
				}
			}

			cModule.ResourceList     = ResourceList;    //设置资源占用
			cModule.UIModuleEXList   = UIModuleEXList;  //控件额外属性集
			cModule.CommonRefFile    = CommonRef;       //设置模块公共引用文件
			cModule.ChipType         = chiptype;        //设置模块型号
			// An image list already present on the object takes precedence over the one read from
			// the file.
			if(cModule.ImageList==null || cModule.ImageList=="")
			{
				cModule.ModuleImageList  = ImageList;       //设置模块实物图片
			}
			else
			{
				cModule.ModuleImageList = cModule.ImageList;
			}

			if(cModule.UserName!=null && cModule.UserName!="")
			{
				// A comma-separated UserName puts its second part into field 3 of the name row and
				// into the second ModuleMessage entry. This needs both the name row and the
				// language list to have been read.
				NameList[3] = cModule.UserName.Split(',')[1];
				mm[1].UserName = NameList[3];
			}

			cModule.SimulateType = SimulateType;     //设置模块仿真类型

			//设置界面元素 (包含模块名，接口，事件)
			cModule.ElementList = new string[vcount][];
			for(int i=0;i<vcount;i++)
			{
				cModule.ElementList[i] = configListTemp[i];
			}

			//从模块各元素中提取接口
			int interfaceCount = 0;
			// Each filter below first copies references to matching element rows into a buffer of
			// vcount slots, then into an exact-size array. Rows whose kind starts with
			// "interface_" keep the key in field 0.
			string[][] interfaceStringTemp = new string[vcount][];
			for(int i=0;i<vcount;i++)
			{
				if(configListTemp[i][1].StartsWith("interface_"))
				{
					interfaceStringTemp[interfaceCount] = configListTemp[i];
					interfaceCount ++;
				}
			}
			cModule.InterfaceList = new string[interfaceCount][];
			for(int i=0;i<interfaceCount;i++)
			{
				cModule.InterfaceList[i] = interfaceStringTemp[i];
			}

			//初始化模块的连接接口元素
			int linkInterfaceCount = 0;
			string[][] linkInterfaceStringTemp = new string[vcount][];
			for(int i=0;i<vcount;i++)
			{
				if(configListTemp[i][1].StartsWith("linkinterface_"))
				{
					linkInterfaceStringTemp[linkInterfaceCount] = configListTemp[i];
					// The row is shared with ElementList, so clearing field 0 shows there too;
					// ModuleConfig later writes the saved link target into this field.
					linkInterfaceStringTemp[linkInterfaceCount][0] = "";
					linkInterfaceCount ++;
				}
			}
			cModule.LinkInterfaceList = new string[linkInterfaceCount][];
			for(int i=0;i<linkInterfaceCount;i++)
			{
				cModule.LinkInterfaceList[i] = linkInterfaceStringTemp[i];
			}

			//从模块各元素中提取事件
			int eventCount = 0;
			string[][] eventStringTemp = new string[vcount][];
			for(int i=0;i<vcount;i++)
			{
				if(configListTemp[i][1] == "event")
				{
					eventStringTemp[eventCount] = configListTemp[i];
					// Event rows match only the exact kind "event". Field 0 is cleared to hold the
					// handler name that ModuleConfig fills in from the saved project.
					eventStringTemp[eventCount][0] = "";
					eventCount ++;
				}
			}
			cModule.EventList = new string[eventCount][];
			for(int i=0;i<eventCount;i++)
			{
				cModule.EventList[i] = eventStringTemp[i];
			}


			//初始化模块的连接变量元素
			int linkVarCount = 0;
			string[][] linkVarStringTemp = new string[vcount][];
			for(int i=0;i<vcount;i++)
			{
				// Constant and variable links both go into VarList, with field 0 cleared for the
				// saved value.
				if(configListTemp[i][1].StartsWith("linkconst_")
					|| configListTemp[i][1].StartsWith("linkvar_") )
				{
					linkVarStringTemp[linkVarCount] = configListTemp[i];
					linkVarStringTemp[linkVarCount][0] = "";
					linkVarCount ++;
				}
			}
			cModule.VarList = new string[linkVarCount][];
			for(int i=0;i<linkVarCount;i++)
			{
				cModule.VarList[i] = linkVarStringTemp[i];
			}



			//设置模块说明文字
			cModule.mm = mm;

			//设置模块语言包
			cModule.IncPackFilePath = CommonRefFile;

			//设置模块语言包
			cModule.NameList = NameList;

			//设置模块语言列表
			cModule.LanguageList = LanguageList;

			//设置模块路径
			if(RealPath!=null)
			{
				cModule.MacroFilePath = RealPath;
				// BasePath is the directory of the module file when one is given, otherwise of the
				// definition file, with backslashes changed to OS.PATH_S and a trailing separator
				// added.
				cModule.BasePath = System.IO.Path.GetDirectoryName(RealPath.Replace("\\", OS.PATH_S)) + OS.PATH_S;
			}
			else
			{
				cModule.MacroFilePath = FilePath;
				cModule.BasePath = System.IO.Path.GetDirectoryName(FilePath.Replace("\\", OS.PATH_S)) + OS.PATH_S;
			}

			cModule.MacroFilePathPart = Config.PathPre_ModuleLib + " " + cModule.MacroFilePath.Remove(0, OS.ModuleLibPath.Length);
			// Keeps CommonRefFile up to and including its last OS.PATH_S. Without a separator
			// LastIndexOf gives -1, so the result is empty.
			cModule.IncBasePath = CommonRefFile.Remove(CommonRefFile.LastIndexOf(OS.PATH_S) + 1);

			//创建模块接口列表
			cModule.CreateIPortList();

			//模块名称不存在的警告
			if(NameList==null)
				MessageBox.Show("组件包封装的格式不对,未发现组件名称项:\n"+FilePath);

			return cModule;
		}

		/// <summary>
		/// Builds the component from a module file, then fills it from the driver file at
		/// OS.ModuleLibPath plus the DriverFilePath it reports. The module file is passed as
		/// RealPath so that MacroFilePath and BasePath point at it. The base reader's return value
		/// is ignored, so this object is returned even if the driver file contains a "[组件文件]" row.
		/// </summary>
		static private HardModule GetModuleFromModuleFile(string FilePath)
		{
			HardModule cModule = new HardModule(FilePath);
			GetModuleFromMacroFileBase(FilePath,OS.ModuleLibPath + cModule.DriverFilePath,cModule);
			return cModule;
		}
	}
}
