/*
 * Spells the first two digits after the point as a whole number: 1.5m gives 150 % 100 = 50, passed
 * to a fresh default number converter with the caller's representation. Any digits past the second
 * are truncated.
 */
using System;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public class Cl_TextDigitRepresentation : I_DigitConverter
    {
        public string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            int vrlPowerOfDecimal = 100;
            int vrlDecimal = (int)(vrlPowerOfDecimal * vrpNumber % vrlPowerOfDecimal);

            Cl_NumberToTextConverter vrlNumberConverter = new Cl_NumberToTextConverter();

            return vrlNumberConverter.Convert(vrlDecimal, vrpRepresentationOfNumbers);
        }
    }
}
