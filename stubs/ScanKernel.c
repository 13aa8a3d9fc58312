/* Stand-in for the controller's ScanKernel.dll, so that the ScanKernel library runs off the
 * controller; on the controller the real DLL serves. It keeps a simulated controller in memory:
 * a rack of 8 slots (slot 1 an 8K module, slot 2 an 87K module, the rest empty), one remote
 * module for each slave on a COM port that StartAgent opened, and the Modbus and user tables.
 * A module's 8 attribute bytes: [0] DI, [1] DO, [2] AI, [3] AO channel counts, the rest 0.
 * Its digital channels are read and written alike, and so are its analog ones.
 * Every call returns 0 for success and 1 for a call that it refuses. */
#include <stdio.h>
#include <string.h>

typedef unsigned char byte;
typedef unsigned short ushort;

struct module {
    const char *name;
    int kind;
    byte atri[8];
    byte d[32];
    float a[32];
    short count[32];
};

static int running;
static int port[3];
static struct module rack[8] = { [1] = { "SIM-8K-DIO8", 8, { 8, 8 } },
                                 [2] = { "SIM-87K-DA4", 87, { 4, 4, 4, 4 } } };
static const struct module remote_model = { "SIM-87K-REMOTE", 87, { 4, 4, 4, 4 } };
static struct module remote[3][256];
static byte mb_coil[65536], user_coil[65536];
static short mb_reg[65536], user_reg[65536];

/* The module in iSlot, if the agent runs and it is of kind (0: any). */
static struct module *slot(byte iSlot, int kind)
{
    if (!running || iSlot >= 8 || !rack[iSlot].name || (kind && rack[iSlot].kind != kind)) return 0;
    return &rack[iSlot];
}

/* The remote module of iSlave on iCOM, if the running agent opened iCOM. */
static struct module *slave(byte iCOM, byte iSlave)
{
    for (int i = 0; i < 3; i++) {
        if (!running || !port[i] || port[i] != iCOM) continue;
        if (!remote[i][iSlave].name) remote[i][iSlave] = remote_model;
        return &remote[i][iSlave];
    }
    return 0;
}

static byte name(struct module *m, char *cName)
{
    if (!m) return 1;
    snprintf(cName, 80, "%s", m->name);
    return 0;
}

static byte atri(struct module *m, byte *iAtri)
{
    if (!m) return 1;
    memcpy(iAtri, m->atri, 8);
    return 0;
}

static byte get_d(struct module *m, byte iChannel, byte *iRecv)
{
    if (!m || iChannel >= m->atri[0]) return 1;
    *iRecv = m->d[iChannel];
    return 0;
}

static byte get_a(struct module *m, byte iChannel, float *fRecv)
{
    if (!m || iChannel >= m->atri[2]) return 1;
    *fRecv = m->a[iChannel];
    return 0;
}

/* A switch from 0 to 1 counts on the channel's counter. */
static byte set_d(struct module *m, byte iChannel, byte iSend)
{
    if (!m || iChannel >= m->atri[1]) return 1;
    if (!m->d[iChannel] && iSend) m->count[iChannel]++;
    m->d[iChannel] = iSend;
    return 0;
}

static byte set_a(struct module *m, byte iChannel, float iSend)
{
    if (!m || iChannel >= m->atri[3]) return 1;
    m->a[iChannel] = iSend;
    return 0;
}

static byte get_multi_d(struct module *m, byte *iRecv)
{
    if (!m) return 1;
    memcpy(iRecv, m->d, m->atri[0]);
    return 0;
}

static byte get_multi_a(struct module *m, float *fRecv)
{
    if (!m) return 1;
    memcpy(fRecv, m->a, m->atri[2] * sizeof *fRecv);
    return 0;
}

static byte set_multi_d(struct module *m, byte *iSend)
{
    if (!m) return 1;
    for (int i = 0; i < m->atri[1]; i++) set_d(m, i, iSend[i]);
    return 0;
}

static byte set_multi_a(struct module *m, float *fSend)
{
    if (!m) return 1;
    memcpy(m->a, fSend, m->atri[3] * sizeof *fSend);
    return 0;
}

static byte count(struct module *m, byte iChannel, short *iRecv)
{
    if (!m || iChannel >= m->atri[1]) return 1;
    *iRecv = m->count[iChannel];
    return 0;
}

/* ComPara: 3 rows of 6 ints; a row whose first value is not 0 opens the COM port of that number. */
byte StartAgent(byte iMode, int *ComPara)
{
    for (int i = 0; i < 3; i++) port[i] = ComPara[i * 6];
    running = 1;
    return 0;
}

byte StopAgent(void)
{
    memset(port, 0, sizeof port);
    running = 0;
    return 0;
}

