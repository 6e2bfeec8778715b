/*
 * Picks a form index for a count: 0 for exactly one, 1 when the count ends in 2 to 4 but not 12 to
 * 14, and 2 otherwise, including zero.
 */
namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms
{
    public class Cl_CurrencyConvertAlghoritm : I_CurrencyConvertAlghoritm
    {
        public int CurrencyDeclination(int vrpNumber)
        {
            if (vrpNumber == 1)
                return 0;
            if (vrpNumber % 10 >= 2 && vrpNumber % 10 <= 4 && (vrpNumber % 100 < 12 || vrpNumber % 100 > 14))
                return 1;
            return 2;
        }
    }
}
