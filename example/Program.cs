// Usage example of the three libraries. Off the controller it runs on the stand-ins in stubs/.
int bits = 0x3F800000;
ConvertType.Convert.ToFloat(out bits, out float one);
// Without unchecked the cast would not compile, because the literal is above int.MaxValue as a
// uint constant.
bits = unchecked((int)0xC0490FDB);
ConvertType.Convert.ToFloat(out bits, out float pi);
System.Console.WriteLine($"ConvertType: 0x3F800000 -> {one}, 0xC0490FDB -> {pi}");

// Starts the agent with every entry of its 3 by 6 port table set to zero.
byte started = ScanKernel.System.StartAgent(0, new int[3, 6]);
byte set = ScanKernel.I8K_87K.SetDO(1, 0, 1);
byte got = ScanKernel.I8K_87K.GetDIO(1, 0, out byte iRecv, 0);
byte stopped = ScanKernel.System.StopAgent();
// Each printed status is 0 on success, which is how the tests judge a call.
System.Console.WriteLine($"ScanKernel: StartAgent {started}, SetDO(slot 1, channel 0, 1) {set}, GetDIO {got} -> {iRecv}, StopAgent {stopped}");

started = Quicker.System.StartQuicker(0);
int iStatus = -2;
set = Quicker.UserShare.UserSetReg_Short(10, out iStatus);
got = Quicker.UserShare.UserGetReg_Short(10, out int shortBack);
// The 256-char buffers match the size used in the tests; the unused tail stays NUL.
char[] cSetStr = new char[256], cGetStr = new char[256];
"hello".CopyTo(0, cSetStr, 0, 5);
byte setStr = Quicker.UserShare.UserSetReg_Str(3, cSetStr);
// The read fills the caller's cGetStr in place, and the trailing NULs are trimmed before printing.
byte getStr = Quicker.UserShare.UserGetReg_Str(3, cGetStr);
stopped = Quicker.System.StopQuicker();
System.Console.WriteLine($"Quicker: StartQuicker {started}, UserSetReg_Short(10, -2) {set}, UserGetReg_Short {got} -> {shortBack}, "
    + $"UserSetReg_Str(3, \"hello\") {setStr}, UserGetReg_Str {getStr} -> \"{new string(cGetStr).TrimEnd('\0')}\", StopQuicker {stopped}");
