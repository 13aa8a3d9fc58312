/*
 * Exercises the ScanKernel library, where status 0 means success. The facts cover local 8K and 87K
 * modules, remote slaves on the open COM ports, the 87K and remote counters, and the Modbus and
 * user-share tables. The constructor starts the agent before every fact with a three-row port
 * table. Each fact writes through the library and reads back to compare. The facts expect refusals
 * for wrong slots, wrong module kinds and closed ports, and for every call once StopAgent has run.
 */
using ScanKernel;
using Xunit;

// The stand-in's state is process-wide: the ScanKernel tests stay in this one class, so that
// xunit runs them one after another. Each starts the agent with COM1 and COM3 open.
public class ScanKernelTests
{
    /// <summary>
    /// The facts treat slot 1 as holding an 8K module, slot 2 an 87K module, and slot 3 as empty.
    /// </summary>
    const byte Slot8K = 1, Slot87K = 2, EmptySlot = 3;

    static void Ok(int status) => Assert.Equal(0, status);
    static void No(int status) => Assert.NotEqual(0, status);

    /// <summary>
    /// Each row configures one port, with the COM number in its first column. The all-zero middle
    /// row leaves COM2 closed, which is why the refusal fact expects port 2 to fail.
    /// </summary>
    public ScanKernelTests() => Ok(ScanKernel.System.StartAgent(0, new int[3, 6] { { 1, 9600, 8, 0, 1, 0 }, { 0, 0, 0, 0, 0, 0 }, { 3, 9600, 8, 0, 1, 0 } }));

    [Fact]
    public void StartAgentOpensTheComPortsOfItsRowsAndStopAgentClosesThem()
    {
        Ok(Remote.SetRemoteDO(3, 1, 0, 1));
        Ok(ScanKernel.System.StopAgent());
        // The same call that succeeded on COM3 is refused once the agent has stopped.
        No(Remote.SetRemoteDO(3, 1, 0, 1));
    }

    [Fact]
    public void ModulesInTheirSlotsGiveNameAndChannelCounts()
    {
        sbyte[] cName = new sbyte[80], cName87K = new sbyte[80];
        byte[] iAtri = new byte[8], iAtri87K = new byte[8];
        Ok(I8K_87K.GetNameOf8KModule(Slot8K, cName));
        Ok(I8K_87K.GetNameOf87KModule(Slot87K, cName87K));
        Ok(I8K_87K.GetAtriOf8KModule(Slot8K, iAtri));
        Ok(I8K_87K.GetAtriOf87KModule(Slot87K, iAtri87K));
        // Only the first name character and one channel-count byte per module are checked, at
        // index 1 for 8K and index 3 for 87K.
        Assert.True(cName[0] != 0 && cName87K[0] != 0 && iAtri[1] > 0 && iAtri87K[3] > 0);
    }

    [Fact]
    public void LocalChannelsReadBackWhatWasWritten()
    {
        Ok(I8K_87K.SetDO(Slot87K, 1, 1));
        Ok(I8K_87K.SetAO(Slot87K, 2, 4.5f));
        Ok(I8K_87K.GetDIO(Slot87K, 1, out byte iRecv, 0));
        Ok(I8K_87K.GetAIO(Slot87K, 2, out float fRecv, 0));
        Assert.Equal((1, 4.5f), (iRecv, fRecv));
        byte[] iRecvs = new byte[32];
        float[] fRecvs = new float[32];
        Ok(I8K_87K.SetMultiDO(Slot87K, new byte[] { 1, 0, 1, 1 }));
        Ok(I8K_87K.SetMultiAO(Slot87K, new float[] { 1, 2, 3, 4 }));
        Ok(I8K_87K.GetMultiDIO(Slot87K, iRecvs, 0));
        Ok(I8K_87K.GetMultiAIO(Slot87K, fRecvs, 0));
        // Slicing five entries shows that entries past the four written stay zero.
        Assert.Equal(new byte[] { 1, 0, 1, 1, 0 }, iRecvs[..5]);
        Assert.Equal(new float[] { 1, 2, 3, 4, 0 }, fRecvs[..5]);
    }

