/*
 * Spells an int as words by splitting its absolute value into three-digit groups from the highest
 * down. Each nonzero group is spelled by AddHundreds and followed by its group name, in the form
 * that Cl_CurrencyConvertAlghoritm picks for that group's value. Every word comes from the
 * representation passed in, so the same loop works for any word table of this shape.
 */
using System;
using System.Collections.Generic;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms
{
    public class ClP_NumberConverterAlghoritm : I_NumberConverterAlghoritm
    {
        /// <summary>
        /// Gives index 0, 1 or 2 into a Groups row from the value of the three-digit group.
        /// </summary>
        private readonly I_CurrencyConvertAlghoritm vrcDeclinationAlghoritm = new Cl_CurrencyConvertAlghoritm();

        public string TextConvert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            // Zero is the only value whose groups are all empty, so without this check it would
            // produce an empty string.
            if (vrpNumber == 0)
                return vrpRepresentationOfNumbers.Units[0];

            List<string> vrlWords = new List<string>();
            if (vrpNumber < 0)
                vrlWords.Add(vrpRepresentationOfNumbers.Minus);

            // Widening to long before Math.Abs keeps int.MinValue from overflowing, because
            // 2147483648 does not fit in int.
            long vrlNumber = Math.Abs((long)vrpNumber);
            // Starting at Groups.Length visits the highest named group; with three rows the loop
            // runs from 1000^3 down to 1000^0, which covers any int.
            for (int vrlGroup = vrpRepresentationOfNumbers.Groups.Length; vrlGroup >= 0; vrlGroup--)
            {
                // For example, 1234 gives 1234 / 1000 % 1000 = 1 at group 1 and 234 at group 0.
                int vrlPart = (int)(vrlNumber / (long)Math.Pow(1000, vrlGroup) % 1000);
                if (vrlPart == 0)
                    continue;
                // A lone 1 in a named group is not spelled, so 1000 reads "tysiąc" rather than
                // "jeden tysiąc", and 1000001 reads "milion jeden".
                if (vrlGroup == 0 || vrlPart != 1)
                    AddHundreds(vrlWords, vrlPart, vrpRepresentationOfNumbers);
                // The offset of one is there because group 0 has no name.
                if (vrlGroup > 0)
                    vrlWords.Add(vrpRepresentationOfNumbers.Groups[vrlGroup - 1][vrcDeclinationAlghoritm.CurrencyDeclination(vrlPart)]);
            }
            return string.Join(" ", vrlWords);
        }

        /// <summary>
        /// Appends the hundreds word, then either one teen word or a tens word plus a units word; a
        /// zero tens or units digit adds nothing, so 205 yields two words.
        /// </summary>
        private static void AddHundreds(List<string> vrpWords, int vrpPart, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            int vrlRest = vrpPart % 100;
            if (vrpPart >= 100)
                vrpWords.Add(vrpRepresentationOfNumbers.Hundreds[vrpPart / 100]);
            // Values 10 to 19 take a single word from Teens, indexed by the remainder minus 10.
            if (vrlRest >= 10 && vrlRest < 20)
                vrpWords.Add(vrpRepresentationOfNumbers.Teens[vrlRest - 10]);
            else
            {
                if (vrlRest >= 20)
                    vrpWords.Add(vrpRepresentationOfNumbers.Tens[vrlRest / 10]);
                if (vrlRest % 10 > 0)
                    vrpWords.Add(vrpRepresentationOfNumbers.Units[vrlRest % 10]);
            }
        }
    }
}
