/*
 * Turns an amount into the matching grammatical form of a currency name. An algorithm, injected or
 * default, maps the number to an index. That index selects one form from the array stored under
 * the currency code in a text representation, which is Polish when none is given. A decimal amount
 * yields two names in order: the whole part under the plain code, then the hundredths under the
 * same code with a leading dot.
 */
using System;
using System.Collections.Generic;
using elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter
{
    public class Cl_CurrencyToTextConverter
	{
        private readonly I_CurrencyConvertAlghoritm vrcCurrencyConvertAlghoritm;

        public Cl_CurrencyToTextConverter()
        {
            vrcCurrencyConvertAlghoritm = new Cl_CurrencyConvertAlghoritm();
        }

        public Cl_CurrencyToTextConverter(I_CurrencyConvertAlghoritm vrpCurrencyConverterAlghoritm)
        {
            vrcCurrencyConvertAlghoritm = vrpCurrencyConverterAlghoritm;
        }

        public string ConvertCurrency(string vrpCurrencyCode, int vrpNumber)
        {
            return ConvertCurrency(vrpCurrencyCode, vrpNumber, new Cl_PolishRepresentationOfCurrencyCode());
        }

        public string ConvertCurrency(string vrpCurrencyCode, int vrpNumber, I_TextRepresentationOfCurrencyCode vrpTextRepresentationOfCurrencyCode)
        {
            string[] vrlDictionairyOfCurrency;
            // An unknown code, or one in a different letter case for the Polish table, leaves the
            // array null and hits the exception below.
            vrpTextRepresentationOfCurrencyCode.Currency.TryGetValue(vrpCurrencyCode, out vrlDictionairyOfCurrency);

            if (vrlDictionairyOfCurrency == null)
                throw new ArgumentOutOfRangeException("vrpCurrencyCode", string.Format("Słownik walut nie zawiera kodu: {0}", vrpCurrencyCode));

            int vrlCurrencyDeclinationBasedOnNumber = vrcCurrencyConvertAlghoritm.CurrencyDeclination(vrpNumber);
            return vrlDictionairyOfCurrency[vrlCurrencyDeclinationBasedOnNumber];
        }

        public IEnumerable<string> ConvertCurrency(string vrpCurrencyCode, decimal vrpNumber)
        {
            return ConvertCurrency(vrpCurrencyCode, vrpNumber, new Cl_PolishRepresentationOfCurrencyCode());
        }

        public IEnumerable<string> ConvertCurrency(string vrpCurrencyCode, decimal vrpNumber, I_TextRepresentationOfCurrencyCode vrpTextRepresentationOfCurrencyCode)
        {
            int vrlNumber = (int)vrpNumber;
            int vrlPowerOfDecimal = 100;
            // * and % bind left to right, so 12.345m gives 1234.5 % 100 = 34.5, truncated to 34.
            // None of this iterator runs until the result is enumerated.
            int vrlDigit = (int)(vrlPowerOfDecimal * vrpNumber%vrlPowerOfDecimal);
            yield return ConvertCurrency(vrpCurrencyCode, vrlNumber, vrpTextRepresentationOfCurrencyCode);
            yield return ConvertCurrency("." + vrpCurrencyCode, vrlDigit, vrpTextRepresentationOfCurrencyCode);
        }
    }
}
