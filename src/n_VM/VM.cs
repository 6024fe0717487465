/*
 * Interprets a byte-code program one instruction at a time, using two 64-bit working registers A
 * and B, a 5000-byte data memory BASE and a downward-growing return stack at the top of BASE. Init
 * must run before 复位, because 复位 zeroes BASE, which Init allocates; the caller then fills
 * ByteCodeList and calls 运行 repeatedly, and each call executes one opcode and returns the new PC.
 * 运行 advances PC past the opcode before dispatch, so every handler reads its inline operands with
 * the Read*Value helpers, which consume little-endian bytes and advance PC. Outside code queues
 * interrupt events (with optional parameter bytes) through 清空系统参数, 添加系统参数_* and 添加中断事件. 运行 enters
 * a queued event after an instruction completes, and 中断返回 ends it. The nested Mem class converts
 * between the Int64 registers and little-endian 8/16/24/32-bit values in BASE or ByteCodeList.
 */
using System;

using n_VCODE;

namespace n_VM
{
	public static class VM
	{
		//虚拟机存储器
		const int BASE_LENGTH = 5000;
		/// <summary>
		/// Data memory. Absolute addresses and DP-relative locals index it directly. 复位 sets SP to
		/// its last byte, and return addresses and saved DP values are pushed downward from there.
		/// </summary>
		public static byte[] BASE;

		//中断表
		const int InterruptLength = 2000;          //中断有效数量表
		/// <summary>
		/// Ring buffer of queued interrupt entry numbers. 添加中断事件 writes at InterruptAddIndex, and
		/// 运行 consumes at InterruptReadIndex; equal indexes mean nothing is pending.
		/// </summary>
		static UInt32[] InterruptList;             //中断事件表
		/// <summary>
		/// One 40-byte parameter buffer per ring slot. This gives room for ten 4-byte parameters
		/// per event.
		/// </summary>
		static Byte[][] AVMParam;                  //中断参数缓存
		/// <summary>
		/// Byte offset of the next parameter inside AVMParam[InterruptAddIndex]. It is reset only
		/// by 清空系统参数 and 复位, not by 添加中断事件.
		/// </summary>
		static int AVMParamNumber;                 //系统
		static int InterruptAddIndex;              //中断事件写入位置
		static int InterruptReadIndex;             //中断事件读取位置
		static bool isInterrupt;                   //是否正在发生中断
		/// <summary>
		/// Slot of the interrupt now being served, kept so 转移形参 can copy that event's parameters
		/// after InterruptReadIndex has moved on.
		/// </summary>
		static int VarInterruptIndex;              //记录当前正在发生的中断的记录位置
		/// <summary>
		/// Interrupts are entered only while EA is true and isInterrupt is false, so one interrupt
		/// never preempts another.
		/// </summary>
		static bool EA;                            //是否能够响应中断

		//寄存器
		public static UInt32 DP;
		/// <summary>
		/// Write cursor for outgoing values. 堆栈递增 sets it to the new frame base, and each
		/// StoreTDP_* stores A there and advances it by the value's width.
		/// </summary>
		public static UInt32 TDP;
		/// <summary>
		/// Base of the frame being prepared. 函数调用 and 接口调用 copy it into DP, so values written
		/// through TDP become the callee's locals at offset 0 onward.
		/// </summary>
		public static UInt32 TTDP;
		/// <summary>
		/// Single save slot for 保护现场/恢复现场. A second 保护现场 before 恢复现场 overwrites it.
		/// </summary>
		static UInt32 I_DP, I_TDP, I_TTDP;
		static Int64 I_A, I_B;
		/// <summary>
		/// Points at the next free byte of the return stack. Pushes write at SP and then decrement,
		/// and pops increment and then read.
		/// </summary>
		public static UInt32 SP;
		public static UInt32 PC;
	    /// <summary>
	    /// Accumulator: loads, arithmetic and comparisons leave their result here. B supplies the
	    /// second operand or an absolute address.
	    /// </summary>
	    public static Int64 A;
		public static Int64 B;

		//其他
		public static bool isQuit;
		public static bool isError;
		/// <summary>
		/// Program image filled by outside code. PC indexes it, and LoadCode* read constants from
		/// it at address B.
		/// </summary>
		public static Byte[] ByteCodeList;      //虚拟机内存ByteCode
		public static UInt32 StartPC;

		/// <summary>
		/// Allocates the interrupt ring, parameter buffers, BASE and a 100000-byte code buffer. It
		/// does not reset registers, so 复位 must follow before running.
		/// </summary>
		public static void Init()
		{
			AVMParam = new Byte[InterruptLength][];

			for(int i = 0;i<InterruptLength;i++)
			{
				AVMParam[i] = new Byte[40];
			}

			InterruptList = new UInt32[InterruptLength];

			// Replacing BASE here means any earlier contents are lost; 复位 later zeroes it again.
			BASE = new Byte[BASE_LENGTH];
			ByteCodeList = new Byte[100000];

		}

		/// <summary>
		/// Builds a debug dump: the first 80 bytes of BASE in hex, the interrupt read and write
		/// indexes, and SP, PC, DP, TDP, A and B. DP and TDP are shown in hex and decimal, and A
		/// and B are shown in hex and decimal.
		/// </summary>
		public static String 显示()
		{
			String Ret = "0000:\n";
			for(int i= 0;i<80;i++)
			{
				Ret+=BASE[i].ToString("X").PadLeft(2,'0') + " ";
			}

			Ret+="\nINT:\t" + InterruptReadIndex + "\t" + InterruptAddIndex;
			Ret+="\nSP:\t"+SP;
			Ret+="\nPC:\t"+PC;
			Ret+="\nDP:\t"+DP.ToString("X").PadLeft(4, '0') + "\t" + DP;
			Ret+="\nTDP:\t"+TDP.ToString("X").PadLeft(4, '0') + "\t" + TDP;
			Ret+="\nA:\t"+A.ToString("X").PadLeft(8, '0') + "\t" + A;
			Ret+="\nB:\t"+B.ToString("X").PadLeft(8, '0') + "\t" + B;


		    return Ret;
		}

		public static void 复位()
		{
			PC = 0;
			// An empty stack is SP == 4999. 返回 and 中断返回 treat SP at or above this value as the end
			// of the program.
			SP = BASE_LENGTH - 1;
			DP = 0 ;
			TDP = 0 ;
			TTDP = 0 ;

			A = 0 ;
			B = 0 ;
			isQuit = false;
			isError = false;
			InterruptAddIndex = 0 ;
			InterruptReadIndex = 0 ;
			VarInterruptIndex = 0;
			AVMParamNumber = 0;
			isInterrupt =false;
			EA = false;

			//初始化内存
			for(int i=0;i<BASE_LENGTH;i++)
			{
				BASE[i] = 0;
			}

		}

