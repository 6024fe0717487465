/*
 * Holds the application's shared state as static fields: one instance of each tool form, the main
 * image panel, the code-generation object and the simulate and debug flags. Init builds them in a
 * fixed order inside one try block. It runs the static setups of GUIset, StartFile, MyControl and
 * ImagePanel, then creates every form, then starts the engine pair, music timbres, module library
 * panel and code generator, reporting progress through the InitMes hook. Close is the shutdown
 * counterpart and only asks the music form to quit.
 */
using System;
using System.Windows.Forms;
using n_ExampleForm;
using n_FlashForm;
using n_GUIset;
using n_TextForm;
using n_ImagePanel;
using n_NoteForm;
using n_ControlSetForm;
using n_EnginePair;
using n_scommonEXPForm;
using n_SimForm;
using n_KeyboardForm;
using c_MIDI;
using n_ImagePanelSetForm;
using n_MusicForm;
using n_OS;
using n_YSelectForm;
using n_PassForm;
using n_extendEXPForm;
using n_timeEXPForm;
using n_protocolEXPForm;
using n_StartFile;
using n_DescriptionForm;
using n_SG_MyControl;
using n_ModuleLibPanel;
using n_CCode;
using n_HardModule;
using n_MainSystemData;
using n_SpriteSetForm;
using n_UserFuncEXPForm;
using n_LatticeForm;
using n_FontForm;
using n_SimLocateForm;
using n_USetForm;
using n_CodeViewForm;


public static class G
{
    public const string Version = "2.8.0608";
    public const string VersionShow = "2.8";
    public const string VersionMessage = "2018.6.8";


    public static bool NotLinkboy = false;
    
    /// <summary>
    /// Callback Init uses to report loading progress; the caller assigns it, and Init checks it for
    /// null before the first message.
    /// </summary>
    public delegate void deleInitMes(string Mes);
    public static deleInitMes InitMes;
    /// <summary>
    /// Signature of a hook for reporting an error tied to a file name.
    /// </summary>
    public delegate void deleSystemError(string FileName, string ErrorMes);
    public static deleSystemError SystemError;


    public static FlashForm FlashBox;
    public static TextForm TextBox;
    public static NoteForm NoteBox;
    public static scommonEXPForm commonEXPBox;
    public static extendEXPForm extendEXPBox;
    public static timeEXPForm timeEXPBox;
    public static protocolEXPForm protocolEXPBox;
    public static UserFuncEXPForm UserFuncEXPBox;
    public static DescriptionForm DescriptionBox;
    public static ExampleForm ExampleBox;
    public static ControlSetForm ControlSetBox;
    public static ImagePanelSetForm ImagePanelSetBox;
    public static SpriteSetForm SpriteSetBox;
    public static YSelectForm YSelectBox;
    public static KeyboardForm KeyboardBox;
    public static MusicForm MusicBox;
    public static LatticeForm LatticeBox;
    public static FontForm FontBox;
    public static n_CodeOutForm.CodeForm CodeBox;
    public static SimLocateForm SimLocateBox;
    public static USetForm USetBox;
    public static SimForm SimBox;
    public static CodeViewForm CodeViewBox;

    public static PassForm PassBox;
    public static ImagePanel CGPanel;
    public static bool SimulateMode;
    public static bool DebugMode;
    private static CCode v_ccode;
    /// <summary>
    /// Plain get/set over v_ccode with no checks, so any value, including null, is stored as given.
    /// </summary>
    public static CCode ccode
    {
        get { return v_ccode; }
        set { v_ccode = value; }
    }

    /// <summary>
    /// Must run once before any form or panel is used, since every form field stays null until this
    /// point. If a step throws, the exception text is shown in a message box and the remaining
    /// steps are skipped. Fields assigned after that point stay null.
    /// </summary>
    public static void Init()
    {
        try
        {
            GUIset.Init();
            StartFile.Init();
            MyControl.Init();
            MyControl.EditEnable = true;
            ImagePanel.Init();


            FlashBox = new FlashForm();
            TextBox = new TextForm();
            commonEXPBox = new scommonEXPForm();
            timeEXPBox = new timeEXPForm();
            protocolEXPBox = new protocolEXPForm();
            extendEXPBox = new extendEXPForm();
            UserFuncEXPBox = new UserFuncEXPForm();
            DescriptionBox = new DescriptionForm();
            ExampleBox = new ExampleForm();
            ControlSetBox = new ControlSetForm();
            ImagePanelSetBox = new ImagePanelSetForm();
            SpriteSetBox = new SpriteSetForm();
            YSelectBox =new YSelectForm();
            KeyboardBox = new KeyboardForm();
            // Built with a null first argument and false; Close later calls Quit on this instance.
            MusicBox = new MusicForm(null, false);
            LatticeBox = new LatticeForm();
            FontBox = new FontForm();
            SimLocateBox = new SimLocateForm();
            USetBox = new USetForm();
            SimBox = new SimForm();
            CodeBox = new n_CodeOutForm.CodeForm();
            NoteBox = new NoteForm();
            CodeViewBox = new CodeViewForm();
            PassBox = new PassForm();

            n_EnginePair.EnginePair.Init();
          
          Music.SetTimbre(5, 113);
            Music.SetTimbre(6, 121);
           
            if (InitMes != null)
                InitMes("加载模块库  ");

            
            // The module library panel and the code generator start only after every form has been
            // constructed.
            n_ModuleLibPanel.MyModuleLibPanel.Init();

            
            n_GUIcoder.GUIcoder.Init();
            n_GUIcoder.VersionSwitch.Init();
            G.InitMes("\n");
          


            // Both modes start switched off after every successful start.
            SimulateMode = false;
            DebugMode = false;
        }

        catch (Exception e)
        {
            MessageBox.Show(e.ToString());
        }
    }


    /// <summary>
    /// Any exception from Quit is swallowed. This includes the one raised when Init failed before
    /// MusicBox was assigned, so shutdown continues regardless.
    /// </summary>
    public static void Close()
    {

        try
        {
            MusicBox.Quit();
        }
        catch
        {
        }
    }
    
}
