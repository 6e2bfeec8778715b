using System;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public class Cl_TextDigitRepresentation : I_DigitConverter
    {
        public string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            int vrlDigitLength = BitConverter.GetBytes(decimal.GetBits(vrpNumber)[3])[2];
            int vrlPowerOfDecimal = (int)Math.Pow(10, vrlDigitLength);
            int vrlDecimal = (int)(vrlPowerOfDecimal * vrpNumber) % vrlPowerOfDecimal;

            Cl_NumberToTextConverter vrlNumberConverter = new Cl_NumberToTextConverter();

            return vrlNumberConverter.Convert(vrlDecimal, vrpRepresentationOfNumbers);
        }
    }
}
