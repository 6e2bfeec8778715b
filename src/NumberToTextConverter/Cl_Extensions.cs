/*
 * Returns a decimal's stored scale, the count of digits after the point: 1.50m gives 2.
 */
using System;

namespace elmeTia.Utilities.NumberToTextConverter
{
    static class Cl_Extensions
    {
        internal static int GetDigitLength(this decimal vrpDecimal)
        {
            return BitConverter.GetBytes(decimal.GetBits(vrpDecimal)[3])[2];
        }
    }
}
