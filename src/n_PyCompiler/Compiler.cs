/*
 * Drives a source file through a fixed series of static stages: load the file, tokenise, parse,
 * record members, then expand the tree into code text held in n_PyDeploy.Deploy.Result. Check and
 * Compile run the same stages and report progress through CheckStep or CompilingStep with the
 * matching STEP_ constant. Both stop at the first stage after which the shared error table ET
 * reports errors. FileLoadInit must run once before either of them, because it initialises the
 * tables and registers a default handler on both delegates. Each run then begins with Reset, which
 * clears ET and Debug and resets Config, Param and Opti.
 */
using System;
using n_PyET;
using n_PyInclude;
using n_PyWordList;
using n_PyAccidence;
using n_PyParseNet;
using n_PyVarList;
using n_PyConst;
using n_PyVdata;
using n_PyFunctionList;
using n_PyConfig;
using n_PyUnitList;
using n_PyVdataLink;
using n_PyConstLink;
using n_PyFunctionAndVar;
using n_PyStruct;
using n_PyStructLink;
using n_PyOpti;
using n_PyCallList;
using n_PyCallNode;
using n_PyKeyWord;
using n_PyCDebug;

namespace n_PyCompiler
{
    //编译器
    public static class Compiler
    {

        /// <summary>
        /// 源码
        /// </summary>
        public static string Source;

        /// <summary>
        /// 机器代码
        /// </summary>
        public static String[] ASMList;

        /// <summary>
        /// 模拟用临时源码
        /// </summary>
        public static string SimTempSource;

        public const int STEP_record = 0;

        //步骤定义
        //编译器初始化
        public const int STEP_cInitCompiler = 0;
        //加载文件
        public const int STEP_cLoadingFile = 1;
        //分析词汇
        public const int STEP_cAccidence = 2;
        //分析语法
        public const int STEP_cParsing = 3;
        //录入成员并记录其位置信息
        public const int STEP_cRecording = 4;
        //展开语法树
        public const int STEP_cDeploy = 5;

        //初始化编译器
        public const int STEP_InitCompiler = 0;
        //加载文件
        public const int STEP_LoadingFile = 1;
        //分析词汇
        public const int STEP_Accidence = 2;
        //分析语法
        public const int STEP_Parsing = 3;
        //录入成员并记录其位置信息
        public const int STEP_Recording = 4;
        //展开语法树
        public const int STEP_Deploy = 5;
        //分配地址
        public const int STEP_ApplyAddress = 6;
        //解析宏指令
        public const int STEP_DeployMacro = 7;
        //封装汇编代哦
        public const int STEP_ASMPack = 8;
        //初始化汇编器
        public const int STEP_InitAssemble = 9;
        //汇编器
        public const int STEP_Assemble = 10;
        //完成
        public const int STEP_OK = 11;
        //步骤数
        public const int STEP_Number = 11;

        /// <summary>
        /// These are progress callbacks. Check passes STEP_c* values and Compile passes STEP_*
        /// values, each just before the stage runs, so a handler is told the stage about to start
        /// rather than the one just finished.
        /// </summary>
        public delegate void deleCheckStep(int StepIndex);
        public delegate void deleCompilingStep(int StepIndex);
        public static deleCheckStep CheckStep;
        public static deleCompilingStep CompilingStep;


        //编译器过程
        public static string GetCheckDescribe(int StepIndex)
        {
            // Covers STEP_cInitCompiler through STEP_cDeploy (0 to 5); any other index returns the
            // undefined-step text with the number appended, so 9 gives "未定义的步骤: 9".
            switch (StepIndex)
            {
                case STEP_cInitCompiler:
                    return "准备检查...";
                case STEP_cLoadingFile:
                    return "检查文件完整性...";
                case STEP_cAccidence:
                    return "检查词法...";
                case STEP_cParsing:
                    return "检查语法...";
                case STEP_cRecording:
                    return "检查成员定义...";
                case STEP_cDeploy:
                    return "检查表达式...";
                default:
                    return "未定义的步骤: " + StepIndex;
            }
        }

        public static string GetDescribe(int StepIndex)
        {
            // STEP_OK maps to an empty text so that a finished run shows no status; STEP_Number
            // has the same value, 11, and so gets the same empty text.
            switch (StepIndex)
            {
                case STEP_InitCompiler:
                    return "初始化编译器...";
                case STEP_LoadingFile:
                    return "加载文件...";
                case STEP_Accidence:
                    return "分析词法...";
                case STEP_Parsing:
                    return "分析语法...";
                case STEP_Recording:
                    return "扫描成员定义...";
                case STEP_Deploy:
                    return "展开语法树...";
                case STEP_ApplyAddress:
                    return "分配存储空间...";
                case STEP_DeployMacro:
                    return "解析中间代码...";
                case STEP_ASMPack:
                    return "封装汇编代码...";
                case STEP_InitAssemble:
                    return "初始化汇编器...";
                case STEP_Assemble:
                    return "转换机器代码...";
                case STEP_OK:
                    return "";
                default:
                    return "未定义的步骤: " + StepIndex;
            }
        }

        /// <summary>
        /// FileLoadInit registers this on both delegates, so they are non-null when Check and
        /// Compile invoke them; invoking a null delegate would throw NullReferenceException.
        /// </summary>
        static void DefaultStep(int StepIndex)
        {
        }

