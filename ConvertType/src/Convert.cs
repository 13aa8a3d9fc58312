/*
 * Exposes a native ToFloat routine from ConvertType.dll to managed callers.
 */
using System.Runtime.InteropServices;
namespace ConvertType
{
	public class Convert
    {
        [DllImport("ConvertType.dll")]
        public static extern void ToFloat(out int givenVal, out float reVal);
    }
}
