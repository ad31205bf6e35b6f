/* Stand-in for KsUtils.dll (005 Valsano.Install.Dss.DLLImport.KsUtils), the protector's user-code check.
 * No protector (USB key or HASP) exists here: DSSCodeCheck finds none and refuses, leaving the user code as
 * given and reporting the error in the 260-byte buffer the caller passes. */
#include "standin.h"

EXPORT int DSSCodeCheck(int isUseGui, int *userCode, int *errorGrade, unsigned int *errorCode, char *strBuf)
{
	(void)isUseGui; (void)userCode;
	*errorGrade = 1;
	*errorCode = 1;
	if (strBuf)
		snprintf(strBuf, 260, "%s", "プロテクトが見つかりません。");
	return 0;
}
