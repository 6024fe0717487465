/*
 * Turns a newline-separated text listing of virtual-machine instructions into a flat byte array,
 * in two passes. The first pass walks the lines in order and parses each one with 转换字节码. It
 * records the byte offset where each line starts, then appends the line's opcode and little-endian
 * operand bytes through AddCode to the shared ByteCodeList, with BCLength tracking how full it is.
 * The second pass rewrites the operand of each jump-like instruction: pass one wrote it as a
 * target line number, and pass two replaces it with the byte offset recorded for that line. All
 * state lives in static fields that 设置指令集 resets on each call, so 转换字节码 and AddCode only work
 * after 设置指令集 has allocated the arrays.
 */
using System;
using n_OS;
using n_VCODE;

namespace n_Decode
{
	/// <summary>
	/// Every member is static, so one translation's results stay in the fields until the next call
	/// to 设置指令集 replaces them.
	/// </summary>
	public static class Decode
	{
		/// <summary>
		/// Per-line record of one parsed instruction; InsList holds one of these for each input
		/// line, at the same index as that line.
		/// </summary>
		struct Ins
		{
			/// <summary>
			/// Opcode byte taken from n_OS.COM.OP. It stays 0 for CODE lines, blank lines,
			/// unrecognised words and the placeholder jump. The catch in 设置指令集 also sets it back to
			/// 0 for any line that throws.
			/// </summary>
			public byte CODE0;
			/// <summary>
			/// Operand parsed from the second token. For the jump, function-call, conditional, DJNZ
			/// and PC_ADDR entries it is a line index into InsList. The second pass reads it to
			/// find the target, but it rewrites only the emitted bytes, never this field.
			/// </summary>
			public UInt32 CODE1;
			/// <summary>
			/// Offset in ByteCodeList of this line's first emitted byte, taken from BCLength before
			/// anything is emitted. Lines that emit nothing, such as NOP-mapped or unknown words,
			/// share the offset of the next line that does emit, so a jump to them lands on that
			/// next instruction. Blank lines are never parsed and keep 0.
			/// </summary>
			public Int32 InsAddr;
			/// <summary>
			/// The line split on single spaces. Element 0 selects the switch case, and element 1
			/// holds the operand or the comma-separated CODE bytes. Any further tokens are kept but
			/// not read here.
			/// </summary>
			public string[] InsCut;
			/// <summary>
			/// Debug text of the form "opcode,operand address(hex address) tokens". For CODE0 5,
			/// CODE1 7, InsAddr 300 and tokens 跳转 and 7 it gives "5,7 300(12C) 跳转 7 ", with a space
			/// after every token. A null InsCut, as on a blank line's entry, yields the numbers
			/// only.
			/// </summary>
			public override string ToString()
			{
				string s = "";
				for (int i = 0; InsCut != null && i < InsCut.Length; i++)
				{
					s += InsCut[i] + " ";
				}
				return CODE0 + "," + CODE1 + " " + InsAddr + "(" + InsAddr.ToString("X") + ") " + s;
			}
		}
		/// <summary>
		/// Indexed by input line number, which is also how jump operands name their targets. It is
		/// rebuilt with one entry per line on every call to 设置指令集.
		/// </summary>
		static Ins[] InsList;
		/// <summary>
		/// Running count of the bytes emitted by CODE lines during the current translation; 设置指令集
		/// resets it to 0 at the start.
		/// </summary>
		static Int32 ConstByteNumber;

		/// <summary>
		/// Output buffer. Only the first BCLength bytes are the translated program; the bytes after
		/// that are still zero from allocation.
		/// </summary>
		public static byte[] ByteCodeList;
		/// <summary>
		/// Number of bytes written to ByteCodeList so far, which is also the index AddCode writes
		/// next. After 设置指令集 returns, it is the program length.
		/// </summary>
		public static int BCLength;

