/*
 * Supplies Polish currency names in three grammatical forms per code, at indexes 0 to 2. Subunit
 * names sit under the same code prefixed with a dot, the key the decimal currency conversion
 * builds. Keys use the default case-sensitive comparer, and the public setter lets the whole table
 * be replaced.
 */
using System.Collections.Generic;

namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
	public class Cl_PolishRepresentationOfCurrencyCode : I_TextRepresentationOfCurrencyCode
	{
		public Dictionary<string, string[]> Currency { get; set; }

        public Cl_PolishRepresentationOfCurrencyCode()
		{
            Dictionary<string, string[]> vrlCurrency = new Dictionary<string, string[]>();
            vrlCurrency.Add("PLN", new string[] { "złoty", "złote", "złotych" });
            vrlCurrency.Add("RUB", new string[] { "rubel", "ruble", "rubli" });
            vrlCurrency.Add("USD", new string[] { "dolar", "dolary", "dolarów" });
			vrlCurrency.Add(".PLN", new string[] { "grosz", "grosze", "groszy" });
			vrlCurrency.Add(".RUB", new string[] { "kopiejka", "kopiejki", "kopiejek" });
			vrlCurrency.Add(".USD", new string[] { "cent", "centy", "centów" });

            Currency = vrlCurrency;
		}
	}
}
