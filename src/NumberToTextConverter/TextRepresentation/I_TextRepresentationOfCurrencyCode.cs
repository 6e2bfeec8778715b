/*
 * Exposes word forms for currencies, looked up by currency code.
 */
using System.Collections.Generic;

namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public interface I_TextRepresentationOfCurrencyCode
    {
        Dictionary<string, string[]> Currency { get; }
    }
}