		/// <summary>
		/// Expects one instruction per line, words separated by single spaces and lines separated
		/// by a bare '\n'. A '\r' left at the end of a line stays on its last token, so the word or
		/// number there no longer matches or parses. Each line is handled on its own, so a bad line
		/// is reported through VIO.Show and skipped instead of stopping the run. The patch pass
		/// runs only after every line has been placed, because a forward jump needs the offset of a
		/// line that comes later.
		/// </summary>
		public static string 设置指令集(string vCode)
		{
			string s = "";
			//初始化中间代码队列
			string[] vCodeList = vCode.Split('\n');
			// One entry per line, including blank ones, so InsList[n] always matches line n of
			// vCode and a target line number can index it directly. Splitting "a\nb\n" gives three
			// lines, the last one empty.
			InsList = new Ins[vCodeList.Length];
			// Allows 5 bytes per line, which is one opcode plus a 4-byte operand, the largest
			// instruction this class emits. A CODE line emits one byte per value, and each value
			// takes at least one character, so vCode.Length more bytes cover those.
			ByteCodeList = new byte[vCodeList.Length*5 + vCode.Length];
			//将字节码列表长度设置为0
			BCLength = 0;
			//将常量字节码长度设置为0
			ConstByteNumber = 0;

			// Pass one processes lines in order, so BCLength only grows and each InsAddr equals
			// the bytes emitted by all earlier lines. For example, the lines 设置堆栈 100, 常量赋值_uint8
			// 5 and 跳转 0 get offsets 0, 3 and 8: the stack setting takes 1+2 bytes and the push
			// takes 1+4.
			for (int i = 0; i < vCodeList.Length; i++)
			{
				// Empty lines are skipped, which leaves that InsList slot with all-zero fields,
				// InsAddr included.
				if (vCodeList[i] != null && vCodeList[i] != "")
				{
					// A line that fails to parse, for example because of a bad number or a missing
					// operand, is reported and skipped. Its opcode is cleared so the second pass
					// patches nothing for it, and any bytes it already emitted stay in the output.
					try
					{
						转换字节码(i, vCodeList[i]);
					}
					catch
					{
						InsList[i].CODE0 = 0;
						// The message gives the zero-based line index and the raw text of the
						// failing line.
						VIO.Show("<设置指令集> " + i + ":" + vCodeList[i]);
					}
				}
			}

			// Pass two patches jump operands, and only the six opcodes listed are rewritten. CALL
			// keeps the 4-byte operand parsed from the text. This loop is outside any try, so a
			// target line number past the end of InsList throws out of 设置指令集.
			for (int i = 0; i < InsList.Length; i++)
			{
				switch (InsList[i].CODE0)
				{
					case (byte)n_OS.COM.OP.GOTO:
					case (byte)n_OS.COM.OP.FUNC:
					case (byte)n_OS.COM.OP.IF_GOTO_EZ:
					case (byte)n_OS.COM.OP.IF_GOTO_NZ:
					case (byte)n_OS.COM.OP.DJNZ:
					case (byte)n_OS.COM.OP.PC_ADDR:
						{
							int dest = InsList[InsList[i].CODE1].InsAddr;
							// Writes GotoByteNumber bytes, least significant first, over the bytes
							// pass one placed right after the opcode. The width here must
							// therefore match the c that 转换字节码 uses for these opcodes. With a
							// width of 2 and dest 300 (0x012C), the bytes become 0x2C then 0x01.
							for (int x = 0; x < n_VCODE.COM.GotoByteNumber; x++)
							{
								// InsAddr + 1 skips the opcode byte. dest shifts right by 8 after
								// each byte, so the next iteration takes the next higher byte.
								ByteCodeList[InsList[i].InsAddr + x + 1] = (byte)(dest % 256);
								dest >>= 8;
							}
						}
						break;
				}
				s += InsList[i].ToString() + "\n";
			}
			return null;
		}