		/// <summary>
		/// Executes exactly one instruction and then, if allowed, enters one pending interrupt.
		/// Returns PC so the caller can track progress, and the caller stops when isQuit is set.
		/// </summary>
		public static UInt32 运行()
		{
			//是否需要自动增加指针
			bool isPCPlusPlus = true;

			//预取指令
			PC++;
			
			// PC was already incremented, so PC-1 is this opcode and PC points at its first
			// operand byte for the handler to consume.
			switch(ByteCodeList[PC-1])
			{
				case VIC.接口调用:    接口调用();         break;
				case VIC.设置堆栈:    设置堆栈();         break;
				case VIC.转移形参:    转移形参();         break;
				case VIC.跳转:        跳转();       isPCPlusPlus = false; break; 
				case VIC.函数调用:    函数调用();   isPCPlusPlus = false; break;
				case VIC.返回:        返回();       isPCPlusPlus = false; break;
				case VIC.中断返回:    中断返回();   isPCPlusPlus = false; break;
				case VIC.堆栈递增:    堆栈递增();         break;
				case VIC.堆栈递减:    堆栈递减();         break;
				case VIC.保护现场:    保护现场();         break;
				case VIC.恢复现场:    恢复现场();         break;
				case VIC.空指令:      空指令();           break;
				
				case VIC.关中断:      EA = false;         break;
				case VIC.开中断:      EA = true;          break;

				case VIC.出栈:        出栈();             break;
				case VIC.压栈:        压栈();             break;

				case VIC.SETA:        SETA();             break;
				case VIC.SETA_uint16:    SETA();             break;
				case VIC.SETA_uint32:   SETA();             break;
				case VIC.SETA_sint8:   SETA();             break;
				case VIC.SETA_sint16:   SETA();             break;
				case VIC.SETA_sint32:   SETA();          break;
				case VIC.指令地址:        指令地址();         break;
				case VIC.读取地址_local_uint32:        读取地址_local_uint32(); break;
				case VIC.肯定跳转: 肯定跳转_bool();    isPCPlusPlus = false; break;
				case VIC.否定跳转: 否定跳转_bool();    isPCPlusPlus = false; break;
				case VIC.跳转递减: 跳转递减_x();    isPCPlusPlus = false; break;

				// Absolute-address loads: a 2-byte operand gives the BASE address. Signed variants
				// sign-extend into A, while unsigned, CD and B variants zero-extend.
				case VIC.LoadU8:              A = Mem.Get_uint8 (ReadVarAddrValue());   break;
				case VIC.LoadCD:              A = Mem.Get_uint8 (ReadVarAddrValue());   break;
				case VIC.LoadB:               A = Mem.Get_uint8 (ReadVarAddrValue());    break;
				case VIC.LoadU16:             A = Mem.Get_uint16(ReadVarAddrValue());   break;
				case VIC.LoadU24:             A = Mem.Get_uint24(ReadVarAddrValue());   break;
				case VIC.LoadU32:             A = Mem.Get_uint32(ReadVarAddrValue());   break;
				case VIC.LoadS8:              A = Mem.Get_sint8 (ReadVarAddrValue());   break;
				case VIC.LoadS16:             A = Mem.Get_sint16(ReadVarAddrValue());   break;
				case VIC.LoadS24:             A = Mem.Get_sint24(ReadVarAddrValue());   break;
				case VIC.LoadS32:             A = Mem.Get_sint32(ReadVarAddrValue());   break;

				case VIC.LoadBU8:              B = Mem.Get_uint8 (ReadVarAddrValue());   break;
				case VIC.LoadBCD:              B = Mem.Get_uint8 (ReadVarAddrValue());   break;
				case VIC.LoadBB:               B = Mem.Get_uint8 (ReadVarAddrValue());   break;
				case VIC.LoadBU16:             B = Mem.Get_uint16(ReadVarAddrValue());   break;
				case VIC.LoadBU24:             B = Mem.Get_uint24(ReadVarAddrValue());   break;
				case VIC.LoadBU32:             B = Mem.Get_uint32(ReadVarAddrValue());   break;
				case VIC.LoadBS8:              B = Mem.Get_sint8 (ReadVarAddrValue());   break;
				case VIC.LoadBS16:             B = Mem.Get_sint16(ReadVarAddrValue());   break;
				case VIC.LoadBS24:             B = Mem.Get_sint24(ReadVarAddrValue());   break;
				case VIC.LoadBS32:             B = Mem.Get_sint32(ReadVarAddrValue());   break;

				// Stores write the low bytes of A. Signed and unsigned Set_* produce identical
				// bytes, so the variant only chooses the width.
				case VIC.StoreU8: Mem.Set_uint8 (ReadVarAddrValue(), A);   break;
				case VIC.StoreCD: Mem.Set_uint8 (ReadVarAddrValue(), A);   break;
				case VIC.StoreB: Mem.Set_uint8 (ReadVarAddrValue(), A);   break;
				case VIC.StoreU16: Mem.Set_uint16(ReadVarAddrValue(), A);  break;
				case VIC.StoreU24: Mem.Set_uint24(ReadVarAddrValue(), A);  break;
				case VIC.StoreU32: Mem.Set_uint32(ReadVarAddrValue(), A);  break;
				case VIC.StoreS8: Mem.Set_sint8 (ReadVarAddrValue(), A);   break;
				case VIC.StoreS16: Mem.Set_sint16(ReadVarAddrValue(), A);  break;
				case VIC.StoreS24: Mem.Set_sint24(ReadVarAddrValue(), A);  break;
				case VIC.StoreS32: Mem.Set_sint32(ReadVarAddrValue(), A);  break;
				
				// S variants add DP to the 2-byte operand, addressing a local in the current
				// frame. For example, operand 6 with DP 4000 reads BASE[4006].
				case VIC.LoadSU8: A = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadSCD: A = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadSB: A = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadSU16: A = Mem.Get_uint16(ReadVarAddrValue() + DP);  break;
				case VIC.LoadSU24: A = Mem.Get_uint24(ReadVarAddrValue() + DP);  break;
				case VIC.LoadSU32: A = Mem.Get_uint32(ReadVarAddrValue() + DP);  break;
				case VIC.LoadSS8: A = Mem.Get_sint8 (ReadVarAddrValue() + DP);  break;
				case VIC.LoadSS16: A = Mem.Get_sint16(ReadVarAddrValue() + DP);  break;
				case VIC.LoadSS24: A = Mem.Get_sint24(ReadVarAddrValue() + DP);  break;
				case VIC.LoadSS32: A = Mem.Get_sint32(ReadVarAddrValue() + DP);  break;

				case VIC.LoadBSU8: B = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadBSCD: B = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadBSB: B = Mem.Get_uint8 (ReadVarAddrValue() + DP);   break;
				case VIC.LoadBSU16: B = Mem.Get_uint16(ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSU24: B = Mem.Get_uint24(ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSU32: B = Mem.Get_uint32(ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSS8: B = Mem.Get_sint8 (ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSS16: B = Mem.Get_sint16(ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSS24: B = Mem.Get_sint24(ReadVarAddrValue() + DP);  break;
				case VIC.LoadBSS32: B = Mem.Get_sint32(ReadVarAddrValue() + DP);  break;

				case VIC.StoreSU8: Mem.Set_uint8 (ReadVarAddrValue() + DP, A);   break;
				case VIC.StoreSCD: Mem.Set_uint8 (ReadVarAddrValue() + DP, A);   break;
				case VIC.StoreSB: Mem.Set_uint8 (ReadVarAddrValue() + DP, A);   break;
				case VIC.StoreSU16: Mem.Set_uint16(ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSU24: Mem.Set_uint24(ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSU32: Mem.Set_uint32(ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSS8: Mem.Set_sint8 (ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSS16: Mem.Set_sint16(ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSS24: Mem.Set_sint24(ReadVarAddrValue() + DP, A);  break;
				case VIC.StoreSS32: Mem.Set_sint32(ReadVarAddrValue() + DP, A);  break;

				// SP is saved to or restored from a 16-bit local at DP+operand, so only SP values
				// up to 65535 round-trip.
				case VIC.获取栈顶指针: SP = (UInt32)Mem.Get_uint16(DP+ReadVarAddrValue());    break;
				case VIC.预置栈顶指针: Mem.Set_uint16(DP+ReadVarAddrValue(), SP);     break;

				// Jumps to an address held in a local, read with the same width as inline jump
				// targets. Only one branch matches, so the 2-byte operand is consumed once.
				case VIC.跳转地址:     if(COM.GotoByteNumber == 2)PC = (UInt32)Mem.Get_uint16(DP+ReadVarAddrValue());
									   if(COM.GotoByteNumber == 3)PC = (UInt32)Mem.Get_uint24(DP+ReadVarAddrValue());
									   if(COM.GotoByteNumber == 4)PC = (UInt32)Mem.Get_uint32(DP+ReadVarAddrValue()); 
									   isPCPlusPlus = false; break;

				case VIC.LoadCode8:              A = Mem.GetCode_uint8 ((UInt32)B);   break;
				case VIC.LoadCode16:             A = Mem.GetCode_uint16((UInt32)B);   break;
				case VIC.LoadCode24:            A = Mem.GetCode_uint24((UInt32)B);   break;
				case VIC.LoadCode32:              A = Mem.GetCode_uint32((UInt32)B);   break;
				case VIC.LoadBase8:              A = Mem.Get_uint8 ((UInt32)B);   break;
				case VIC.LoadBase16:              A = Mem.Get_uint16((UInt32)B);   break;
				case VIC.LoadBase24:            A = Mem.Get_uint24((UInt32)B);   break;
				case VIC.LoadBase32:             A = Mem.Get_uint32((UInt32)B);   break;

				case VIC.StoreBase8:              Mem.Set_uint8 ((UInt32)B, A);   break;
				case VIC.StoreBase16:              Mem.Set_uint16((UInt32)B, A);   break;
				case VIC.StoreBase24:            Mem.Set_uint24((UInt32)B, A);   break;
				case VIC.StoreBase32:             Mem.Set_uint32((UInt32)B, A);   break;

				// Appends A to the outgoing frame at TDP and advances TDP by the width written.
				// For example, a U16 at TDP 300 fills 300–301 and leaves TDP 302.
				case VIC.StoreTDP_U8:    Mem.Set_uint8 (TDP, A);    TDP += 1;   break;
				case VIC.StoreTDP_CD:    Mem.Set_uint8 (TDP, A);    TDP += 1;   break;
				case VIC.StoreTDP_B:     Mem.Set_uint8 (TDP, A);    TDP += 1;   break;
				case VIC.StoreTDP_U16:   Mem.Set_uint16(TDP, A);    TDP += 2;   break;
				case VIC.StoreTDP_U24:   Mem.Set_uint24(TDP, A);    TDP += 3;   break;
				case VIC.StoreTDP_U32:   Mem.Set_uint32(TDP, A);    TDP += 4;   break;
				case VIC.StoreTDP_S8:    Mem.Set_uint8 (TDP, A);    TDP += 1;   break;
				case VIC.StoreTDP_S16:   Mem.Set_uint16(TDP, A);    TDP += 2;   break;
				case VIC.StoreTDP_S24:   Mem.Set_uint24(TDP, A);    TDP += 3;   break;
				case VIC.StoreTDP_S32:   Mem.Set_uint32(TDP, A);    TDP += 4;   break;

				// Address arithmetic on A: 地址偏移 adds B times a 2-byte element size, and 结构偏移 adds
				// a 2-byte field offset.
				case VIC.地址偏移_uintx_uintx_uintx:            地址偏移_uintx_uintx_uintx(); break;
				case VIC.结构偏移_uintx_uintx:            结构偏移_uintx_uintx();  break;

				// Sign-extend the low 8/16/24/32 bits already in A.
				case VIC.读系统量_sint8:           读系统量_sint8();        break;
				case VIC.读系统量_sint16:          读系统量_sint16();       break;
				case VIC.读系统量_sint24:          读系统量_sint24();       break;
				case VIC.读系统量_sint32:          读系统量_sint32();       break;
				case VIC.非_bool_bool:             非_bool_bool();          break;
				case VIC.与_bool_bool_bool:        与_bool_bool_bool();     break;
				case VIC.或_bool_bool_bool:        或_bool_bool_bool();     break;

				// Widening from unsigned masks A down to the source width, and narrowing to signed
				// masks and then sign-extends.
				case VIC.强制转换_uint8_uint16:    强制转换_uint8_uint16();       break;
				case VIC.强制转换_uint8_uint32:    强制转换_uint8_uint32();       break;
				case VIC.强制转换_uint16_uint32:   强制转换_uint16_uint32();       break;
				case VIC.强制转换_sint8_sint16:    强制转换_sint8_sint16();       break;
				case VIC.强制转换_sint8_sint32:    强制转换_sint8_sint32();       break;
				case VIC.强制转换_sint16_sint32:   强制转换_sint16_sint32();       break;
				case VIC.强制转换_sint8_uint8:     强制转换_sint8_uint8();       break;
				case VIC.强制转换_sint16_uint16:   强制转换_sint16_uint16();       break;
				case VIC.强制转换_sint24_uint24:   强制转换_sint24_uint24();       break;
				case VIC.强制转换_sint32_uint32:   强制转换_sint32_uint32();       break;

				case VIC.强制转换_uint8_sint8:   强制转换_uint8_sint8();       break;
				case VIC.强制转换_uint16_sint16:   强制转换_uint16_sint16();       break;
				case VIC.强制转换_uint32_sint32:   强制转换_uint32_sint32();       break;


				case VIC.隐式转换_sint16_sint8:    隐式转换_sint16_sint8();       break;
				case VIC.隐式转换_sint32_sint8:    隐式转换_sint32_sint8();       break;
				case VIC.隐式转换_sint32_sint16:   隐式转换_sint32_sint16();       break;

				// Negation works modulo the width and is then sign-extended, so negating the
				// minimum value returns it unchanged, e.g. sint8 -128 stays -128.
				case VIC.取负_sint8_sint8:         取负_sint8_sint8();            break;
				case VIC.取负_sint16_sint16:       取负_sint16_sint16();           break;
				case VIC.取负_sint24_sint24:       取负_sint24_sint24();           break;
				case VIC.取负_sint32_sint32:       取负_sint32_sint32();           break;
				case VIC.取绝对值_x_x:             取绝对值_x_x();                break;

				// Every binary arithmetic op computes A op B in 64 bits and then truncates to the
				// result width. Signed forms also sign-extend the truncated value.
				case VIC.加_uint8_uint8_uint8:     加_uint8_uint8_uint8();        break;
				case VIC.加_uint16_uint16_uint16:     加_uint16_uint16_uint16();  break;
				case VIC.加_uint24_uint24_uint24:     加_uint24_uint24_uint24();  break;
				case VIC.加_uint32_uint32_uint32:     加_uint32_uint32_uint32();  break;

				case VIC.加_sint8_sint8_sint8:     加_sint8_sint8_sint8();        break;
				case VIC.加_sint16_sint16_sint16:     加_sint16_sint16_sint16();  break;
				case VIC.加_sint24_sint24_sint24:     加_sint24_sint24_sint24();  break;
				case VIC.加_sint32_sint32_sint32:     加_sint32_sint32_sint32();  break;

				case VIC.减_uint8_uint8_uint8:     减_uint8_uint8_uint8();        break;
				case VIC.减_uint16_uint16_uint16:    减_uint16_uint16_uint16();       break;
				case VIC.减_uint24_uint24_uint24:    减_uint24_uint24_uint24();       break;
				case VIC.减_uint32_uint32_uint32:    减_uint32_uint32_uint32();       break;

				case VIC.减_sint8_sint8_sint8:     减_sint8_sint8_sint8();        break;
				case VIC.减_sint16_sint16_sint16:    减_sint16_sint16_sint16();       break;
				case VIC.减_sint24_sint24_sint24:    减_sint24_sint24_sint24();       break;
				case VIC.减_sint32_sint32_sint32:    减_sint32_sint32_sint32();       break;

				case VIC.乘_uint8_uint8_uint8:     乘_uint8_uint8_uint8();        break;
				case VIC.乘_uint16_uint16_uint16:     乘_uint16_uint16_uint16();  break;
				case VIC.乘_uint24_uint24_uint24:     乘_uint24_uint24_uint24();  break;
				case VIC.乘_uint32_uint32_uint32:     乘_uint32_uint32_uint32();  break;

				case VIC.乘_sint8_sint8_sint8:     乘_sint8_sint8_sint8();        break;
				case VIC.乘_sint16_sint16_sint16:     乘_sint16_sint16_sint16();  break;
				case VIC.乘_sint24_sint24_sint24:     乘_sint24_sint24_sint24();  break;
				case VIC.乘_sint32_sint32_sint32:     乘_sint32_sint32_sint32();  break;

				// Division and remainder use Int64 operators, so B == 0 throws
				// DivideByZeroException and halts the step.
				case VIC.除_uint8_uint8_uint8:     除_uint8_uint8_uint8();        break;
				case VIC.除_uint16_uint16_uint16:     除_uint16_uint16_uint16();  break;
				case VIC.除_uint24_uint24_uint24:     除_uint24_uint24_uint24();  break;
				case VIC.除_uint32_uint32_uint32:     除_uint32_uint32_uint32();  break;

				case VIC.除_sint8_sint8_sint8:     除_sint8_sint8_sint8();        break;
				case VIC.除_sint16_sint16_sint16:     除_sint16_sint16_sint16();  break;
				case VIC.除_sint24_sint24_sint24:     除_sint24_sint24_sint24();  break;
				case VIC.除_sint32_sint32_sint32:     除_sint32_sint32_sint32();  break;

				case VIC.余_uint8_uint8_uint8:     余_uint8_uint8_uint8();        break;
				case VIC.余_uint16_uint16_uint16:     余_uint16_uint16_uint16();  break;
				case VIC.余_uint24_uint24_uint24:     余_uint24_uint24_uint24();  break;
				case VIC.余_uint32_uint32_uint32:     余_uint32_uint32_uint32();  break;

				case VIC.余_sint8_sint8_sint8:     余_sint8_sint8_sint8();        break;
				case VIC.余_sint16_sint16_sint16:     余_sint16_sint16_sint16();  break;
				case VIC.余_sint24_sint24_sint24:     余_sint24_sint24_sint24();  break;
				case VIC.余_sint32_sint32_sint32:     余_sint32_sint32_sint32();  break;

				// Loads leave unsigned values non-negative and signed values sign-extended, so one
				// signed Int64 comparison serves both opcode forms. The result is 1 or 0 in A.
				case VIC.大于_bool_x_x:      
				case VIC.大于_bool_sintx_sintx:       
				                 大于_bool_x_x();         break;
				case VIC.小于_bool_x_x:      
				case VIC.小于_bool_sintx_sintx:       
				                 小于_bool_x_x();          break;
				case VIC.大于等于_bool_x_x:  
				case VIC.大于等于_bool_sintx_sintx:   
				                 大于等于_bool_x_x();     break;
				case VIC.小于等于_bool_x_x:  
				case VIC.小于等于_bool_sintx_sintx:   
				                 小于等于_bool_x_x();     break;
				case VIC.等于_bool_x_x:      
				case VIC.等于_bool_sintx_sintx:       
				                 等于_bool_x_x();         break;
				case VIC.不等于_bool_x_x:    
				case VIC.不等于_bool_sintx_sintx:     
				                 不等于_bool_x_x();       break;

				// Bitwise NOT by XOR with the width mask. A must already fit the width for the
				// result to stay in range.
				case VIC.取反_bit_bit:            取反_bit_bit();                break;
				case VIC.取反_uint8_uint8:        取反_uint8_uint8();            break;
				case VIC.取反_uint16_uint16:       取反_uint16_uint16();            break;
				case VIC.取反_uint24_uint24:       取反_uint24_uint24();            break;
				case VIC.取反_uint32_uint32:       取反_uint32_uint32();            break;

				case VIC.与_x_x_x:                与_x_x_x();                    break;
				case VIC.或_x_x_x:                或_x_x_x();                     break;
				case VIC.异或_x_x_x:              异或_x_x_x();                   break;

				// Left shifts go through UInt64 and are masked to the width afterwards, so bits
				// shifted past the width are dropped.
				case VIC.补0左移_uint8_uint8_uint8:     补0左移_uint8_uint8_uint8();          break;
				case VIC.补0左移_uint16_uint16_uint8:    补0左移_uint16_uint16_uint8();         break;
				case VIC.补0左移_uint24_uint24_uint8:    补0左移_uint24_uint24_uint8();         break;
				case VIC.补0左移_uint32_uint32_uint8:    补0左移_uint32_uint32_uint8();         break;

				// Logical right shift: converting to UInt64 first makes a negative A shift in
				// zeros from bit 63 instead of copies of the sign bit.
				case VIC.补0右移_x_x_x:           补0右移_x_x_x();               break;

				// Extract a field: a 1-byte operand gives the bit position, and A is shifted right
				// and masked. For example, A=0xABCD with position 8 in 读取分量_uint8_uint16 yields
				// 0xAB.
				case VIC.读取分量_bit_uint8:     读取分量_bit_uint8();          break;
				case VIC.读取分量_bit_uint16:     读取分量_bit_uint16();          break;
				case VIC.读取分量_bit_uint32:     读取分量_bit_uint32();          break;
				case VIC.读取分量_uint8_uint32:   读取分量_uint8_uint32();        break;
				case VIC.读取分量_uint8_uint16:   读取分量_uint8_uint16();        break;
				case VIC.读取分量_uint16_uint32:  读取分量_uint16_uint32();       break;

				// Insert a field into A at the 1-byte bit position, taking the new value from B.
				case VIC.写入分量_uint8_uint8_bit:     写入分量_uint8_uint8_bit();     break;
				case VIC.写入分量_uint16_uint16_bit:    写入分量_uint16_uint16_bit();    break;
				case VIC.写入分量_uint32_uint32_bit:    写入分量_uint32_uint32_bit();    break;
				case VIC.写入分量_uint16_uint16_uint8:   写入分量_uint16_uint16_uint8();   break;
				case VIC.写入分量_uint32_uint32_uint16:   写入分量_uint32_uint32_uint16();  break;
				case VIC.写入分量_uint32_uint32_uint8:   写入分量_uint32_uint32_uint8();   break;

				// The message reports PC (one past the opcode), the byte before the opcode, and
				// the opcode itself.
				default:
				    throw new Exception("<VM运行> 未知的虚拟机指令: ADDR:" + PC + "(0x" + PC.ToString("X") + ")" + "   Pins:" + ByteCodeList[PC-2] + " Ins:" + ByteCodeList[PC-1]);
			}
			
			//自动响应中断
			if(EA && !isInterrupt && InterruptReadIndex != InterruptAddIndex)
			{
				// Set before jumping so no second interrupt is entered until 中断返回 clears it.
				isInterrupt = true;
				UInt32 RePC = PC;

				//压栈
				for(int i=0; i<COM.GotoByteNumber ; i++)
				{
					// Pushes the address of the next instruction, low byte first at the highest
					// address, in the same layout 函数调用 uses, so 中断返回 can pop it like a normal
					// return.
					BASE[SP] = (Byte)(RePC%256);
					SP--;
					RePC /= 256; 
				}

				// The queued value is an entry number, not an address. With COM.GotoByteNumber =
				// 2, entry 5 gives PC = 5 × 3 = 15.
				UInt32 IntFunctionCallAddr = InterruptList[InterruptReadIndex];
				PC = IntFunctionCallAddr * (1 + COM.GotoByteNumber);

				VarInterruptIndex = InterruptReadIndex;

				// Consumes the slot and wraps at 2000. VarInterruptIndex keeps the old slot for
				// 转移形参.
				InterruptReadIndex++;
				if(InterruptReadIndex == InterruptLength)InterruptReadIndex = 0;
			}

			return PC;
		}

		/// <summary>
		/// Queues an interrupt entry number. Any parameters for it must already have been added,
		/// because they are stored in the slot at the current InterruptAddIndex.
		/// </summary>
		public static void 添加中断事件(int Addr)
		{
            InterruptList[InterruptAddIndex] = (UInt32)Addr;
			InterruptAddIndex++;
			if(InterruptAddIndex == InterruptLength)InterruptAddIndex = 0;
		}

		/// <summary>
		/// Must be called before adding each event's parameters, since 添加中断事件 does not reset the
		/// offset.
		/// </summary>
		public static void 清空系统参数()
		{
			AVMParamNumber = 0;
		}

		/// <summary>
		/// Appends a signed 32-bit parameter little-endian to the slot the next 添加中断事件 will fill.
		/// </summary>
		public static void 添加系统参数_int(Int32 Data)
		{
            UInt64 Dat;
            if (Data < 0)
            {
                // Forms the 32-bit two's complement of a negative value. For -1: magnitude 1, XOR
                // gives 0xFFFFFFFE, plus 1 gives 0xFFFFFFFF, stored as FF FF FF FF.
                Dat = (UInt64)(0 - Data);
                Dat = Dat ^ 0xFFFFFFFF;//-Data
                Dat += 1;
            }
            else
            {
                Dat = (UInt64)Data;
            }
            
            AVMParam[InterruptAddIndex][AVMParamNumber  ] = (Byte)( Dat%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+1] = (Byte)( Dat/256%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+2] = (Byte)( Dat/256/256%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+3] = (Byte)( Dat/256/256/256%256 );
			AVMParamNumber+=4;
		}
		/// <summary>
		/// Same layout as 添加系统参数_int for an unsigned value. For example, 0x12345678 is stored as 78
		/// 56 34 12.
		/// </summary>
		public static void 添加系统参数_uint(UInt32 Data)
		{
            AVMParam[InterruptAddIndex][AVMParamNumber  ] = (Byte)( Data%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+1] = (Byte)( Data/256%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+2] = (Byte)( Data/256/256%256 );
            AVMParam[InterruptAddIndex][AVMParamNumber+3] = (Byte)( Data/256/256/256%256 );
			AVMParamNumber+=4;
		}

		/// <summary>
		/// Reads a 4-byte little-endian operand and advances PC past it. ReadConstValue is
		/// identical.
		/// </summary>
		public static UInt32 ReadInterfaceValue()
		{
			UInt32 Value = 0;
			UInt64 Exp = 1;

			for(int i=0; i<4 ; i++)
			{
                Value += (UInt32)( Exp * ByteCodeList[PC] );
				Exp *= 256;
				PC++;
			}
			
            return Value;
		}
		public static UInt32 ReadConstValue()
		{
			UInt32 Value = 0;
			UInt64 Exp = 1;

			for(int i=0; i<4 ; i++)
			{
			    Value += (UInt32)(Exp * ByteCodeList[PC]);
				Exp *= 256;
				PC++;
			}
			
			return Value;
		}
		/// <summary>
		/// Reads a jump or call target whose width is COM.GotoByteNumber bytes.
		/// </summary>
		public static UInt32 ReadInsAddrValue()
		{
			UInt32 Value = 0;
			UInt64 Exp = 1;

			for(int i=0; i<COM.GotoByteNumber ; i++)
			{
			    Value += (UInt32)(Exp * ByteCodeList[PC]);
				Exp *= 256;
				PC++;
			}
			
			return Value;
		}
		/// <summary>
		/// Reads a single-byte operand, used as a bit position by the 读取分量/写入分量 handlers.
		/// </summary>
		public static UInt32 ReadSubValueValue()
		{
			UInt32 Value = 0;
			UInt64 Exp = 1;

			for(int i=0; i<1 ; i++)
			{
                Value += (UInt32)(Exp * ByteCodeList[PC]);
				Exp *= 256;
				PC++;
			}
			
			return Value;
		}
		/// <summary>
		/// Reads a 2-byte little-endian operand, used for addresses, offsets, sizes and counts. For
		/// example, bytes 34 12 give 0x1234.
		/// </summary>
		public static UInt32 ReadVarAddrValue()
		{
			UInt32 Value = 0;
			UInt64 Exp = 1;

			for(int i=0; i<2 ; i++)
			{
			    Value += (UInt32)(Exp * ByteCodeList[PC]);
				Exp *= 256;
				PC++;
			}
			
			return Value;
		}

		/// <summary>
		/// Sets the frame base to an absolute 2-byte address.
		/// </summary>
		static void 设置堆栈()
		{
			DP = ReadVarAddrValue();             //读取目标地址;
		}

		/// <summary>
		/// Opens an outgoing frame at DP+operand above the caller's locals. StoreTDP_* then fill
		/// it, and 函数调用 or 接口调用 makes it the new DP.
		/// </summary>
		static void 堆栈递增()
		{
			//读取目标地址
			TTDP = DP + ReadVarAddrValue() ; 
			TDP  = TTDP;
		}

		/// <summary>
		/// Moves the frame base back down by the operand.
		/// </summary>
		static void 堆栈递减()
		{
			DP -= ReadVarAddrValue();             //读取目标地址;
		}

		/// <summary>
		/// Copies the served interrupt's parameter bytes, as many as the operand says, into the
		/// current frame starting at DP. Counts above 40 run past the parameter buffer.
		/// </summary>
		static void 转移形参()
		{
			//读取第几个参数到指定位置
			uint Count = ReadVarAddrValue();

			for(uint i=0; i<Count ; i++)
			{
				BASE[DP + i] = AVMParam[VarInterruptIndex][i];
			}
		}

		/// <summary>
		/// Unconditional jump to an inline absolute target.
		/// </summary>
		static void 跳转()
		{
			//读取目标地址
			PC = ReadInsAddrValue() ; 
		}

		/// <summary>
		/// Makes the prepared frame current so the interface code sees its arguments at DP, then
		/// hands over a 4-byte interface number.
		/// </summary>
		static void 接口调用()
		{
			//取得接口编号
			DP = TTDP;
			n_Interface.Interface.Deal(ReadInterfaceValue() ); 
		}

		/// <summary>
		/// Switches DP to the prepared frame, pushes the return address, then jumps.
		/// </summary>
		static void 函数调用()
		{
			// 使用绝对地址压栈
			DP = TTDP;
			// The target operand has not been read yet, so the return address is computed as PC
			// plus its width, i.e. the instruction after the call.
			long RePC = PC + COM.GotoByteNumber;

			for(int i=0; i<COM.GotoByteNumber ; i++)
			{
				BASE[SP] = (Byte)(RePC%256);
				SP--;
				RePC /= 256; 
			}

			PC = ReadInsAddrValue() ; 
		}

		static void 返回()
		{
			// With the stack empty (SP at its reset value) the program ends instead of popping a
			// return address.
			if(SP>=BASE_LENGTH-1)
			{
				isQuit = true;
				return;
			}

			UInt32 RePC = 0;

			// Pops the most significant byte first, because the push stored it at the lowest
			// address. For example, 0x1234 pushed from SP 4999 is rebuilt as 0x12 and then 0x1234.
			for(int i=0; i<COM.GotoByteNumber ; i++)
			{
				SP++;
				RePC*=256;
				RePC+=BASE[SP];
			}

			//跳转;
			PC = RePC ; 

		}

		/// <summary>
		/// Ends an interrupt: clears isInterrupt and re-enables EA on both paths, then pops the
		/// return PC pushed when the interrupt was entered.
		/// </summary>
		static void 中断返回()
		{
			isInterrupt = false;

			if(SP>=BASE_LENGTH-1)
			{
				isQuit = true;
				EA = true ;
				return;
			}

			UInt32 RePC = 0;

			for(int i=0; i<COM.GotoByteNumber ; i++)
			{
				SP++;
				RePC*=256;
				RePC+=BASE[SP];
			}

			//跳转;
			PC = RePC ; 
			EA = true ;

		}

		/// <summary>
		/// Saves the frame registers and A and B into the single I_* slot, then moves DP to a fixed
		/// area so the handler does not overwrite the interrupted code's frame.
		/// </summary>
		static void 保护现场()
		{
			I_DP = DP;
			I_TDP = TDP; 
			I_TTDP = TTDP;
			I_A = A ;
			I_B = B ;
			// DP = 4000, which is 1000 bytes below the end of BASE where the return stack starts
			// at 4999.
			DP = BASE_LENGTH - 1000 ;
		}

		static void 恢复现场()
		{
			DP = I_DP ;
			TDP = I_TDP ;
			TTDP = I_TTDP ;
			A = I_A ;
			B = I_B ;
		}

		/// <summary>
		/// Restores DP pushed by 压栈. The high byte is read first because it sits at the lower
		/// address.
		/// </summary>
		static void 出栈()
		{
			//从栈中读出刚才的DP

			SP++;
			DP = 256u * BASE[SP];
			SP++;
			DP += BASE[SP];
		}

		/// <summary>
		/// Pushes only the low 16 bits of DP onto the return stack, low byte at the higher address.
		/// </summary>
		static void 压栈()
		{
			//把DP压入栈;
			BASE[SP] = (byte)(DP%256);
			SP--;
			BASE[SP] = (byte)(DP/256);
			SP--;
		}

		static void 空指令() 
		{
		}

		/// <summary>
		/// All SETA variants share this handler: A gets the raw 4-byte operand with no sign
		/// extension.
		/// </summary>
		static void SETA()
		{
			A = ReadConstValue();
		}

		static void 指令地址()
		{
			A = ReadInsAddrValue();
		}

		/// <summary>
		/// Leaves in A the absolute BASE address of a local, for use with the LoadBase/StoreBase
		/// forms.
		/// </summary>
		static void 读取地址_local_uint32()
		{
			//读取局部变量地址
			A = DP + ReadConstValue() ;             
		}

		/// <summary>
		/// Branches only when A is exactly 1. Otherwise PC skips the unread target operand so
		/// execution continues after the instruction.
		/// </summary>
		static void 肯定跳转_bool()
		{
		    if (A == 1)
		    {
		        PC = ReadInsAddrValue();
		    }
		    else
			{
				PC += COM.GotoByteNumber;
			}
		}

		static void 否定跳转_bool()
		{
		    if (A == 0)
		    {
		        PC = ReadInsAddrValue();
		    }
		    else
			{
				PC += COM.GotoByteNumber;
			}
		}

		/// <summary>
		/// Loop step: jumps when A reaches 0, otherwise decrements A and falls through.
		/// </summary>
		static void 跳转递减_x()
		{
		    if (A == 0)
		    {
		        PC = ReadInsAddrValue();
		    }
			else
			{
				A--;
				PC += COM.GotoByteNumber;
			}
		}


		static void 读系统量_sint8()
		{
			if((A & 0x80) != 0)
			{
				// Two's complement decode. For example, A=0xFE gives (0x01)+1 = 2, so A becomes
				// -2. Bits above the width must be zero beforehand.
				A = 0-( ( A ^ 0xFF ) + 1);
			}
		}

		static void 读系统量_sint16()
		{
			if((A & 0x8000) != 0)
			{
				A = 0-( ( A ^ 0xFFFF ) + 1);
			}
		}

		static void 读系统量_sint24()
		{
			if((A & 0x800000) != 0)
			{
				A = 0-( ( A ^ 0xFFFFFF ) + 1);
			}
		}

		static void 读系统量_sint32()
		{
			if((A & 0x80000000) != 0)
			{
				A = 0-( ( A ^ 0xFFFFFFFF ) + 1);
			}
		}

		static void 非_bool_bool()
		{
		    if (A == 0)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 与_bool_bool_bool()
		{
		    if (A != 0 && B != 0)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 或_bool_bool_bool()
		{
		    if (A != 0 || B != 0)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		/// <summary>
		/// Masks A to the source width. Already-masked unsigned values pass through unchanged.
		/// </summary>
		static void 强制转换_uint8_uint16()
		{
			A &= 0xFF;
		}

		static void 强制转换_uint8_uint32()
		{
			A &= 0xFF;
		}

		static void 强制转换_uint16_uint32()
		{
			A &= 0xFFFF;
		}

		/// <summary>
		/// Masks first so stray high bits cannot corrupt the sign test in 读系统量_sint8.
		/// </summary>
		static void 强制转换_sint8_sint16()
		{
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 强制转换_sint8_sint32()
		{
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 强制转换_sint16_sint32()
		{
			A &= 0xFFFF;
			读系统量_sint16();
		}

		/// <summary>
		/// No mask is applied here; only the sign test on bit 7 decides the result.
		/// </summary>
		static void 强制转换_sint8_uint8()
		{
			读系统量_sint8();
		}

		static void 强制转换_sint16_uint16()
		{
			读系统量_sint16();
		}

		static void 强制转换_sint24_uint24()
		{
			读系统量_sint24();
		}

		static void 强制转换_sint32_uint32()
		{
			读系统量_sint32();
		}

		static void 强制转换_uint8_sint8()
		{
			A &= 0xFF;
		}

		static void 强制转换_uint16_sint16()
		{
			A &= 0xFFFF;
		}

		static void 强制转换_uint32_sint32()
		{
			A &= 0xFFFFFFFF;
		}

		static void 隐式转换_sint16_sint8()
		{
			A &= 0xFF;
			读系统量_sint8();
		}


		static void 隐式转换_sint32_sint8()
		{
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 隐式转换_sint32_sint16()
		{
			A &= 0xFFFF;
			读系统量_sint16();
		}

		/// <summary>
		/// Example: A=5 gives -5, masked to 0xFB, then sign-extended back to -5.
		/// </summary>
		static void 取负_sint8_sint8()
		{
			A = 0 - A;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 取负_sint16_sint16()
		{
			A = 0 - A;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 取负_sint24_sint24()
		{
			A = 0 - A;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 取负_sint32_sint32()
		{
			A = 0 - A;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}


		/// <summary>
		/// Works on the full Int64 value without masking.
		/// </summary>
		static void 取绝对值_x_x()
		{
		    if (A < 0)
		    {
		        A = 0 - A;
		    }
		}

		static void 加_uint8_uint8_uint8()
		{
			A += B;
			A &= 0xFF;
		}

		static void 加_uint16_uint16_uint16()
		{
			A += B;
			A &= 0xFFFF;
		}

		static void 加_uint24_uint24_uint24()
		{
			A += B;
			A &= 0xFFFFFF;
		}

		static void 加_uint32_uint32_uint32()
		{
			A += B;
			A &= 0xFFFFFFFF;
		}

		/// <summary>
		/// Example: 100 + 50 = 150 = 0x96. The sign bit is set, so the result wraps to -106.
		/// </summary>
		static void 加_sint8_sint8_sint8()
		{
			A += B;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 加_sint16_sint16_sint16()
		{
			A += B;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 加_sint24_sint24_sint24()
		{
			A += B;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 加_sint32_sint32_sint32()
		{
			A += B;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}

		static void 减_uint8_uint8_uint8()
		{
			A -= B;
			A &= 0xFF;
		}

		static void 减_uint16_uint16_uint16()
		{
			A -= B;
			A &= 0xFFFF;
		}

		static void 减_uint24_uint24_uint24()
		{
			A -= B;
			A &= 0xFFFFFF;
		}

		static void 减_uint32_uint32_uint32()
		{
			A -= B;
			A &= 0xFFFFFFFF;
		}

		static void 减_sint8_sint8_sint8()
		{
			A -= B;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 减_sint16_sint16_sint16()
		{
			A -= B;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 减_sint24_sint24_sint24()
		{
			A -= B;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 减_sint32_sint32_sint32()
		{
			A -= B;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}

		static void 乘_uint8_uint8_uint8()
		{
			A *= B;
			A &= 0xFF;
		}

		static void 乘_uint16_uint16_uint16()
		{
			A *= B;
			A &= 0xFFFF;
		}

		static void 乘_uint24_uint24_uint24()
		{
			A *= B;
			A &= 0xFFFFFF;
		}

		static void 乘_uint32_uint32_uint32()
		{
			A *= B;
			A &= 0xFFFFFFFF;
		}

		static void 乘_sint8_sint8_sint8()
		{
			A *= B;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 乘_sint16_sint16_sint16()
		{
			A *= B;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 乘_sint24_sint24_sint24()
		{
			A *= B;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 乘_sint32_sint32_sint32()
		{
			A *= B;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}

		/// <summary>
		/// Int64 division truncates toward zero before masking, so a signed quotient like -7/2
		/// becomes -3.
		/// </summary>
		static void 除_uint8_uint8_uint8()
		{
			A /= B;
			A &= 0xFF;
		}

		static void 除_uint16_uint16_uint16()
		{
			A /= B;
			A &= 0xFFFF;
		}

		static void 除_uint24_uint24_uint24()
		{
			A /= B;
			A &= 0xFFFFFF;
		}

		static void 除_uint32_uint32_uint32()
		{
			A /= B;
			A &= 0xFFFFFFFF;
		}

		static void 除_sint8_sint8_sint8()
		{
			A /= B;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 除_sint16_sint16_sint16()
		{
			A /= B;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 除_sint24_sint24_sint24()
		{
			A /= B;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 除_sint32_sint32_sint32()
		{
			A /= B;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}

		static void 余_uint8_uint8_uint8()
		{
			A %= B;
			A &= 0xFF;
		}

		static void 余_uint16_uint16_uint16()
		{
			A %= B;
			A &= 0xFFFF;
		}

		static void 余_uint24_uint24_uint24()
		{
			A %= B;
			A &= 0xFFFFFF;
		}

		static void 余_uint32_uint32_uint32()
		{
			A %= B;
			A &= 0xFFFFFFFF;
		}

		static void 余_sint8_sint8_sint8()
		{
			A %= B;
			A &= 0xFF;
			读系统量_sint8();
		}

		static void 余_sint16_sint16_sint16()
		{
			A %= B;
			A &= 0xFFFF;
			读系统量_sint16();
		}

		static void 余_sint24_sint24_sint24()
		{
			A %= B;
			A &= 0xFFFFFF;
			读系统量_sint24();
		}

		static void 余_sint32_sint32_sint32()
		{
			A %= B;
			A &= 0xFFFFFFFF;
			读系统量_sint32();
		}

		/// <summary>
		/// Signed Int64 comparison; see the shared dispatch cases in 运行.
		/// </summary>
		static void 大于_bool_x_x()
		{
		    if (A > B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 大于等于_bool_x_x()
		{
		    if (A >= B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 小于_bool_x_x()
		{
		    if (A < B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 小于等于_bool_x_x()
		{
		    if (A <= B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 等于_bool_x_x()
		{
		    if (A == B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		static void 不等于_bool_x_x()
		{
		    if (A != B)
		    {
		        A = 1;
		    }
		    else
			{
				A = 0;
			}
		}

		/// <summary>
		/// Flips only bit 0, for single-bit values.
		/// </summary>
		static void 取反_bit_bit()
		{
			A ^= 1;
		}

		static void 取反_uint8_uint8()
		{
			A ^= 0xFF;
		}

		static void 取反_uint16_uint16()
		{
			A ^= 0xFFFF;
		}

		static void 取反_uint24_uint24()
		{
			A ^= 0xFFFFFF;
		}

		static void 取反_uint32_uint32()
		{
			A ^= 0xFFFFFFFF;
		}

		static void 与_x_x_x()
		{
			A &= B;
		}

		static void 或_x_x_x()
		{
			A |= B;
		}

		static void 异或_x_x_x()
		{
			A ^= B;
		}

		/// <summary>
		/// B gives the shift count. C# uses only its low 6 bits for a 64-bit shift.
		/// </summary>
		static void 补0右移_x_x_x()
		{
			int i = (int)B;
			UInt64 AA = (UInt64)A;
			AA >>= i;
			A = (Int64)AA;
		}

		/// <summary>
		/// Example: 0x81 &lt;&lt; 1 = 0x102, masked to 0x02.
		/// </summary>
		static void 补0左移_uint8_uint8_uint8()
		{
			int i = (int)B;
			UInt64 AA = (UInt64)A;
			AA <<= i;
			A = (Int64)AA;
			A&=0xFF;
		}

		static void 补0左移_uint16_uint16_uint8()
		{
			int i = (int)B;
			UInt64 AA = (UInt64)A;
			AA <<= i;
			A = (Int64)AA;
			A&=0xFFFF;
		}

		static void 补0左移_uint24_uint24_uint8()
		{
			int i = (int)B;
			UInt64 AA = (UInt64)A;
			AA <<= i;
			A = (Int64)AA;
			A&=0xFFFFFF;
		}

		static void 补0左移_uint32_uint32_uint8()
		{
			int i = (int)B;
			UInt64 AA = (UInt64)A;
			AA <<= i;
			A = (Int64)AA;
			A&=0xFFFFFFFF;
		}

		/// <summary>
		/// Returns bit num of A as 0 or 1.
		/// </summary>
		static void 读取分量_bit_uint8()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0x1;
		}

		static void 读取分量_bit_uint16()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0x1;
		}

		static void 读取分量_bit_uint32()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0x1;
		}

		static void 读取分量_uint8_uint32()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0xFF;
		}

		static void 读取分量_uint8_uint16()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0xFF;
		}

		static void 读取分量_uint16_uint32()
		{
			Int32 num=(int)ReadSubValueValue();
			A >>= num;
			A &= 0xFFFF;
		}

		/// <summary>
		/// tem0 selects the bit and tem1 is its inverse within the width. B == 0 clears the bit;
		/// any other B sets it.
		/// </summary>
		static void 写入分量_uint8_uint8_bit()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = ( 1 << num) & 0xFF ;
			Int64 tem1 = tem0 ^ 0xFF ;
			
			if(B==0)
			{
				A &= tem1;
			}
			else
			{
				A |= tem0;
			}
		}

		static void 写入分量_uint16_uint16_bit()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = ( 1 << num) & 0xFFFF ;
			Int64 tem1 = tem0 ^ 0xFFFF ;
			
			if(B==0)
			{
				A &= tem1;
			}
			else
			{
				A |= tem0;
			}
		}

		static void 写入分量_uint32_uint32_bit()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = ( 1 << num) & 0xFFFFFFFF ;
			Int64 tem1 = tem0 ^ 0xFFFFFFFF ;
			
			if(B==0)
			{
				A &= tem1;
			}
			else
			{
				A |= tem0;
			}
		}

		/// <summary>
		/// Replaces the 8-bit field at bit num with B. B is ORed in unmasked, so it must already
		/// fit the field.
		/// </summary>
		static void 写入分量_uint16_uint16_uint8()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = (B << num) ;
			// Example: num=8 gives 0xFF00 ^ 0xFFFF = 0x00FF. A=0x1234 then becomes 0x0034, and
			// ORing B=0xAB<<8 gives 0xAB34.
			Int64 tem1 = ((0xFF << num)  & 0xFFFFFFFF ) ^ 0xFFFF ;

			A &= tem1;
			A |= tem0;
		}

		static void 写入分量_uint32_uint32_uint16()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = (B << num) ;
			Int64 tem1 = ((0xFFFF << num)  & 0xFFFFFFFF ) ^ 0xFFFFFFFF ;

			A &= tem1;
			A |= tem0;
		}

		static void 写入分量_uint32_uint32_uint8()
		{
			Int32 num=(int)ReadSubValueValue();
			Int64 tem0 = (B << num) ;
			Int64 tem1 = ((0xFF << num)  & 0xFFFFFFFF ) ^ 0xFFFFFFFF ;

			A &= tem1;
			A |= tem0;
		}

		/// <summary>
		/// Adds a 2-byte field offset to the base address in A.
		/// </summary>
		static void 结构偏移_uintx_uintx()
		{
			UInt32 Value = ReadVarAddrValue();
			A += Value ;
		}

		/// <summary>
		/// Element address: A += index B times 2-byte element size. For example, A=100, B=3, size 4
		/// gives 112.
		/// </summary>
		static void 地址偏移_uintx_uintx_uintx()
		{
			UInt32 Value = ReadVarAddrValue();
			A += B*Value ;
		}

        /// <summary>
        /// Little-endian accessors between Int64 values and BASE or ByteCodeList. Addresses are not
        /// range-checked beyond the array bounds.
        /// </summary>
        public static class Mem
        {
            // Loads

            public static Int64 Get_uint8(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                return ret;
            }
            /// <summary>
            /// Reads one byte and sign-extends it when bit 7 is set, the same decode as 读系统量_sint8.
            /// </summary>
            public static Int64 Get_sint8(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                if ((ret & 0x80) != 0)
                {
                    ret = 0 - ((ret ^ 0xFF) + 1);
                }
                return ret;
            }
            public static Int64 Get_uint16(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                return ret;
            }
            public static Int64 Get_sint16(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                if ((ret & 0x8000) != 0)
                {
                    ret = 0 - ((ret ^ 0xFFFF) + 1);
                }
                return ret;
            }
            public static Int64 Get_uint24(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                ret += VM.BASE[Addr + 2] * 256 * 256;
                return ret;
            }
            public static Int64 Get_sint24(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                ret += VM.BASE[Addr + 2] * 256 * 256;
                if ((ret & 0x800000) != 0)
                {
                    ret = 0 - ((ret ^ 0xFFFFFF) + 1);
                }
                return ret;
            }
            public static Int64 Get_uint32(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                ret += VM.BASE[Addr + 2] * 256 * 256;
                // 256u keeps the product unsigned: with int, a top byte of 0x80 or more would
                // overflow Int32 to a negative value.
                ret += VM.BASE[Addr + 3] * 256u * 256u * 256u;
                return ret;
            }
            public static Int64 Get_sint32(UInt32 Addr)
            {
                Int64 ret = VM.BASE[Addr];
                ret += VM.BASE[Addr + 1] * 256;
                ret += VM.BASE[Addr + 2] * 256 * 256;
                ret += VM.BASE[Addr + 3] * 256u * 256u * 256u;
                if ((ret & 0x80000000) != 0)
                {
                    ret = 0 - ((ret ^ 0xFFFFFFFF) + 1);
                }
                return ret;
            }


            // Stores

            public static void Set_uint8(UInt32 Addr, Int64 Data)
            {
                // Negative data is turned into its 32-bit two's complement before the low bytes
                // are taken. For example, -2 becomes 0xFFFFFFFE, stored by Set_uint16 as FE FF.
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
            }
            public static void Set_sint8(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
            }
            public static void Set_uint16(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
            }
            public static void Set_sint16(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
            }
            public static void Set_uint24(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
                VM.BASE[Addr + 2] = (byte)(Dat / 256 / 256 % 256);
            }
            public static void Set_sint24(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
                VM.BASE[Addr + 2] = (byte)(Dat / 256 / 256 % 256);
            }
            public static void Set_uint32(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
                VM.BASE[Addr + 2] = (byte)(Dat / 256 / 256 % 256);
                VM.BASE[Addr + 3] = (byte)(Dat / 256 / 256 / 256 % 256);
            }
            public static void Set_sint32(UInt32 Addr, Int64 Data)
            {
                UInt64 Dat;
                if (Data < 0)
                {
                    Dat = (UInt64)(0 - Data);
                    Dat = Dat ^ 0xFFFFFFFF;//-Data
                    Dat += 1;
                }
                else
                {
                    Dat = (UInt64)Data;
                }
                VM.BASE[Addr] = (byte)(Dat % 256);
                VM.BASE[Addr + 1] = (byte)(Dat / 256 % 256);
                VM.BASE[Addr + 2] = (byte)(Dat / 256 / 256 % 256);
                VM.BASE[Addr + 3] = (byte)(Dat / 256 / 256 / 256 % 256);
            }

            // Code Const value

            public static Int64 GetCode_uint8(UInt32 Addr)
            {
                // Reads constants from the program image rather than data memory. There is no
                // signed form; callers sign-extend with 读系统量_* if needed.
                Int64 ret = VM.ByteCodeList[Addr];
                return ret;
            }
            public static Int64 GetCode_uint16(UInt32 Addr)
            {
                Int64 ret = VM.ByteCodeList[Addr];
                ret += VM.ByteCodeList[Addr + 1] * 256;
                return ret;
            }
            public static Int64 GetCode_uint24(UInt32 Addr)
            {
                Int64 ret = VM.ByteCodeList[Addr];
                ret += VM.ByteCodeList[Addr + 1] * 256;
                ret += VM.ByteCodeList[Addr + 2] * 256 * 256;
                return ret;
            }
            public static Int64 GetCode_uint32(UInt32 Addr)
            {
                Int64 ret = VM.ByteCodeList[Addr];
                ret += VM.ByteCodeList[Addr + 1] * 256;
                ret += VM.ByteCodeList[Addr + 2] * 256 * 256;
                ret += VM.ByteCodeList[Addr + 3] * 256u * 256u * 256u;
                return ret;
            }
        }
	}
}
