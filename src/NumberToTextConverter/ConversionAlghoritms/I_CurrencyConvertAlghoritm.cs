/*
 * Contract for choosing which grammatical form goes with a given count.
 */
namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms
{
    public interface I_CurrencyConvertAlghoritm
    {
        int CurrencyDeclination(int vrpNumber);
    }
}
