/*
 * Contract for turning a decimal into text with the help of a representation's word tables.
 */
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public interface I_DigitConverter
    {
        string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers);
    }
}
