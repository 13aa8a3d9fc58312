/*
 * Declares P/Invoke bindings to exports of the native ScanKernel.dll, grouped into classes by how
 * a point is addressed: agent start and stop, local modules by slot, remote modules by serial port
 * and slave, Modbus coils and registers, and a user coil and register area. Every binding returns
 * a byte from the native side. Read results come back either through out parameters or through
 * caller-supplied arrays that the native code fills in place. No managed logic sits between a
 * caller and the library, so argument ranges and buffer sizes are the caller's job.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanKernel
{
    /// <summary>
    /// Inside the ScanKernel namespace a qualified name starting with System. resolves to this
    /// class, so framework types must come through the using directive or global::System.
    /// </summary>
    public class System
    {
        /// <summary>
        /// The 2-D array is marshalled as one contiguous row-major block of ints, so the native
        /// side sees rows of six values one after another.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "StartAgent")]
        public static extern byte StartAgent(byte iMode, int[,] ComPara);
        /// <summary>
        /// No EntryPoint here sets a calling convention, so every import uses the platform default;
        /// the native exports must match it.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "StopAgent")]
        public static extern byte StopAgent();

        /// <summary>
        /// A 3-by-6 int array holds 18 values in 72 bytes, laid out row by row, so element [1,0]
        /// starts at byte offset 24, right after the first row's six ints.
        /// </summary>
        int[,] ComPara = new int[3, 6];
    }

    /// <summary>
    /// Local module calls identify a module by slot alone; single-channel reads use out parameters,
    /// while the Multi calls read or write a whole array at once.
    /// </summary>
    public class I8K_87K
    {
        /// <summary>
        /// cName crosses as a pointer to its first element, and sbyte is blittable, so the array is
        /// pinned and native writes land in it directly; no length is passed, so the buffer must be
        /// large enough for whatever the native side writes.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOf8KModule")]
        public static extern byte GetNameOf8KModule(byte iSlot, sbyte[] cName);
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOf87KModule")]
        public static extern byte GetNameOf87KModule(byte iSlot, sbyte[] cName);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOf8KModule")]
        public static extern byte GetAtriOf8KModule(byte iSlot, byte[] iAtri);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOf87KModule")]
        public static extern byte GetAtriOf87KModule(byte iSlot, byte[] iAtri);
        /// <summary>
        /// The out byte is passed as the address of a caller variable, which receives the value the
        /// native side stores there; iAttribute is forwarded unchanged.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetDIO")]
        public static extern byte GetDIO(byte iSlot, byte iChannel, out byte iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAIO")]
        public static extern byte GetAIO(byte iSlot, byte iChannel, out float fRecv, byte iAttribute);
        /// <summary>
        /// Only a pointer to the array crosses the boundary, so how many entries the native side
        /// touches does not come from the array's length.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetMultiDIO")]
        public static extern byte GetMultiDIO(byte iSlot, byte[] iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetMultiAIO")]
        public static extern byte GetMultiAIO(byte iSlot, float[] fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "SetDO")]
        public static extern byte SetDO(byte iSlot, byte iChannel, byte iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetAO")]
        public static extern byte SetAO(byte iSlot, byte iChannel, float iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetMultiDO")]
        public static extern byte SetMultiDO(byte iSlot, byte[] iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetMultiAO")]
        public static extern byte SetMultiAO(byte iSlot, float[] fSend);
        /// <summary>
        /// The count arrives as a signed 16-bit value, so it is limited to -32768 through 32767.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "Get87KCountVal")]
        public static extern byte Get87KCountVal(byte iSlot, byte iChannel, out Int16 iRecv);

        /// <summary>
        /// These sizes show how large the arrays for the calls above can be: 80 entries for names,
        /// 8 for attributes and 32 for multi-channel reads and writes.
        /// </summary>
        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8];
        byte[] iRecv = new byte[32];
        float[] fRecv = new float[32];
        byte[] iSend = new byte[32];
        float[] fSend = new float[32];
    }

    /// <summary>
    /// Each call matches one in I8K_87K and takes the same channel, value and attribute arguments
    /// after the two addressing bytes.
    /// </summary>
    public class Remote
    {
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOfRemoteModule")]
        public static extern byte GetNameOfRemoteModule(byte iCOM, byte iSlave, sbyte[] cName);
        /// <summary>
        /// Remote calls address a module by serial port number and slave number instead of by slot.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOfRemoteModule")]
        public static extern byte GetAtriOfRemoteModule(byte iCOM, byte iSlave, byte[] iAtri);
        [DllImport("ScanKernel.dll", EntryPoint = "GetRemoteDIO")]
        public static extern byte GetRemoteDIO(byte iCOM, byte iSlave, byte iChannel, out byte iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetRemoteAIO")]
        public static extern byte GetRemoteAIO(byte iCOM, byte iSlave, byte iChannel, out float fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetRemoteMultiDIO")]
        public static extern byte GetRemoteMultiDIO(byte iCOM, byte iSlave, byte[] iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetRemoteMultiAIO")]
        public static extern byte GetRemoteMultiAIO(byte iCOM, byte iSlave, float[] fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "SetRemoteDO")]
        public static extern byte SetRemoteDO(byte iCOM, byte iSlave, byte iChannel, byte iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetRemoteAO")]
        public static extern byte SetRemoteAO(byte iCOM, byte iSlave, byte iChannel, float iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetRemoteMultiDO")]
        public static extern byte SetRemoteMultiDO(byte iCOM, byte iSlave, byte[] iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetRemoteMultiAO")]
        public static extern byte SetRemoteMultiAO(byte iCOM, byte iSlave, float[] iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "GetRemoteCountVal")]
        public static extern byte GetRemoteCountVal(byte iCOM, byte iSlave, byte iChannel, out Int16 iRecv);

        /// <summary>
        /// Same buffer sizes as the local class, so arrays sized for local calls also fit the
        /// remote ones.
        /// </summary>
        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8];
        byte[] iRecv = new byte[32];
        float[] fRecv = new float[32];
        byte[] iSend = new byte[32];
        float[] fSend = new float[32];
    }

    /// <summary>
    /// Addresses are UInt16, so every coil and register address lies between 0 and 65535.
    /// </summary>
    public class Modbus
    {
        [DllImport("ScanKernel.dll", EntryPoint = "MBSetToCoil")]
        public static extern byte MBSetToCoil(UInt16 iMBAddress, byte iStatus, byte iAttr);
        [DllImport("ScanKernel.dll", EntryPoint = "MBGetFromCoil")]
        public static extern byte MBGetFromCoil(UInt16 iMBAddress, out byte iStatus, byte iAttr);
        [DllImport("ScanKernel.dll", EntryPoint = "MBSetToReg")]
        public static extern byte MBSetToReg(UInt16 iMBAddress, Int16 iStatus, byte iAttr);
        /// <summary>
        /// A register whose top bit is set reads as a negative Int16: 0xFFFF arrives as -1, and
        /// casting it to UInt16 gives back 65535.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "MBGetFromReg")]
        public static extern byte MBGetFromReg(UInt16 iMBAddress, out Int16 iStatus, byte iAttr);
    }

    public class UserShare
    {
        /// <summary>
        /// This shared user memory area is separate from the Modbus tables and is addressed with
        /// its own 16-bit addresses.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "UserSetCoil")]
        public static extern byte UserSetCoil(UInt16 iUserAddress, byte iStatus);
        [DllImport("ScanKernel.dll", EntryPoint = "UserGetCoil")]
        public static extern byte UserGetCoil(UInt16 iUserAddress, out byte iStatus);
        /// <summary>
        /// Values above 32767 must be passed in their negative Int16 form, so 40000 is sent as
        /// -25536 through an unchecked cast.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "UserSetReg")]
        public static extern byte UserSetReg(UInt16 iUserAddress, Int16 iStatus);
        [DllImport("ScanKernel.dll", EntryPoint = "UserGetReg")]
        public static extern byte UserGetReg(UInt16 iUserAddress, out Int16 iStatus);
    }
}