        /// <summary>
        /// 编译器初始化
        /// </summary>
        public static void FileLoadInit()
        {
            // FunctionList.Init and UnitList.Init allocate the tables whose lengths later size
            // CallList, FunctionCodeList and every CallNode, so this initialisation must come
            // before any Check or Compile.
            n_PyConfig.Config.Init();
            n_PyKeyWord.KeyWord.Init();
            n_PyCOper.COper.LoadFile();
            n_PyOperation.Operation.LoadFile();
            n_PyInclude.Include.Init();
            n_PyWordList.WordList.Init();
            n_PyAccidence.Accidence.Init();
            n_PyParseNet.ParseNet.Init();
            n_PyVarList.VarList.Init();
            n_PyUnitList.UnitList.Init();
            n_PyVdataList.VdataList.Init();
            n_PyFunctionList.FunctionList.Init();
            n_PyStructList.StructList.Init();
            n_PyLabelList.LabelList.Init();
            n_PyOpti.Opti.Init();
            //注册编译进度事件
            CompilingStep += new deleCompilingStep(DefaultStep);
            //注册检查进度事件
            CheckStep += new deleCheckStep(DefaultStep);
            //清除临时文件
            SimTempSource = null;
        }

        static void Save(string[] ChipList, string ExName)
        {
        }

        /// <summary>
        /// 释放文件系统资源
        /// </summary>
        public static void Close()
        {
            n_PyInclude.Include.Close();
        }
        /// <summary>
        /// 编译检查
        /// </summary>
        /// <param name="Path"></param>
        public static void Check(string Path)
        {
            //初始化编译器
            CheckStep(STEP_cInitCompiler);
            //重设编译器内存数据
            Reset();
            //加载文件
            CheckStep(STEP_cLoadingFile);
            // Source keeps the loaded text for the later stages. A load failure shows up only
            // through ET, which Reset has just cleared, so any error here ends the check before
            // tokenising.
            Source = n_PyInclude.Include.IncludeAllFile(Path);
            if (ET.isErrors())
            {
                return;
            }
            //词法分析
            CheckStep(STEP_cAccidence);
            // No ET test follows tokenising; the test after Parse still sees anything recorded
            // here, because only Reset clears ET.
            n_PyAccidence.Accidence.CutSource(Source);
            //语法分析
            CheckStep(STEP_cParsing);
            n_PyParseNet.ParseNet.Parse();
            //如果出错，则返回
            if (n_PyET.ET.isErrors())
            {
                return;
            }
            //记录语法树数据
            CheckStep(STEP_cRecording);
            // RecordOK stops at the first recording stage that leaves errors, and its false result
            // ends the check here.
            if (RecordOK() == false)
            {
                return;
            }

            //展开表达式
            CheckStep(STEP_cDeploy);
            // Even a check expands the tree into Deploy.Result; any errors found are left in ET
            // for the caller to read.
            n_PyDeploy.Deploy.TurnToSupperASM();

            if (ET.isErrors() == true)
            {
            }
        }


        /// <summary>
        /// 编译
        /// </summary>
        public static string Compile(string Path, int OptimizeFlag)
        {
            //初始化编译器
            CompilingStep(STEP_InitCompiler);
            //重设编译器内存数据
            Reset();
            //指定编译参数
            n_PyConfig.Config.OptimizeFlag = OptimizeFlag;
            // Compile always registers a single CPU at slot 0 named "VM". Both settings are made
            // after Reset has run Config.Reset, and Check sets neither of them.
            n_PyConfig.Config.AddCPU(0, "VM");
            //加载文件
            CompilingStep(STEP_LoadingFile);
            // Loading and its error test work as in Check; failure here returns null.
            Source = n_PyInclude.Include.IncludeAllFile(Path);
            if (ET.isErrors())
            {
                return null;
            }
            //分析词汇
            CompilingStep(STEP_Accidence);
            n_PyAccidence.Accidence.CutSource(Source);
            //分析语法
            CompilingStep(STEP_Parsing);
            n_PyParseNet.ParseNet.Parse();
            if (ET.isErrors())
            {
                return null;
            }
            //记录语法树数据
            CompilingStep(STEP_Recording);
            if (RecordOK() == false)
            {
                return null;
            }

            //展开表达式
            CompilingStep(STEP_Deploy);
            n_PyDeploy.Deploy.TurnToSupperASM();

            if (ET.isErrors() == true)
            {
                return null;
            }
            // Any non-null return means success, and the returned text is fixed; the generated
            // code is in n_PyDeploy.Deploy.Result, and every failing stage returns null instead.
            return "1234";
        }

        /// <summary>
        /// 重设
        /// </summary>
        static void Reset()
        {
            // ET is cleared first so that the isErrors tests later in the run are not tripped by
            // errors left over from an earlier run.
            ET.Clear();
            Debug.Clear();
            Config.Reset();
            n_PyParam.Param.Clear();
            n_PyOpti.Opti.Reset();
        }

        //对所有高级语言句子检查
        static bool RecordOK()
        {
            //录入文件物理数据
            n_PyUnit.Unit.Record();
            // Every recording stage is followed by an ET test, so the first stage that records an
            // error returns false and none of the later stages run; on success, all nine stages
            // have run in this order.
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //检查文件名是否重复
            n_PyUnitLink.UnitLink.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //录入const物理数据
            n_PyConst.Const.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //检查是否有重复const定义
            n_PyConstLink.ConstLink.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //录入vdata物理数据
            n_PyVdata.Vdata.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //检查是否有重复vdata定义
            n_PyVdataLink.VdataLink.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //录入struct物理数据
            n_PyStruct.Struct.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //检查是否有重复struct定义
            n_PyStructLink.StructLink.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            //函数(录入子成员，录入参数和变量)
            n_PyFunctionAndVar.FunctionAndVar.Record();
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            if (n_PyET.ET.isErrors())
            {
                return false;
            }
            return true;
        }
    }
}
