/* Stand-in for the controller's ConvertType.dll, so that the ConvertType library runs off the
 * controller; on the controller the real DLL serves. */
#include <string.h>

/* Writes to *reVal the float whose IEEE-754 bit pattern is *givenVal. */
void ToFloat(int *givenVal, float *reVal) { memcpy(reVal, givenVal, sizeof *reVal); }
