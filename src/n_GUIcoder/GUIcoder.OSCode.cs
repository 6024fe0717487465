/*
 * Builds the startup source text for one chip from its module list. It scans the modules that
 * belong to that chip and gathers their OS_init calls, ordering control modules first, then MEM_
 * images, then the rest. OS_run and OS_run100us handlers become either inline tick-counting code
 * in the shared SMOS_ strings or CreateDriver calls. The returned text holds the OS include and
 * run counts when UseOS is set, then the client code, the start and OS bindings, and finally the
 * main function.
 */
using System;

namespace n_GUIcoder
{
	public static partial class GUIcoder
	{
		//----------------------------------------------------------

		private static string ConvertOSCode(
			int 						ChipIndex ,
			n_MyObjectList.MyObjectList 	ml ,
			string 						VarInit ,
			string 						ClientGUI ,
			string 						ClientCode )
		{
			n_MyObject.MyObject[] moa =
				ml.ModuleList;

			string code;

			if( n_GUIset.GUIset.UseOS )
			{
				code = "void main" + ChipIndex + "()\n{\n\tOS" + ChipIndex + ".OS_init();\n";
			}
			else
			{
				code =  "void main" + ChipIndex + "()\n{\n";
			}

			string runs =
				null;

			int runIndex =
				0;

			int run100usIndex =
				0;

			// These static strings are shared outside this method, so they are cleared here to
			// keep entries from an earlier call from carrying over.
			SMOS_OS_runDefine = "";
			SMOS_OS_runInit = "";
			SMOS_OS_runList = "";
			SMOS_OS_run100usList = "";

			string ini =
				null;

			string memInit =
				null;

			string otherInit =
				null;

			string controlInit =
				null;

			bool hasVHRemoModule =
				false;

			for( int i=0; i<moa.Length; i++ )
			{
				// Null slots and modules of other chips are skipped, and only file objects add
				// code.
				if( moa[ i ] == null )
					continue;

				if( moa[ i ].ChipIndex != ChipIndex )
					continue;

				if( moa[ i ] is n_MyFileObject.MyFileObject )
				{
					n_MyFileObject.MyFileObject m =
						( n_MyFileObject.MyFileObject ) moa[ i ];

					if( m is n_HardModule.HardModule )
					{
						var mIn =
							( n_HardModule.HardModule ) m;

						if( mIn.isVHRemoModule )
						{
							hasVHRemoModule =
								true;
						}
					}

					//------------------------find ini
					if( Contain( m , "function_" , @"OS_init" ) )
					{
						if( m != null && m.isControlModule )
						{
							controlInit =
								 controlInit +
								 "\t" + m.Name + ".OS_init();\n";
						}
						else
						if( m.ImageName.StartsWith( "MEM_" ) )
						{
							memInit =
								 memInit +
								 "\t" + m.Name + ".OS_init();\n";
						}
						else
						{
							otherInit =
								 otherInit +
								 "\t" + m.Name + ".OS_init();\n";
						}
					}

					//-------------------------find OS_run
					if( Contain( m , "function_" , @"OS_run" ) )
					{
						// Counted in both modes; the total becomes RUN_NUMBER and ml.RunNumber.
						runIndex++;

						if( SMOS )
						{
							// Each module gets an 8-bit counter that is raised on every pass and
							// calls OS_run when it equals OS_time, then resets. For example, with
							// OS_time 5 the call runs on every fifth pass.
							SMOS_OS_runDefine = 
								SMOS_OS_runDefine + "uint8 Tick_" + moa[ i ].Name + ";\n" ;

							SMOS_OS_runInit =
								SMOS_OS_runInit + "\tTick_" + moa[ i ].Name + " = 0;\n";

							SMOS_OS_runList =
								SMOS_OS_runList + "\tTick_" + moa[ i ].Name + " = Tick_" + moa[ i ].Name + " + 1;\n";

							SMOS_OS_runList =
								 SMOS_OS_runList + "\tif( Tick_" + moa[ i ].Name + " == " + moa[ i ].Name + ".OS_time ) {\n" ;

							SMOS_OS_runList =
								 SMOS_OS_runList + "\t\tTick_" + moa[ i ].Name + " = 0;\n" ;

							SMOS_OS_runList =
								 SMOS_OS_runList + "\t\t" + moa[ i ].Name+ ".OS_run();\n" ;

							SMOS_OS_runList += "\t}\n";
						}
						else
						{
							// Appending to a null string in C# yields just the appended text, so
							// the null start needs no special case.
							runs =
								 runs +
								 "\tOS" + ChipIndex + ".CreateDriver( (#addr " + moa[ i ].Name + ".OS_run), " +
								 moa[ i ].Name + ".OS_time );\n";
						}
					}

					//----------------------find 100us_run
					if( Contain( m , "function_" , @"OS_run100us" ) )
					{
						run100usIndex++;

						if( SMOS )
						{
							SMOS_OS_run100usList =
								SMOS_OS_run100usList + moa[ i ].Name+ ".OS_run100us();\n";
						}
						else
						{
							runs =
								 runs +
								 "\tOS" + ChipIndex + ".CreateDriver100us( #addr " + moa[ i ].Name + ".OS_run100us );\n";
						}
					}
				}
			}

            ini = controlInit + memInit + otherInit;

            if (hasVHRemoModule)
            {
                code += "\t#.OS.REMO_DataChannelInit();\n";
            }

			// Without the OS, main runs the inits and registrations, enables interrupts with SEI,
			// calls Start, and then loops forever.
			if( !n_GUIset.GUIset.UseOS )
			{
				code = 
										 code +
											   ini +

										 runs +

										 ClientGUI +

										 VarInit +

										 "\tOS_VarInit();\n" +
										 "\t#asm \"SEI\"\n" +

										 "\tStart();\n" +

										 "\tforever {}\n" +
									 "}\n"
									 ;
			}
			else /*UseOS*/
			{
				code =
					 code + ini;

				// Under SMOS, run handling lives in the SMOS_ strings, so nothing is added to main
				// here.
				if( ! SMOS )
				{
					code =
						 code +

						 runs ;

					if( os_type == OS_Type.DRIVER_TASK )
					{
						code =
							 code + 
							 "\tx_TempAddEvent = OS" + ChipIndex + ".CreateTask( #addr dispatch );\n";
					}
				}

				if( G.DebugMode )
				{
					code +=
						"\tSYS_Debug.OS_init();\n";
				}

				code =
					 code +

					 ClientGUI +

					 VarInit +

					 "\tOS_VarInit();\n" +

					 "\tOS" + ChipIndex + ".Start();\n";
			}

			string res =
				"\n" +
				"//*******************************************************\n";

			if( n_GUIset.GUIset.UseOS )
			{
				string os_path =
					"<system" + n_OS.OS.PATH_S + "os" + n_OS.OS.PATH_S + "os.txt>";

				// A panel-specific OS path replaces the default only outside simulation.
				if( ! SimulateMode )
				{
					if( ml.GPanel.OSPath != null )
					{
						os_path = ml.GPanel.OSPath;
					}
				}

				res =
					 res + 

					 "OS" + ChipIndex + " =\n"  +
					 "#include " + os_path  + "\n" ;

				// For example, chip 0 with three OS_run modules gives "const uint8 x0_OS_R0 = 3;
				// OS0.RUN_NUMBER = x0_OS_R0;".
				res =
					 res +
					 "const uint8 x" + ChipIndex + "_OS_R0 = " + runIndex + "; OS" + ChipIndex + ".RUN_NUMBER = x" + ChipIndex + "_OS_R0;\n";


				res =
					 res +
					 "const uint8 x" + ChipIndex + "_OS_R1 = " + run100usIndex + "; OS" + ChipIndex + ".RUN100us_NUMBER = x" + ChipIndex + "_OS_R1;\n";
			}

			res =
				 res + ClientCode;

			res =
				 res +
				 "#.start = main" + ChipIndex + ";\n"
				 ;

			if( n_GUIset.GUIset.UseOS )
			{
				res =
					 res +
					 "#.OS = OS" + ChipIndex + ";\n"
					 ;
			}

			// The main body follows all declarations and bindings.
			res +=
				 code;

			ml.RunNumber = runIndex;
			return res;
		}
	}
}
