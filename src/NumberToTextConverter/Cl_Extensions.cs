using System;

namespace elmeTia.Utilities.NumberToTextConverter
{
    static class Cl_Extensions
    {
        internal static int GetDigitLength(this decimal vrpDecimal)
        {
            var vrlDigitLength = BitConverter.GetBytes(decimal.GetBits(vrpDecimal)[3])[2];
            return vrlDigitLength;
        }
    }
}