byte GetNameOf8KModule(byte iSlot, char *cName) { return name(slot(iSlot, 8), cName); }
byte GetNameOf87KModule(byte iSlot, char *cName) { return name(slot(iSlot, 87), cName); }
byte GetAtriOf8KModule(byte iSlot, byte *iAtri) { return atri(slot(iSlot, 8), iAtri); }
byte GetAtriOf87KModule(byte iSlot, byte *iAtri) { return atri(slot(iSlot, 87), iAtri); }
byte GetDIO(byte iSlot, byte iChannel, byte *iRecv, byte iAttribute) { return get_d(slot(iSlot, 0), iChannel, iRecv); }
byte GetAIO(byte iSlot, byte iChannel, float *fRecv, byte iAttribute) { return get_a(slot(iSlot, 0), iChannel, fRecv); }
byte GetMultiDIO(byte iSlot, byte *iRecv, byte iAttribute) { return get_multi_d(slot(iSlot, 0), iRecv); }
byte GetMultiAIO(byte iSlot, float *fRecv, byte iAttribute) { return get_multi_a(slot(iSlot, 0), fRecv); }
byte SetDO(byte iSlot, byte iChannel, byte iSend) { return set_d(slot(iSlot, 0), iChannel, iSend); }
byte SetAO(byte iSlot, byte iChannel, float iSend) { return set_a(slot(iSlot, 0), iChannel, iSend); }
byte SetMultiDO(byte iSlot, byte *iSend) { return set_multi_d(slot(iSlot, 0), iSend); }
byte SetMultiAO(byte iSlot, float *fSend) { return set_multi_a(slot(iSlot, 0), fSend); }
byte Get87KCountVal(byte iSlot, byte iChannel, short *iRecv) { return count(slot(iSlot, 87), iChannel, iRecv); }

byte GetNameOfRemoteModule(byte iCOM, byte iSlave, char *cName) { return name(slave(iCOM, iSlave), cName); }
byte GetAtriOfRemoteModule(byte iCOM, byte iSlave, byte *iAtri) { return atri(slave(iCOM, iSlave), iAtri); }
byte GetRemoteDIO(byte iCOM, byte iSlave, byte iChannel, byte *iRecv, byte iAttribute) { return get_d(slave(iCOM, iSlave), iChannel, iRecv); }
byte GetRemoteAIO(byte iCOM, byte iSlave, byte iChannel, float *fRecv, byte iAttribute) { return get_a(slave(iCOM, iSlave), iChannel, fRecv); }
byte GetRemoteMultiDIO(byte iCOM, byte iSlave, byte *iRecv, byte iAttribute) { return get_multi_d(slave(iCOM, iSlave), iRecv); }
byte GetRemoteMultiAIO(byte iCOM, byte iSlave, float *fRecv, byte iAttribute) { return get_multi_a(slave(iCOM, iSlave), fRecv); }
byte SetRemoteDO(byte iCOM, byte iSlave, byte iChannel, byte iSend) { return set_d(slave(iCOM, iSlave), iChannel, iSend); }
byte SetRemoteAO(byte iCOM, byte iSlave, byte iChannel, float iSend) { return set_a(slave(iCOM, iSlave), iChannel, iSend); }
byte SetRemoteMultiDO(byte iCOM, byte iSlave, byte *iSend) { return set_multi_d(slave(iCOM, iSlave), iSend); }
byte SetRemoteMultiAO(byte iCOM, byte iSlave, float *iSend) { return set_multi_a(slave(iCOM, iSlave), iSend); }
byte GetRemoteCountVal(byte iCOM, byte iSlave, byte iChannel, short *iRecv) { return count(slave(iCOM, iSlave), iChannel, iRecv); }

byte MBSetToCoil(ushort iMBAddress, byte iStatus, byte iAttr) { if (!running) return 1; mb_coil[iMBAddress] = iStatus; return 0; }
byte MBGetFromCoil(ushort iMBAddress, byte *iStatus, byte iAttr) { if (!running) return 1; *iStatus = mb_coil[iMBAddress]; return 0; }
byte MBSetToReg(ushort iMBAddress, short iStatus, byte iAttr) { if (!running) return 1; mb_reg[iMBAddress] = iStatus; return 0; }
byte MBGetFromReg(ushort iMBAddress, short *iStatus, byte iAttr) { if (!running) return 1; *iStatus = mb_reg[iMBAddress]; return 0; }
byte UserSetCoil(ushort iUserAddress, byte iStatus) { if (!running) return 1; user_coil[iUserAddress] = iStatus; return 0; }
byte UserGetCoil(ushort iUserAddress, byte *iStatus) { if (!running) return 1; *iStatus = user_coil[iUserAddress]; return 0; }
byte UserSetReg(ushort iUserAddress, short iStatus) { if (!running) return 1; user_reg[iUserAddress] = iStatus; return 0; }
byte UserGetReg(ushort iUserAddress, short *iStatus) { if (!running) return 1; *iStatus = user_reg[iUserAddress]; return 0; }
