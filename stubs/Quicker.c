/* Stand-in for the controller's Quicker.dll, so that the Quicker library runs off the controller;
 * on the controller the real DLL serves. It keeps in memory the I/O, Modbus and user shared
 * tables over the 16-bit address range, and 64 text registers (user addresses 0 to 63) of 256
 * chars with their NUL. Every call returns 0 for success and 1 for a call that it refuses. */
#include <string.h>

typedef unsigned char byte;
typedef unsigned short ushort;

#define VERSION 1

static int running;
static byte dio[65536], mb_coil[65536], user_coil[65536];
static float aio[65536], user_float[65536];
static short mb_reg[65536];
static ushort user_short[65536];
static int user_long[65536];
static char user_str[64][256];

byte StartQuicker(byte iMode) { running = 1; return 0; }
byte StopQuicker(void) { running = 0; return 0; }
byte GetVersion(void) { return VERSION; }

byte GetDIO(ushort iMBAddr, byte *iRecv, byte iAttribute) { if (!running) return 1; *iRecv = dio[iMBAddr]; return 0; }
byte GetAIO(ushort iMBAddr, float *fRecv, byte iAttribute) { if (!running) return 1; *fRecv = aio[iMBAddr]; return 0; }
byte SetDO(ushort iMBAddr, byte iSend) { if (!running) return 1; dio[iMBAddr] = iSend; return 0; }
byte SetAO(ushort iMBAddr, float iSend) { if (!running) return 1; aio[iMBAddr] = iSend; return 0; }

byte MBSetCoil(ushort iMBAddress, byte iStatus, byte iAttr) { if (!running) return 1; mb_coil[iMBAddress] = iStatus; return 0; }
byte MBGetCoil(ushort iMBAddress, byte *iStatus, byte iAttr) { if (!running) return 1; *iStatus = mb_coil[iMBAddress]; return 0; }
byte MBSetReg(ushort iMBAddress, short iStatus, byte iAttr) { if (!running) return 1; mb_reg[iMBAddress] = iStatus; return 0; }
byte MBGetReg(ushort iMBAddress, short *iStatus, byte iAttr) { if (!running) return 1; *iStatus = mb_reg[iMBAddress]; return 0; }

byte UserSetCoil(ushort iUserAddress, byte iStatus) { if (!running) return 1; user_coil[iUserAddress] = iStatus; return 0; }
byte UserGetCoil(ushort iUserAddress, byte *iStatus) { if (!running) return 1; *iStatus = user_coil[iUserAddress]; return 0; }

/* Keeps the text up to its first NUL, 255 chars at most, so that it reads back NUL-terminated. */
byte UserSetReg_Str(ushort iUserAddress, const char *cSetStr)
{
    if (!running || iUserAddress >= 64) return 1;
    size_t n = strnlen(cSetStr, 255);
    memcpy(user_str[iUserAddress], cSetStr, n);
    user_str[iUserAddress][n] = 0;
    return 0;
}

byte UserGetReg_Str(ushort iUserAddress, char *cGetStr)
{
    if (!running || iUserAddress >= 64) return 1;
    strcpy(cGetStr, user_str[iUserAddress]);
    return 0;
}

/* Data type 0, the one that UserGetReg_Short reads with: the short register as unsigned 16 bits. */
byte UserGetReg(ushort iUserAddress, long long *iStatus, byte iDType)
{
    if (!running || iDType != 0) return 1;
    *iStatus = user_short[iUserAddress];
    return 0;
}

byte UserSetReg_Short(ushort iUserAddress, int *iStatus) { if (!running) return 1; user_short[iUserAddress] = *iStatus; return 0; }
byte UserSetReg_Long(ushort iUserAddress, int *iStatus) { if (!running) return 1; user_long[iUserAddress] = *iStatus; return 0; }
byte UserGetReg_Long(ushort iUserAddress, int *iStatus) { if (!running) return 1; *iStatus = user_long[iUserAddress]; return 0; }
byte UserSetReg_Float(ushort iUserAddress, float *iStatus) { if (!running) return 1; user_float[iUserAddress] = *iStatus; return 0; }
byte UserGetReg_Float(ushort iUserAddress, float *iStatus) { if (!running) return 1; *iStatus = user_float[iUserAddress]; return 0; }
