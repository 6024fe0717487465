/*
 * Small static helpers for code generation, plus a file-name remapper. GetSysDefine, Contain,
 * GetUserFileName and GetPinYin transform or search module data without shared state.
 * VersionSwitch loads a two-column rename table once in Init, and Switch maps library file names
 * through it, so Init must run before Switch.
 */
using System;
using System.Drawing.Drawing2D;
using n_MyObjectList;
using n_MyFileObject;
using n_OS;
using System.Windows.Forms;
namespace n_GUIcoder
{
    public static partial class GUIcoder
    {
        /// <summary>
        /// Wraps the name in dollar signs, e.g. "CLK" becomes "$CLK$".
        /// </summary>
        public static string GetSysDefine(string s)
        {
            return "$" + s + "$";
        }
      
      
        /// <summary>
        /// Each element row needs at least three entries. Index 1 is matched against Type by prefix
        /// and index 2 exactly against Name; the first hit returns true.
        /// </summary>
        public static bool Contain(MyFileObject m,string Type,string Name)
        {
            for (int i = 0; i < m.ElementList.Length; i++)
            {
                if(m.ElementList[i][1].StartsWith(Type))
                if (m.ElementList[i][2]==Name) return true;
            }
            return false;
        }

        /// <summary>
        /// Concatenates a label for each file module on the given chip. Control modules add the
        /// ImageName text before its first '-', or nothing when there is no '-'; other modules add
        /// Name. An underscore follows each part until the sixth, where the loop stops. So modules
        /// A and B give "A_B_", and seven modules give six parts without a trailing underscore.
        /// </summary>
        public static string GetUserFileName(int ChipIndex,MyObjectList myModuleList)
        {
            String name = "";
            int count = 0;
            for (int i = 0; i < myModuleList.ModuleList.Length; i++)
            {
                if (myModuleList.ModuleList[i] == null) continue;
                if (myModuleList.ModuleList[i].ChipIndex != ChipIndex) continue;
                if ((myModuleList.ModuleList[i] is MyFileObject) == false) continue;
                {
                    MyFileObject m = (MyFileObject)myModuleList.ModuleList[i];
                    if(m!=null)
                    if (m.isControlModule == true)
                    { 
                    string imageName = m.ImageName;
                    if (imageName.IndexOf("-") != -1)
                    {
                        string[] parts = imageName.Split(new char[] { '-' });
                        name += parts[0];
                    }
                  
                }
                    else 
                         name +=m.Name;
                  count++;
                  if(count>5)break;
                  name+="_";
            }
              
            }
            return name;
        }


        public static bool isMakerLib = false;
        public static bool AutoMove = false;
        public static bool CodePython = false;

        private enum OS_Type
        {
            NONE = 0,
            DRIVER = 1,
            DRIVER_TASK = 2
        }

        /// <summary>
        /// Converts the text through NPinyin and replaces each space with an underscore, so the
        /// output contains no spaces.
        /// </summary>
        public static string GetPinYin(string mes)
        {
            return NPinyin.Pinyin.GetPinyin(mes).Replace(' ', '_');
        }
    }

    static class VersionSwitch
    {
        static string[][] LibVersion;
        /// <summary>
        /// Reads the table file, drops leading and trailing newlines and splits each line on
        /// commas. Column 0 is the name to match and column 1 its replacement; a matching row needs
        /// both columns.
        /// </summary>
        public static void Init()
        {
            string FileName = n_OS.OS.ModuleLibPath + "versionswitch" + n_OS.OS.PATH_S + "2017.10.8.txt";
            string str = n_OS.VIO.OpenTextFile(FileName);
            string[] strs = str.Trim('\n').Split('\n');
            LibVersion = new string[strs.Length][];
            for (int i = 0; i < LibVersion.Length; i++)
            {
                LibVersion[i] = strs[i].Split(',');
            }
        }

        /// <summary>
        /// The fixed substring replacement runs first. Then the first row whose column 0 equals the
        /// whole name supplies the new name, and unmatched names pass through unchanged. The module
        /// library path is prepended in every case, so callers pass relative names.
        /// </summary>
        public static string Switch(string FileName)
        {
            if (FileName.IndexOf("valletix") != -1)
               FileName = FileName.Replace("valletix", "group1");

            for (int i = 0; i < LibVersion.Length; i++)
            {
                if (FileName == LibVersion[i][0])
                {
                    FileName = LibVersion[i][1];
                    break;
                }
            }

            return n_OS.OS.ModuleLibPath + FileName;
        }

    }
}
