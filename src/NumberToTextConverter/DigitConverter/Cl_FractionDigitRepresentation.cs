/*
 * Writes the fractional part of a decimal as an unreduced fraction over a power of ten matching
 * its scale: 2.125m has scale 3, so 2125 % 1000 = 125 and the result is "125/1000". A scale of 0
 * gives an empty string.
 */
using System;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public class Cl_FractionDigitRepresentation : I_DigitConverter
	{
		public string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            int vrlDigitLength = BitConverter.GetBytes(decimal.GetBits(vrpNumber)[3])[2];
            int vrlPowerOfDecimal = (int)Math.Pow(10, vrlDigitLength);
            if (vrlDigitLength > 0)
            {
                int vrlDecimal = (int)(vrlPowerOfDecimal * vrpNumber % vrlPowerOfDecimal);
                return string.Format("{0}/{1}", vrlDecimal, vrlPowerOfDecimal);
            }
            return string.Empty;
        }
    }
}
