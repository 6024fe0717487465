/*
 * Builds the client start-up code for a designed module list: it connects one client channel and
 * then registers and configures each UI control on one control panel. ConvertClientGUI first scans
 * the list to pick the channel and the panel. It then walks the UI modules a second time, giving
 * each one a sequential ID and filling two buffers. OutCode gets registration messages and
 * property assignments, and PanelEvent gets text, font, image and file setter calls, which run
 * only after the closing 0x02 message. The ID constants and the linker line go out through
 * ClientCode. The method sets the shared isClientProgram flag and reads isVmProgram, so
 * isVmProgram must be set before the call.
 */
using System;
using System.Windows.Forms;

using c_MyObjectSet;
using n_MyObjectList;
using n_UIModule;
using n_HardModule;
using n_MyFileObject;
using n_ValueSet;
using n_SG_MyControl;
using n_SG_MyBitmapBox;
using n_SG_MySprite;


namespace n_GUIcoder
{
public static partial class GUIcoder
{
//控件文字写进生成代码的字符串常量时, 转义其中的 \ 和 "
static string EscapeText( string s )
{
	// Backslashes are doubled before quotes are escaped, because the other order would double the
	// backslash just added before each quote; for example a"b\ becomes a\"b\\.
	return s.Replace( "\\" , "\\\\" ).Replace( "\"" , "\\\"" );
}
/// <summary>
/// Returns null, leaving both ref parameters unchanged, when no client channel is found; otherwise
/// returns tab-indented, newline-terminated statements that start with the channel's Connect call.
/// </summary>
static string ConvertClientGUI( int ChipIndex , MyObjectList ml , ref string ClientCode , ref string ClientChannelName )
{
	// Cleared first so that the early null return leaves the flag false.
	isClientProgram = false;

	MyFileObject ClientChannel = null;
	UIModule ConctrolPad = null;

	int i;
	// First pass: when several channels or panels exist, a warning is shown and the later module
	// replaces the earlier one.
	for( i = 0 ; i < ml.ModuleList.Length ; i ++ )
	{
		if( ml.ModuleList[i] == null ) continue;
		if( ml.ModuleList[i] is HardModule )
		{
			HardModule m = (HardModule) ml.ModuleList[i];
			if( m.isClientChannel )
			{
				if( ClientChannel != null ) G.FlashBox.Run( "注意: 最多只能有一个通信通道" );
				ClientChannel = m;
			}
		}

		// A file object is considered only while no channel has been chosen, so once one is set,
		// later file objects are ignored silently, while a later HardModule channel still replaces
		// it.
		if( ClientChannel == null )
		{
			if( ml.ModuleList[i] is MyFileObject )
			{
				MyFileObject m = (MyFileObject) ml.ModuleList[i];
				if( m.isClientChannel )
				{
					if( ClientChannel != null ) G.FlashBox.Run( "注意: 最多只能有一个通信通道" );
					ClientChannel = m;
				}
			}
		}

		if( ml.ModuleList[i] is UIModule )
		{
			UIModule m = (UIModule) ml.ModuleList[i];
			if( m.isClientControlPad )
			{
				if( ConctrolPad != null ) G.FlashBox.Run( "注意: 最多只能有一个控制面板" );
				ConctrolPad = m;
			}
		}
	}

	// Without a channel nothing is generated and ClientCode is not touched.
	if( ClientChannel == null ) return null;

	isClientProgram = true;
	ClientChannelName = ClientChannel.Name;

	string OutCode = null;
	// Concatenating onto a null string yields a normal string, so OutCode needs no initial value.
	OutCode += "\t" + ClientChannel.Name + ".Connect();\n";

	// Only outside the VM build is the current file path sent with code 0x03, its backslashes
	// doubled to survive as a string literal.
	if( ! isVmProgram )
	{
		string p = G.ccode.FilePath.Replace( "\\" , "\\\\" );
		OutCode = OutCode + "\t" + ClientChannel.Name + ".SetString( 0, 0x03, \"" + p + "\" );\n";
	}

	string PanelEvent = null;

	string ControlDefine = null;

	// IDs start at 1 and rise by one for each UI module that reaches the end of the loop body, in
	// list order.
	int id = 1;
	for( i = 0 ; i < ml.ModuleList.Length ; i ++ )
	{
		if( ml.ModuleList[i] == null ) continue;
		if( ! ( ml.ModuleList[i] is UIModule ) ) continue;
		// Without a control panel no control is registered, so the output holds only Connect, the
		// optional path message and the closing 0x02 message.
		if( ConctrolPad == null ) continue;

		UIModule m = (UIModule) ml.ModuleList[i];
		string ControlType = m.GetControlType();

		int type = 0;
		// Maps the control type to a numeric code; an unrecognised type shows a warning but keeps
		// code 0 and is still registered and given an ID.
		if( ControlType == "ControlPad" )	type = 1;

		else if( ControlType == "Panel" )	type = 3;
		else if( ControlType == "Button" )	type = 2;
		else if( ControlType == "Panel" )	type = 3;
		else if( ControlType == "NumberBox" )	type = 4;
		else if( ControlType == "Label" )	type = 5;

		else if( ControlType == "TrackBar" )	type = 6;
		else if( ControlType == "CheckBox" )	type = 7;
		else if( ControlType == "ImagePanel" )	type = 8;

		else if( ControlType == "MIDI" )	type = 20;
		else if( ControlType == "KeyBoard" )	type = 21;
		else if( ControlType == "Sound" )	type = 22;
		else if( ControlType == "SerialPort" )	type = 23;
		else if( ControlType == "Clock" )	type = 24;
		else if( ControlType == "KeyTrig" )	type = 25;

		else if( ControlType == "MachineArm" )	type = 15;
		else if( ControlType == "WaveBox" )	type = 16;
		else if( ControlType == "BitmapBox" )	type = 17;

		else if( ControlType == "Sprite" )	type = 40;
		else if( ControlType == "Ble20" )	type = 70;
		else if( ControlType == "Ble40" )	type = 72;
		else if( ControlType == "Telephone" )	type = 71;
		else if( ControlType == "VHTest" )	type = 73;
		else if( ControlType ==	"OpenCV" )	type = 74;
		else if( ControlType == "Camera" )	type = 75;

		else G.FlashBox.Run( "未处理的控件类型: " + ControlType );

		// Each control gets a constant OS_C<id> and an assignment of it to the control's ID,
		// collected separately from the run-time code.
		ControlDefine = ControlDefine + "const uint8 OS_C" + id + " = " + id + "; " + m.Name + ".ID = OS_C" + id + ";\n";

		// Each registration waits for the channel first.
		OutCode = OutCode + "\t" + ClientChannel.Name + ".OS_WaitOk();\n";
		// Packs the ID and the type into one value, for example a Button (type 2) with id 3 gives
		// 3 + 2*256 = 515; the two stay apart only while id is below 256.
		OutCode = OutCode + "\t" + ClientChannel.Name + ".SetValue( 0, 0x01, " + (id+type*256) + " );\n";

		//--------
		int RelX = m.SX - ConctrolPad.SX;
		// Positions are relative to the control panel's top-left corner.
		int RelY = m.SY - ConctrolPad.SY;
		// When Y_Default is false, Y is measured from the panel's bottom edge: a panel height of
		// 300 and a RelY of 40 give 260.
		RelY = MyControl.Y_Default ? RelY : ( ConctrolPad.Height - RelY );

		if( ControlType == "ControlPad" )
		{
			// The panel itself gets size and colour but no position.
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";
			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";

			// An empty title falls back to G.ccode.FileName.
			if( m.Text != "" ) PanelEvent += "\t" + m.Name + ".设置标题_( \"" + EscapeText( m.Text ) + "\" );\n";
			else PanelEvent += "\t" + m.Name + ".设置标题_( \"" + G.ccode.FileName + "\" );\n";

			// A background image is set only when ExtendValue holds a path.
			if( m.ExtendValue != "" )
				OutCode = OutCode + "\t" + m.Name + ".设置背景图片_( \"" + m.ExtendValue.Replace( "\\" , "\\\\" ) + "\" );\n";
		}

		if( ControlType == "Panel" )
		{
			// Panel carries no text, so it writes no PanelEvent lines and only adds a frame
			// colour.
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".边框颜色 = " + m.FrameColor.ToArgb() + ";\n";
		}

		// Text and font go into PanelEvent, so they are applied after all controls have been
		// registered.
		if( ControlType == "Button" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置内容_( \"" + EscapeText( m.Text ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		// Same output as Button.
		if( ControlType == "NumberBox" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置内容_( \"" + EscapeText( m.Text ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		// TrackBar has no text; its second colour goes to 前景颜色 rather than 文字颜色.
		if( ControlType == "TrackBar" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".前景颜色 = " + m.ForeColor.ToArgb() + ";\n";
		}

		// Same output as Button.
		if( ControlType == "CheckBox" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置内容_( \"" + EscapeText( m.Text ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		// Same output as Button.
		if( ControlType == "Label" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置内容_( \"" + EscapeText( m.Text ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		// The picture path comes from ExtendValue; no colours are sent.
		if( ControlType == "ImagePanel" )	{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			PanelEvent += "\t" + m.Name + ".设置图片为_( \"" + m.ExtendValue.Replace( "\\" , "\\\\" ) + "\" );\n";
		}

		// MachineArm gets position and colours but no size.
		if( ControlType == "MachineArm" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";
		}

		// Same output as Button.
		if( ControlType == "WaveBox" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置内容_( \"" + EscapeText( m.Text ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		if( ControlType == "BitmapBox" )
		{
			// The cast throws InvalidCastException if myControl is not a MyBitmapBox.
			MyBitmapBox u = (MyBitmapBox) m.myControl;

			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			// Width and Height carry the pixel size, while 宽度 and 高度 carry the grid size: an
			// AreaNumber of 4 gives 高度 = 32.
			OutCode += "\t" + m.Name + ".Width = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".Height = " + m.Height + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + u.LineNumber + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + u.AreaNumber * 8 + ";\n";
			OutCode += "\t" + m.Name + ".LineNumber = " + u.LineNumber + ";\n";
			OutCode += "\t" + m.Name + ".AreaNumber = " + u.AreaNumber + ";\n";
			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".点颜色 = " + m.ForeColor.ToArgb() + ";\n";
		}





		//-------- 硬件模块

		if( ControlType == "KeyBoard" )
		{
			// KeyBoard writes nothing when ExtendValue is empty; it sends no position or size.
			if( m.ExtendValue != "" )
			{
				PanelEvent += "\t" + m.Name + ".设置内容_( \"" + m.ExtendValue + "\" );\n";
				PanelEvent += "\t" + m.Name + ".设置连按时间间隔();\n";
			}
		}

		if( ControlType == "MIDI" )
		{
			if( m.ExtendValue != "" )
			{
				// ExtendValue holds '*'-separated segments: the first sets channel 1 and the
				// second channel 2, and later segments are ignored.
				string[] l = m.ExtendValue.Split( '*' );
				if( l.Length >= 1 && l[0] != "" )
				{
					PanelEvent += "\t" + m.Name + ".设置通道为_( 1 );\n";
					// Only the first space-separated token is used, unquoted, as the timbre: "5
					// Piano*12 Marimba" gives timbre 5 on channel 1 and 12 on channel 2.
					PanelEvent += "\t" + m.Name + ".设置音色为_( " + l[0].Split(' ')[0]	 + " );\n";
				}

				if( l.Length >= 2 && l[1] != "" )	{
					PanelEvent += "\t" + m.Name + ".设置通道为_( 2 );\n";
					PanelEvent += "\t" + m.Name + ".设置音色为_( " + l[1].Split(' ')[0]	 + " );\n";
				}
			}
		}

		if( ControlType == "Sound" )
		{
			if( m.ExtendValue != "" )
			{
				// Each non-empty '*' segment adds one file, so "a.wav**b.wav" adds two.
				string[] l = m.ExtendValue.Split( '*' );
				for( int j = 0 ; j < l.Length ; j ++ )
				{
					if( l[j] == "" ) continue;
					PanelEvent += "\t" + m.Name + ".添加文件_( \"" + l[j].Replace( "\\" , "\\\\" ) + "\" );\n";
				}
			}
		}

		if( ControlType == "SerialPort" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
			// The baud rate is passed as the control's own 波特率 member, not as a literal.
			PanelEvent += "\t" + m.Name + ".设置波特率_( " + m.Name + ".波特率 );\n";

			if( m.ExtendValue != "" ) PanelEvent += "\t" + m.Name + ".设置扩展参数_( \"" + m.ExtendValue + "\" );\n";
		}

		if( ControlType == "Clock" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
		}

		// KeyTrig writes no properties but still uses up an ID and a registration message.
		if( ControlType == "KeyTrig" )
		{
		}

		//------------------------------------------------------------


		if( ControlType == "Sprite" )
		{
			MySprite u = (MySprite) m.myControl;
			// Loads the sprite's settings into the shared ValueSet, so the GetValue reads below
			// must come after this call.
			ValueSet.SetValue( u.ExtendValue );

			// The rotation centre defaults to the middle of the sprite.
			int RolX = m.Width / 2;
			int RolY = m.Height / 2;

			string tx = ValueSet.GetValue( "RolX" );
			string ty = ValueSet.GetValue( "RolY" );
			// RolX and RolY are fractions of the size, used only when both are present: a width of
			// 80 and RolX "0.25" give 20. double.Parse throws on malformed text.
			if( tx != null && ty != null )
			{
				RolX = (int) ( m.Width * double.Parse( tx ) );
				RolY = (int) ( m.Height * double.Parse( ty ) );
			}

			int FowardAngle = 0;
			{
				string xs = ValueSet.GetValue( "FowardAngle" );
				// int.Parse throws if the stored angle is not an integer.
				if( xs != null ) FowardAngle = int.Parse( xs );
			}

			OutCode += "\t" + m.Name + ".OS_FowardAngle = " + FowardAngle + ";\n";
			OutCode += "\t" + m.Name + ".OS_RolX = " + RolX + ";\n";
			OutCode += "\t" + m.Name + ".OS_RolY = " + RolY + ";\n";

			// The reported position is the rotation centre: RelX 10 with RolX 20 gives X 30, and Y
			// moves up or down depending on the axis direction.
			int ty2 = (MyControl.Y_Default?(RelY+RolY):(RelY-RolY));

			OutCode += "\t" + m.Name + ".X = " + (RelX+RolX) + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + ty2 + ";\n";

			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";
			OutCode += "\t" + m.Name + ".尺寸比例 = 100;\n";
			OutCode += "\t" + m.Name + ".宽度比例 = 100;\n";
			OutCode += "\t" + m.Name + ".高度比例 = 100;\n";
			OutCode += "\t" + m.Name + ".透明度 = 100;\n";
			OutCode += "\t" + m.Name + ".角度 = " + FowardAngle + ";\n";

			string xb = ValueSet.GetValue( "Bounce" );
			// Bounce is inserted verbatim; -1 is written when it is absent.
			if( xb != null ) OutCode += "\t" + m.Name + ".反弹速度比例 = " + xb + ";\n";
			else OutCode += "\t" + m.Name + ".反弹速度比例 = -1;\n";

			OutCode += "\t" + m.Name + ".图片序号 = 1;\n";
			OutCode += "\t" + m.Name + ".OS_EageHitType = " + u.DL_EageHitType + ";\n";

			// The image path comes from m.ExtendValue, while the settings above were read from the
			// sprite control's ExtendValue.
			PanelEvent += "\t" + m.Name + ".添加图片_( \"" + m.ExtendValue.Replace( "\\" , "\\\\" ) + "\" );\n";
		}

		if( ControlType == "Ble20" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
			// Same output as SerialPort, minus the baud-rate call.
			if( m.ExtendValue != "" ) PanelEvent += "\t" + m.Name + ".设置扩展参数_( \"" + m.ExtendValue + "\" );\n";
		}

		if( ControlType == "Ble40" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
			if( m.ExtendValue != "" ) PanelEvent += "\t" + m.Name + ".设置扩展参数_( \"" + m.ExtendValue + "\" );\n";
		}

		// Telephone has no text setters, so it adds nothing to PanelEvent.
		if( ControlType == "Telephone" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";
		}

		// Same output as SerialPort.
		if( ControlType == "VHTest" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			PanelEvent += "\t" + m.Name + ".设置字体_( \"" + Common.GetStringFromFont( m.TextFont ) + "\" );\n";
			PanelEvent += "\t" + m.Name + ".设置波特率_( " + m.Name + ".波特率 );\n";

			if( m.ExtendValue != "" ) PanelEvent += "\t" + m.Name + ".设置扩展参数_( \"" + m.ExtendValue + "\" );\n";
		}

		// OpenCV gets no font call, only the optional extension parameter.
		if( ControlType == "OpenCV" )
		{
			OutCode += "\t" + m.Name + ".X = " + RelX + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + RelY + ";\n";
			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".背景颜色 = " + m.BackColor.ToArgb() + ";\n";
			OutCode += "\t" + m.Name + ".文字颜色 = " + m.ForeColor.ToArgb() + ";\n";

			if( m.ExtendValue != "" ) PanelEvent += "\t" + m.Name + ".设置扩展参数_( \"" + m.ExtendValue + "\" );\n";
		}

		if( ControlType == "Camera" )
		{
			// Camera uses a fixed centre at half its size and reports its position at that centre,
			// as Sprite does.
			OutCode += "\t" + m.Name + ".OS_RolX = " + (m.Width/2) + ";\n";
			OutCode += "\t" + m.Name + ".OS_RolY = " + (m.Height/2) + ";\n";

			OutCode += "\t" + m.Name + ".X = " + (RelX+m.Width/2) + ";\n";
			OutCode += "\t" + m.Name + ".Y = " + (MyControl.Y_Default?(RelY+m.Height/2):(RelY-m.Height/2)) + ";\n";

			OutCode += "\t" + m.Name + ".宽度 = " + m.Width + ";\n";
			OutCode += "\t" + m.Name + ".高度 = " + m.Height + ";\n";

			OutCode += "\t" + m.Name + ".远近微调值 = 0;\n";
		}

		// When Contain reports an OS_EventFlag variable, the channel's FlagList slot for this
		// control's id is linked to it; because ids start at 1, slot 0 is never linked here.
		if( Contain( m , "var_" , "OS_EventFlag" ) )
			OutCode += "\t" + ClientChannel.Name + ".FlagList[" + id + "] -> " + m.Name + ".OS_EventFlag;\n";



		//-------- 例程Id自增
		id ++;
	}

	// Ends registration with message 0x02; the PanelEvent calls follow it, so they run after every
	// control exists.
	OutCode = OutCode + "\t" + ClientChannel.Name + ".SetValue( 0, 0x02, 0 );\n";
	OutCode += PanelEvent;

	// ClientCode is replaced rather than appended to; with no controls, ControlDefine is null and
	// only the linker line remains.
	ClientCode = ControlDefine;
	ClientCode = ClientCode + "#.linker = " + ClientChannel.Name + ";\n";

	return OutCode;
}
}
}
