/*
 * Exercises the Quicker library against status codes, where 0 means success. The facts cover start
 * and stop, I/O addressed by Modbus address, Modbus coils and registers, user-share coils, typed
 * user-share registers, and user-share text registers. xunit builds a new instance for each fact,
 * so the constructor starts Quicker every time. Facts that stop it do not affect later ones. Each
 * fact writes a value and reads it back from the same address, and the final fact checks that
 * reads fail once Quicker is stopped.
 */
using Quicker;
using Xunit;

// The stand-in's state is process-wide: the Quicker tests stay in this one class, so that xunit
// runs them one after another. Each starts Quicker.
public class QuickerTests
{
    /// <summary>
    /// Any non-zero status counts as a refusal, so No accepts every error code alike.
    /// </summary>
    static void Ok(int status) => Assert.Equal(0, status);
    static void No(int status) => Assert.NotEqual(0, status);

    public QuickerTests() => Ok(Quicker.System.StartQuicker(0));

    [Fact]
    public void StartStopAndVersion()
    {
        // GetVersion is expected to return a non-zero value while running, so it is checked with
        // No rather than Ok.
        No(Quicker.System.GetVersion());
        Ok(Quicker.System.StopQuicker());
        // Once stopped, I/O calls are refused until StartQuicker runs again.
        No(QuickerIO.SetDO(1, 1));
        Ok(Quicker.System.StartQuicker(0));
        Ok(QuickerIO.SetDO(1, 1));
    }

    [Fact]
    public void IOByModbusAddressReadsBackWhatWasWritten()
    {
        // Address 65535 is the highest value the test uses and must still round-trip.
        Ok(QuickerIO.SetDO(65535, 1));
        Ok(QuickerIO.SetAO(65535, 2.25f));
        Ok(QuickerIO.GetDIO(65535, out byte iRecv, 0));
        Ok(QuickerIO.GetAIO(65535, out float fRecv, 0));
        Assert.Equal((1, 2.25f), (iRecv, fRecv));
    }

    [Fact]
    public void ModbusCoilsAndRegistersReadBack()
    {
        Ok(Modbus.MBSetCoil(40000, 1, 0));
        Ok(Modbus.MBSetReg(40000, -300, 0));
        Ok(Modbus.MBGetCoil(40000, out byte iStatus, 0));
        Ok(Modbus.MBGetReg(40000, out short reg, 0));
        Assert.Equal((1, -300), (iStatus, reg));
    }

    [Fact]
    public void UserCoilsReadBack()
    {
        Ok(UserShare.UserSetCoil(5, 1));
        Ok(UserShare.UserGetCoil(5, out byte iStatus));
        Assert.Equal(1, iStatus);
    }

    [Fact]
    public void UserShortLongAndFloatRegistersReadBack()
    {
        int iShort = -7, iLong = 100000;
        float fStatus = -0.5f;
        Ok(UserShare.UserSetReg_Short(9, out iShort));
        Ok(UserShare.UserSetReg_Long(9, out iLong));
        Ok(UserShare.UserSetReg_Float(9, out fStatus));
        Ok(UserShare.UserGetReg_Short(9, out iShort));
        Ok(UserShare.UserGetReg_Long(9, out iLong));
        Ok(UserShare.UserGetReg_Float(9, out fStatus));
        Assert.Equal((-7, 100000, -0.5f), (iShort, iLong, fStatus));
    }

    [Fact]
    public void UserGetReg_ShortSignExtendsAtTheEdges()
    {
        // Each pair is a 16-bit pattern and its expected signed read. For example, 0x8000 has bit
        // 15 set, so it reads back as -32768, and 0xFFFF reads back as -1.
        foreach (var (set, read) in new[] { (0x7FFF, 32767), (0x8000, -32768), (0xFFFF, -1) })
        {
            int iStatus = set;
            Ok(UserShare.UserSetReg_Short(1, out iStatus));
            Ok(UserShare.UserGetReg_Short(1, out iStatus));
            Assert.Equal(read, iStatus);
        }
    }

    [Fact]
    public void UserTextRegistersReadBackIntoTheCallersBuffer()
    {
        char[] cSetStr = new char[256], cGetStr = new char[256];
        "hello".CopyTo(0, cSetStr, 0, 5);
        Ok(UserShare.UserSetReg_Str(3, cSetStr));
        Ok(UserShare.UserGetReg_Str(3, cGetStr));
        Assert.Equal("hello", new string(cGetStr).TrimEnd('\0'));
    }

    [Fact]
    public void CallsWhileStoppedGiveNonZeroStatus()
    {
        // No restart is needed here, because the constructor starts Quicker again for the next
        // fact.
        Quicker.System.StopQuicker();
        No(UserShare.UserGetReg_Short(1, out int iStatus));
        No(UserShare.UserGetReg_Long(1, out iStatus));
        No(QuickerIO.GetAIO(1, out float fRecv, 0));
        No(Modbus.MBGetCoil(1, out byte coil, 0));
        // Text reads are refused like the numeric reads.
        No(UserShare.UserGetReg_Str(1, new char[256]));
    }
}
