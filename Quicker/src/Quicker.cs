/*
 * Declares P/Invoke bindings to the native Quicker.dll, grouped by area into classes of static
 * methods: start, stop and version; digital and analog I/O by Modbus address; Modbus coils and
 * registers; and user coils, registers and strings. Every import uses the stdcall convention and
 * returns a byte from the native side, with read values coming back through out or in/out
 * parameters. The only managed method, UserGetReg_Short, calls a private import and sign-extends
 * the 64-bit value it receives into a 16-bit range.
 */
using System;
using System.Runtime.InteropServices;


namespace Quicker
{
    /// <summary>
    /// Inside namespace Quicker the name System resolves to this class first, so fully qualified
    /// names such as System.String written here would look inside this class instead of the
    /// framework namespace.
    /// </summary>
    public class System
    {
        /// <summary>
        /// The mode byte goes to the native side unchanged.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartQuicker")]
        public static extern byte StartQuicker(byte iMode);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StopQuicker")]
        public static extern byte StopQuicker();

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVersion")]
        public static extern byte GetVersion();
    }


    public class QuickerIO {
        /// <summary>
        /// The native side writes iRecv, and iAttribute is passed through unchanged.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDIO")]
        public static extern byte GetDIO(ushort iMBAddr, out byte iRecv, byte iAttribute);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetAIO")]
        public static extern byte GetAIO(ushort iMBAddr, out float fRecv, byte iAttribute);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDO")]
        public static extern byte SetDO(ushort iMBAddr, byte iSend);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetAO")]
        public static extern byte SetAO(ushort iMBAddr, float iSend);


        byte[] iRecv = new byte[32];
        float[] fRecv = new float[32];
    };

    public class Modbus
    {
        /// <summary>
        /// Coil states travel as one byte each way, and iAttr is passed through unchanged.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "MBSetCoil")]
        public static extern byte MBSetCoil(ushort iMBAddress, byte iStatus, byte iAttr);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "MBGetCoil")]
        public static extern byte MBGetCoil(ushort iMBAddress, out byte iStatus, byte iAttr);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "MBSetReg")]
        public static extern byte MBSetReg(ushort iMBAddress, Int16 iStatus, byte iAttr);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "MBGetReg")]
        public static extern byte MBGetReg(ushort iMBAddress, out Int16 iStatus, byte iAttr);
    };

    public class UserShare {
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserSetCoil")]
        public static extern byte UserSetCoil(ushort iUserAddress, byte iStatus);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserGetCoil")]
        public static extern byte UserGetCoil(ushort iUserAddress, out byte iStatus);

        /// <summary>
        /// Without [In, Out] the array is marshaled in only, and with the default Ansi character
        /// set each char goes to the native side as one byte.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention=CallingConvention.StdCall, EntryPoint = "UserSetReg_Str")]
        public static extern byte UserSetReg_Str(UInt16 iUserAddress, char[] cSetStr);

        /// <summary>
        /// [In, Out] copies native writes back into the caller's array, so the caller must allocate
        /// it large enough first.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention=CallingConvention.StdCall, EntryPoint = "UserGetReg_Str")]
        public static extern byte UserGetReg_Str(UInt16 iUserAddress, [In, Out] char[] cGetStr);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserSetReg")]
        static extern byte UserSetReg(UInt16 iUserAddress, out Int64 iStatus, byte iDType);

        /// <summary>
        /// Private, and called only by UserGetReg_Short below.
        /// </summary>
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserGetReg")]
        static extern byte UserGetReg(UInt16 iUserAddress, out Int64 iStatus, byte iDType);
        
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserSetReg_Float")]
        public static extern byte UserSetReg_Float(UInt16 iUserAddress, out float iStatus);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserGetReg_Float")]
        public static extern byte UserGetReg_Float(UInt16 iUserAddress, out float iStatus);

        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserSetReg_Short")]
        public static extern byte UserSetReg_Short(UInt16 iUserAddress, out Int32 iStatus);

        public static byte UserGetReg_Short(UInt16 iUserAddress, out Int32 iStatus)
        {
            Int64 s64;
            // The data type argument 0 is the one this wrapper reads the short register with.
            byte status = UserGetReg(iUserAddress, out s64, 0);
            // Treats the low 16 bits as a signed short: a raw 0xFFFE (65534) exceeds 0x7FFF, so
            // subtracting 0x10000 gives -2, while 0x7FFF (32767) stays positive.
            if (s64 > 0x7FFF) s64 -= 0x10000;
            iStatus = (int)s64;
            // The native return byte is passed back unchanged, and iStatus is still assigned
            // whatever it returns.
            return status;
        }
        [DllImport("Quicker.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "UserSetReg_Long")]
        public static extern byte UserSetReg_Long(UInt16 iUserAddress, out Int32 iStatus);

        [DllImport("Quicker.dll", CallingConvention=CallingConvention.StdCall, EntryPoint = "UserGetReg_Long")]
        public static extern byte UserGetReg_Long(UInt16 iUserAddress, out Int32 iStatus);
        
        char[] cGetStr = new char[256];
        char[] cSetStr = new char[256];
    };
}