		/// <summary>
		/// Parses one line into InsList[index] and appends its bytes. The switch maps the first
		/// word to an opcode and sets c, the operand byte count. A c of -1 means emit nothing
		/// beyond what the case did itself, 0 means opcode only, and 1 to 4 mean the opcode
		/// followed by that many low-order bytes of CODE1. Parse failures, such as a missing second
		/// token or a non-numeric operand, throw out to the caller's catch.
		/// </summary>
		static void 转换字节码(int index, string Ins)
		{
			// Splitting on a single space means two spaces in a row produce an empty token, and
			// that empty token then fails the number parse.
			InsList[index].InsCut = Ins.Split(' ');
			// Recorded before the switch, so even a line that later throws or emits nothing gets
			// the offset where its bytes would start.
			InsList[index].InsAddr = BCLength;
			// CODE lines and unknown words keep -1, which stops the emit step below.
			int c = -1;

			switch (InsList[index].InsCut[0])
			{
				// Raw data: each comma-separated value becomes one byte and is appended at once.
				// "CODE 1,2,255" adds three bytes. A value above 255, or a space after a comma,
				// makes byte.Parse throw after the earlier values are already appended. CODE0
				// stays 0 and c stays -1, so nothing more is emitted.
				case "CODE":
					string[] vDatalist = InsList[index].InsCut[1].Split(',');
					for (int i = 0; i < vDatalist.Length; i++)
					{
						AddCode(byte.Parse(vDatalist[i]));
						ConstByteNumber++;
					}
					break;
				// Reserves a jump-sized slot without setting an opcode or operand. For widths 1 to
				// 4, the emit step writes CODE0 and CODE1, both still zero, as one byte followed
				// by GotoByteNumber bytes.
				case "中断未用跳转":
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				// The call target is emitted as a full 4-byte operand taken straight from the
				// text. CALL is not in the patch list, so this number is never treated as a line
				// index.
				case "call":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.CALL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				// Stack operands use 2 bytes, so only the low 16 bits of the parsed value are
				// emitted; 设置堆栈 300 emits the opcode, then 0x2C and 0x01.
				case "设置堆栈":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SETSTACK;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				// The operand is a target line number. It is emitted now only to reserve
				// GotoByteNumber bytes, which the second pass in 设置指令集 overwrites with that line's
				// byte offset.
				case "跳转":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.GOTO;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				case "函数调用":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FUNC;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				// Opcode-only instruction: with c = 0 it emits a single byte.
				case "返回":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.RET;
					c = 0;
					break;
				case "中断返回":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.INT_RET;
					c = 0;
					break;
				case "堆栈递增":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.STACK_ADD;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "堆栈递减":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.STACK_DEC;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "转移形参":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOVE_PARAM;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保护现场":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.CONTEXT_SAVE;
					c = 0;
					break;
				case "恢复现场":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.CONTEXT_RESUME;
					c = 0;
					break;
				// Mapped to NOP, which the emit step skips, so this word and nop produce no bytes
				// at all; the line still gets an InsAddr.
				case "空指令":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NOP;
					c = 0;
					break;
				case "nop":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NOP;
					c = 0;
					break;
				case "出栈":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.POP;
					c = 0;
					break;
				case "压栈":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSH;
					c = 0;
					break;
				case "cli":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.CLI;
					c = 0;
					break;
				case "sei":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SEI;
					c = 0;
					break;

				// All six address-loading words share PC_ADDR. Their operand is a line number that
				// the patch pass replaces with its byte offset, using GotoByteNumber bytes
				// whatever width the suffix names.
				case "函数地址_uint16":
				case "函数地址_uint24":
				case "函数地址_uint32":
				case "标签地址_uint16":
				case "标签地址_uint24":
				case "标签地址_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PC_ADDR;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				// Bit and bool constants reuse the uint8 push opcode. Every constant push carries
				// a 4-byte operand whatever its type, so 常量赋值_uint8 5 takes 5 bytes: the opcode,
				// 0x05, 0, 0, 0.
				case "常量赋值_bit":
				case "常量赋值_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "常量赋值_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "常量赋值_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "常量赋值_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				// UInt32.Parse rejects a leading minus sign, so a negative constant must appear in
				// the text in its unsigned 32-bit form, such as 4294967295 for -1; otherwise the
				// line fails.
				case "常量赋值_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "常量赋值_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "常量赋值_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				// Address reads share the constant-push opcodes, so each address goes out as a
				// 4-byte constant.
				case "读取地址_static_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "读取地址_vdata_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "读取地址_vdata_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "读取地址_vdata_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				case "读取地址_code_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PUSHCST_UINT32;
					// The parsed value has 0x10000 added to it, so 读取地址_code_uint32 16 emits 0x10,
					// 0x00, 0x01, 0x00 after the opcode.
					InsList[index].CODE1 = (0x10000 + UInt32.Parse(InsList[index].InsCut[1]));
					c = 4;
					break;
				// The local address keeps the 4-byte operand of the other address reads but uses
				// its own opcode.
				case "读取地址_local_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOCAL_ADDR;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 4;
					break;
				// Conditional branches take a target line number, and pass two patches them just
				// like the unconditional jump.
				case "肯定跳转_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.IF_GOTO_EZ;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				case "否定跳转_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.IF_GOTO_NZ;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;
				// Every DJNZ variant emits the same opcode with a jump-sized operand that pass two
				// patches; the type suffix does not change the emitted bytes.
				case "跳转递减_uint8":
				case "跳转递减_uint16":
				case "跳转递减_uint24":
				case "跳转递减_uint32":
				case "跳转递减_sint8":
				case "跳转递减_sint16":
				case "跳转递减_sint24":
				case "跳转递减_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DJNZ;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = (int)n_VCODE.COM.GotoByteNumber;
					break;


				// Static loads carry a 2-byte operand, so only the low 16 bits of CODE1 are kept.
				// In the default unchecked context, 70000 (0x11170) emits 0x70 then 0x11.
				case "加载_0_static_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_static_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_STATIC_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				// Same 2-byte operand layout as the 加载_0 group, but with the LOAD_1 opcodes.
				case "加载_1_static_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_static_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_STATIC_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				// Saves to static storage use the same opcode-plus-two-byte layout as the loads.
				case "保存_0_static_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_static_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_STATIC_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				// The local variants mirror the static ones: a 2-byte operand and one opcode per
				// type.
				case "加载_0_local_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_0_local_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_0_LOCAL_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				case "加载_1_local_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "加载_1_local_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_1_LOCAL_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				case "保存_0_local_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_BIT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_BOOL;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_UINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_SINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_SINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_SINT24;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_0_local_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_0_LOCAL_SINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				
				// SP loads and saves exist only in the uint16 form, and both carry a 2-byte
				// operand.
				case "加载_SP_local_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_SP_LOCAL_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				case "保存_SP_local_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVE_SP_LOCAL_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				// All three widths emit the single LOAD_PC_LOCAL_UINT32 opcode with a 2-byte
				// operand, so the suffix does not change the output.
				case "加载_PC_local_uint16":
				case "加载_PC_local_uint24":
				case "加载_PC_local_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOAD_PC_LOCAL_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;
				// The CODE and BASE loads and saves take no operand from the text; a second token,
				// if present, is ignored.
				case "加载CODE_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADC8;
					c = 0;
					break;

				case "加载CODE_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADC16;
					c = 0;
					break;

				case "加载CODE_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADC24;
					c = 0;
					break;

				case "加载CODE_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADC32;
					c = 0;
					break;

				case "加载BASE_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADF8;
					c = 0;
					break;

				case "加载BASE_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADF16;
					c = 0;
					break;

				case "加载BASE_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADF24;
					c = 0;
					break;

				case "加载BASE_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOADF32;
					c = 0;
					break;

				case "保存BASE_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVEF8;
					c = 0;
					break;

				case "保存BASE_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVEF16;
					c = 0;
					break;

				case "保存BASE_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVEF24;
					c = 0;
					break;

				case "保存BASE_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SALVEF32;
					c = 0;
					break;

				// Argument passing is opcode-only, with one opcode per type; the bit form uses
				// PASS_ARG_1.
				case "传递形参_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_1;
					c = 0;
					break;
				case "传递形参_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_BOOL;
					c = 0;
					break;
				case "传递形参_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_8;
					c = 0;
					break;
				case "传递形参_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_16;
					c = 0;
					break;
				case "传递形参_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_24;
					c = 0;
					break;
				case "传递形参_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_32;
					c = 0;
					break;
				case "传递形参_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_8S;
					c = 0;
					break;
				case "传递形参_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_16S;
					c = 0;
					break;
				case "传递形参_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_24S;
					c = 0;
					break;
				case "传递形参_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.PASS_ARG_32S;
					c = 0;
					break;



				// Address and struct offsets use a 2-byte operand and a single opcode for every
				// width.
				case "地址偏移_uint8_uint8_uint8":
				case "地址偏移_uint16_uint16_uint16":
				case "地址偏移_uint24_uint24_uint24":
				case "地址偏移_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.OFFSET;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;

				case "结构偏移_uint8_uint8":
				case "结构偏移_uint16_uint16":
				case "结构偏移_uint24_uint24":
				case "结构偏移_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.OFFSET_STRUCT;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 2;
					break;


				// Writes to system quantities, and the bit, bool and unsigned reads, all map to
				// NOP, so they emit no bytes. Only the signed reads below produce an opcode.
				case "写系统量_bit":
				case "写系统量_bool":
				case "写系统量_uint8":
				case "写系统量_uint16":
				case "写系统量_uint24":
				case "写系统量_uint32":
				case "写系统量_sint8":
				case "写系统量_sint16":
				case "写系统量_sint24":
				case "写系统量_sint32":
				case "读系统量_bit":
				case "读系统量_bool":
				case "读系统量_uint8":
				case "读系统量_uint16":
				case "读系统量_uint24":
				case "读系统量_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NOP;
					c = 0;
					break;
				case "读系统量_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_SYS_SINT8;
					c = 0;
					break;
				case "读系统量_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_SYS_SINT16;
					c = 0;
					break;
				case "读系统量_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_SYS_SINT24;
					c = 0;
					break;
				case "读系统量_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_SYS_SINT32;
					c = 0;
					break;
				



				// Same-type assignments and the unsigned widening conversions map to NOP and emit
				// nothing. A jump whose target is one of these lines lands on the next emitted
				// instruction.
				case "=_bit_bit":
				case "=_bool_bool":
				case "=_uint8_uint8":
				case "=_uint16_uint16":
				case "=_uint24_uint24":
				case "=_uint32_uint32":
				case "=_sint8_sint8":
				case "=_sint16_sint16":
				case "=_sint24_sint24":
				case "=_sint32_sint32":
				case "隐式转换_uint16_uint8":
				case "隐式转换_uint24_uint8":
				case "隐式转换_uint32_uint8":
				case "隐式转换_uint24_uint16":
				case "隐式转换_uint32_uint16":
				case "隐式转换_uint32_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NOP;
					c = 0;
					break;

				

				// Signedness casts, sign-extending widenings and narrowing casts each get their
				// own opcode-only instruction.
				case "(sint)_sint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT8_TO_SINT8;
					c = 0;
					break;
				case "(sint)_sint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT16_TO_SINT16;
					c = 0;
					break;
				case "(sint)_sint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT32_TO_SINT32;
					c = 0;
					break;

				case "(uint)_uint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT8_TO_UINT8;
					c = 0;
					break;
				case "(uint)_uint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT16_TO_UINT16;
					c = 0;
					break;
				case "(uint)_uint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT32_TO_UINT32;
					c = 0;
					break;
				case "隐式转换_sint16_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT8_TO_SINT16;
					c = 0;
					break;
				case "隐式转换_sint32_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT8_TO_SINT32;
					c = 0;
					break;
				case "隐式转换_sint32_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT16_TO_SINT32;
					c = 0;
					break;


				case "(sint8)_sint8_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT16_TO_SINT8;
					c = 0;
					break;
				case "(sint8)_sint8_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT32_TO_SINT8;
					c = 0;
					break;
				case "(sint16)_sint16_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_SINT32_TO_SINT16;
					c = 0;
					break;

				case "(uint8)_uint8_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT16_TO_UINT8;
					c = 0;
					break;
				case "(uint8)_uint8_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT32_TO_UINT8;
					c = 0;
					break;
				case "(uint16)_uint16_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOV_UINT32_TO_UINT16;
					c = 0;
					break;






				// Logical operators, like every arithmetic and comparison word below, are
				// opcode-only: they read no operand from the text and emit one byte.
				case "!_bool_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NOT;
					c = 0;
					break;
				case "&&_bool_bool_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LAND;
					c = 0;
					break;
				case "||_bool_bool_bool":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LOR;
					c = 0;
					break;

				case "-_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.INV8;
					c = 0;
					break;
				case "-_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.INV16;
					c = 0;
					break;
				case "-_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.INV24;
					c = 0;
					break;
				case "-_sint32_sint32":     
					InsList[index].CODE0 = (byte)n_OS.COM.OP.INV32;
					c = 0;
					break;

				// Unary plus emits POS for every signed width.
				case "+_sint8_sint8":
				case "+_sint16_sint16":
				case "+_sint24_sint24":
				case "+_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.POS;
					c = 0;
					break;

				// Arithmetic has a separate opcode for each width and signedness.
				case "+_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD8;
					c = 0;
					break;
				case "+_uint16_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD16;
					c = 0;
					break;
				case "+_uint24_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD24;
					c = 0;
					break;
				case "+_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD32;
					c = 0;
					break;

				case "+_sint8_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD8S;
					c = 0;
					break;
				case "+_sint16_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD16S;
					c = 0;
					break;
				case "+_sint24_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD24S;
					c = 0;
					break;
				case "+_sint32_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.ADD32S;
					c = 0;
					break;

				case "-_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB8;
					c = 0;
					break;
				case "-_uint16_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB16;
					c = 0;
					break;
				case "-_uint24_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB24;
					c = 0;
					break;
				case "-_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB32;
					c = 0;
					break;

				case "-_sint8_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB8S;
					c = 0;
					break;
				case "-_sint16_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB16S;
					c = 0;
					break;
				case "-_sint24_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB24S;
					c = 0;
					break;
				case "-_sint32_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SUB32S;
					c = 0;
					break;

				case "*_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL8;
					c = 0;
					break;
				case "*_uint16_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL16;
					c = 0;
					break;
				case "*_uint24_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL24;
					c = 0;
					break;
				case "*_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL32;
					c = 0;
					break;

				case "*_sint8_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL8S;
					c = 0;
					break;
				case "*_sint16_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL16S;
					c = 0;
					break;
				case "*_sint24_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL24S;
					c = 0;
					break;
				case "*_sint32_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MUL32S;
					c = 0;
					break;

				case "/_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV8;
					c = 0;
					break;
				case "/_uint16_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV16;
					c = 0;
					break;
				case "/_uint24_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV24;
					c = 0;
					break;
				case "/_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV32;
					c = 0;
					break;

				case "/_sint8_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV8S;
					c = 0;
					break;
				case "/_sint16_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV16S;
					c = 0;
					break;
				case "/_sint24_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV24S;
					c = 0;
					break;
				case "/_sint32_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.DIV32S;
					c = 0;
					break;

				case "%_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD8;
					c = 0;
					break;
				case "%_uint16_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD16;
					c = 0;
					break;
				case "%_uint24_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD24;
					c = 0;
					break;
				case "%_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD32;
					c = 0;
					break;

				case "%_sint8_sint8_sint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD8S;
					c = 0;
					break;
				case "%_sint16_sint16_sint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD16S;
					c = 0;
					break;
				case "%_sint24_sint24_sint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD24S;
					c = 0;
					break;
				case "%_sint32_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.MOD32S;
					c = 0;
					break;

				// Comparisons are split only by signedness. Every width of an unsigned comparison
				// emits the same opcode, and every width of the signed one shares another; the bit
				// forms of == and != fall in the unsigned groups.
				case ">_bool_uint8_uint8":
				case ">_bool_uint16_uint16":
				case ">_bool_uint24_uint24":
				case ">_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.GT;
					c = 0;
					break;

				case ">_bool_sint8_sint8":
				case ">_bool_sint16_sint16":
				case ">_bool_sint24_sint24":
				case ">_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.GTS;
					c = 0;
					break;

				case "<_bool_uint8_uint8":
				case "<_bool_uint16_uint16":
				case "<_bool_uint24_uint24":
				case "<_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LT;
					c = 0;
					break;

				case "<_bool_sint8_sint8":
				case "<_bool_sint16_sint16":
				case "<_bool_sint24_sint24":
				case "<_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LTS;
					c = 0;
					break;

				case ">=_bool_uint8_uint8":
				case ">=_bool_uint16_uint16":
				case ">=_bool_uint24_uint24":
				case ">=_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.GE;
					c = 0;
					break;

				case ">=_bool_sint8_sint8":
				case ">=_bool_sint16_sint16":
				case ">=_bool_sint24_sint24":
				case ">=_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.GES;
					c = 0;
					break;

				case "<=_bool_uint8_uint8":
				case "<=_bool_uint16_uint16":
				case "<=_bool_uint24_uint24":
				case "<=_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LE;
					c = 0;
					break;

				case "<=_bool_sint8_sint8":
				case "<=_bool_sint16_sint16":
				case "<=_bool_sint24_sint24":
				case "<=_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.LES;
					c = 0;
					break;

				case "==_bool_bit_bit":
				case "==_bool_uint8_uint8":
				case "==_bool_uint16_uint16":
				case "==_bool_uint24_uint24":
				case "==_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.EQ;
					c = 0;
					break;

				case "==_bool_sint8_sint8":
				case "==_bool_sint16_sint16":
				case "==_bool_sint24_sint24":
				case "==_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.EQS;
					c = 0;
					break;

				case "!=_bool_bit_bit":
				case "!=_bool_uint8_uint8":
				case "!=_bool_uint16_uint16":
				case "!=_bool_uint24_uint24":
				case "!=_bool_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NEQ;
					c = 0;
					break;

				case "!=_bool_sint8_sint8":
				case "!=_bool_sint16_sint16":
				case "!=_bool_sint24_sint24":
				case "!=_bool_sint32_sint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.NEQS;
					c = 0;
					break;


				// Complement has a separate opcode for each width, while the &, | and ^ groups
				// below each emit one opcode for all their widths, bit included.
				case "~_bit_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FLP_BIT;
					c = 0;
					break;
				case "~_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FLP8;
					c = 0;
					break;
				case "~_uint16_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FLP16;
					c = 0;
					break;
				case "~_uint24_uint24":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FLP24;
					c = 0;
					break;
				case "~_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.FLP32;
					c = 0;
					break;

				case "&_bit_bit_bit":
				case "&_uint8_uint8_uint8":
				case "&_uint16_uint16_uint16":
				case "&_uint24_uint24_uint24":
				case "&_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.BAND8;
					c = 0;
					break;

				case "|_bit_bit_bit":
				case "|_uint8_uint8_uint8":
				case "|_uint16_uint16_uint16":
				case "|_uint24_uint24_uint24":
				case "|_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.BOR8;
					c = 0;
					break;

				case "^_bit_bit_bit":
				case "^_uint8_uint8_uint8":
				case "^_uint16_uint16_uint16":
				case "^_uint24_uint24_uint24":
				case "^_uint32_uint32_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.BXR8;
					c = 0;
					break;

				// Left shifts have one opcode per width, while every right-shift width emits SHR.
				case "<<_uint8_uint8_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SHL8;
					c = 0;
					break;
				case "<<_uint16_uint16_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SHL16;
					c = 0;
					break;
				case "<<_uint24_uint24_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SHL24;
					c = 0;
					break;
				case "<<_uint32_uint32_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SHL32;
					c = 0;
					break;

				case ">>_uint8_uint8_uint8":
				case ">>_uint16_uint16_uint8":
				case ">>_uint24_uint24_uint8":
				case ">>_uint32_uint32_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.SHR;
					c = 0;
					break;

				// Component reads carry a 1-byte operand, the low 8 bits of CODE1, so 300 would be
				// emitted as 0x2C.
				case "读取分量_bit_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_B_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "读取分量_bit_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_B_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "读取分量_bit_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_B_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "读取分量_uint8_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_U8_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "读取分量_uint8_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_U8_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "读取分量_uint16_uint32":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.READ_U16_UINT32;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;


				// Component writes use the same layout: the opcode plus one operand byte.
				case "写入分量_uint8_uint8_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U8_UINT8_BYTE;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "写入分量_uint16_uint16_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U16_UINT16_BYTE;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "写入分量_uint32_uint32_bit":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U32_UINT32_BYTE;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "写入分量_uint16_uint16_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U16_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "写入分量_uint32_uint32_uint16":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U32_UINT16;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				case "写入分量_uint32_uint32_uint8":
					InsList[index].CODE0 = (byte)n_OS.COM.OP.WRITE_U32_UINT8;
					InsList[index].CODE1 = UInt32.Parse(InsList[index].InsCut[1]);
					c = 1;
					break;

				// An unrecognised first word is reported but does not throw. c stays -1 and CODE0
				// stays 0, so no bytes are emitted.
				default:
					VIO.Show("<转换字节码> 未知的虚拟机指令: " + InsList[index].InsCut[0]);
					break;
			}

			// CODE lines have already appended their bytes inside the switch, and unknown words
			// emit nothing, so both stop here.
			if (c == -1)//常量
			{
				return;
			}

			// A zero-operand instruction whose opcode is NOP is dropped entirely, which is how
			// 空指令, nop, the system-quantity stubs and the plain assignments vanish from the
			// output. Instructions that carry an operand never reach this drop, since their c is
			// not 0.
			if (c == 0 && (n_OS.COM.OP)InsList[index].CODE0 == n_OS.COM.OP.NOP)
			{
				return;
			}
			else if (c == 0)
			{
				AddCode(InsList[index].CODE0);
			}
			else if (c == 1)
			{
				// One operand byte: only the low 8 bits of CODE1 are kept.
				AddCode(InsList[index].CODE0);
				AddCode((byte)InsList[index].CODE1);
			}
			else if (c == 2)
			{
				// Two operand bytes, least significant first: 0x1234 becomes 0x34, 0x12.
				AddCode(InsList[index].CODE0);
				AddCode((byte)(InsList[index].CODE1 % 256));
				AddCode((byte)(InsList[index].CODE1 / 256));
			}
			else if (c == 3)
			{
				// Reached only through GotoByteNumber, since no case assigns 3 directly; 0x123456
				// becomes 0x56, 0x34, 0x12.
				AddCode(InsList[index].CODE0);
				AddCode((byte)(InsList[index].CODE1 % 256));
				AddCode((byte)(InsList[index].CODE1 / 256 % 256));
				AddCode((byte)(InsList[index].CODE1 / 65536 % 256));
			}
			else if (c == 4)
			{
				// Four operand bytes, least significant first: 0x12345678 becomes 0x78, 0x56,
				// 0x34, 0x12. The last byte needs no % 256 because a 32-bit value divided by
				// 16777216 is at most 255.
				AddCode(InsList[index].CODE0);
				AddCode((byte)(InsList[index].CODE1 % 256));
				AddCode((byte)(InsList[index].CODE1 / 256 % 256));
				AddCode((byte)(InsList[index].CODE1 / 65536 % 256));
				AddCode((byte)(InsList[index].CODE1 / 16777216));
			}
			else VIO.Show("未知的指令长度: " + c);
		}

		/// <summary>
		/// Appends one byte at BCLength and advances it. The array bound is the only limit: an
		/// index past it raises IndexOutOfRangeException, and during pass one the per-line catch in
		/// 设置指令集 receives it.
		/// </summary>
		static void AddCode(byte c)
		{
			ByteCodeList[BCLength] = c;
			BCLength++;
		}
	}
}