    [Fact]
    public void CounterCountsSwitchesFrom0To1()
    {
        // Setting 0 first gives a baseline, so the count rises only on the next switch to 1.
        // Trace: 0 to 1 counts once, 1 to 1 does not, the all-zero multi write drops channel 3 to
        // 0, and { 0, 0, 0, 1 } raises it again, for a difference of 2.
        I8K_87K.SetDO(Slot87K, 3, 0);
        Ok(I8K_87K.Get87KCountVal(Slot87K, 3, out short before));
        I8K_87K.SetDO(Slot87K, 3, 1);
        I8K_87K.SetDO(Slot87K, 3, 1);
        I8K_87K.SetMultiDO(Slot87K, new byte[4]);
        I8K_87K.SetMultiDO(Slot87K, new byte[] { 0, 0, 0, 1 });
        Ok(I8K_87K.Get87KCountVal(Slot87K, 3, out short after));
        Assert.Equal(2, after - before);
    }

    [Fact]
    public void EachRemoteSlaveKeepsItsOwnModule()
    {
        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8], iRecvs = new byte[32];
        float[] fRecvs = new float[32];
        // The first argument is the COM port and the second the slave address on it.
        Ok(Remote.GetNameOfRemoteModule(1, 7, cName));
        Ok(Remote.GetAtriOfRemoteModule(1, 7, iAtri));
        Assert.True(cName[0] != 0 && iAtri[1] > 0);
        Remote.SetRemoteDO(1, 7, 0, 0);
        Ok(Remote.GetRemoteCountVal(1, 7, 0, out short before));
        Ok(Remote.SetRemoteDO(1, 7, 0, 1));
        // Slave 8 on the same port is written 0 and must read back 0 while slave 7 holds 1.
        Ok(Remote.SetRemoteDO(1, 8, 0, 0));
        Ok(Remote.SetRemoteAO(3, 7, 1, -2.5f));
        Ok(Remote.GetRemoteDIO(1, 7, 0, out byte iRecv, 0));
        Ok(Remote.GetRemoteDIO(1, 8, 0, out byte iRecv8, 0));
        Ok(Remote.GetRemoteAIO(3, 7, 1, out float fRecv, 0));
        Ok(Remote.GetRemoteCountVal(1, 7, 0, out short after));
        // The counter rises by exactly 1, because channel 0 went from 0 to 1 once.
        Assert.Equal((1, 0, -2.5f, 1), (iRecv, iRecv8, fRecv, after - before));
        Ok(Remote.SetRemoteMultiDO(3, 7, new byte[] { 0, 1, 0, 0 }));
        Ok(Remote.SetRemoteMultiAO(3, 7, new float[] { 0, 0, 6, 0 }));
        Ok(Remote.GetRemoteMultiDIO(3, 7, iRecvs, 0));
        Ok(Remote.GetRemoteMultiAIO(3, 7, fRecvs, 0));
        Assert.Equal((1, 6f), (iRecvs[1], fRecvs[2]));
    }

    [Fact]
    public void ModbusAndUserShareTablesAreApart()
    {
        // Address 200 is written in both tables with different values, so each table must keep its
        // own copy.
        Ok(Modbus.MBSetToCoil(200, 1, 0));
        Ok(UserShare.UserSetCoil(200, 0));
        Ok(Modbus.MBSetToReg(60000, -1234, 0));
        Ok(UserShare.UserSetReg(60000, 4321));
        Ok(Modbus.MBGetFromCoil(200, out byte coil, 0));
        Ok(UserShare.UserGetCoil(200, out byte userCoil));
        Ok(Modbus.MBGetFromReg(60000, out short reg, 0));
        Ok(UserShare.UserGetReg(60000, out short userReg));
        Assert.Equal((1, 0, -1234, 4321), (coil, userCoil, reg, userReg));
        Ok(Modbus.MBSetToCoil(300, 1, 0));
        Ok(Modbus.MBGetFromCoil(300, out byte highCoil, 0));
        Assert.Equal(1, highCoil);
    }

    [Fact]
    public void RefusedCallsGiveNonZeroStatus()
    {
        // The expected refusals are: a read from the empty slot, an 8K name from the 87K slot, a
        // counter from the 8K slot, an analog write to the 8K slot, and a remote write on the
        // closed COM2.
        No(I8K_87K.GetDIO(EmptySlot, 0, out byte iRecv, 0));
        No(I8K_87K.GetNameOf8KModule(Slot87K, new sbyte[80]));
        No(I8K_87K.Get87KCountVal(Slot8K, 0, out short count));
        No(I8K_87K.SetAO(Slot8K, 0, 1f));
        No(Remote.SetRemoteDO(2, 1, 0, 1));
        // After stopping, even the Modbus and user-share tables refuse access.
        ScanKernel.System.StopAgent();
        No(I8K_87K.SetDO(Slot8K, 0, 1));
        No(Modbus.MBGetFromReg(1, out short reg, 0));
        No(UserShare.UserSetCoil(1, 1));
    }
}
