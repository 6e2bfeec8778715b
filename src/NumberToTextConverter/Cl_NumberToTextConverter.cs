/*
 * Spells out numbers as text through a replaceable algorithm. Integers go straight to the
 * algorithm. A decimal is split into its whole part, spelled the same way, and its fractional
 * part, which goes to a digit converter chosen from the decimal's scale. The instance also carries
 * a currency converter for naming the unit that goes with an amount.
 */
using System;
using System.Collections.Generic;
using elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;
using elmeTia.Utilities.NumberToTextConverter.DigitConverter;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter
{
    public class Cl_NumberToTextConverter
    {
        private readonly I_NumberConverterAlghoritm vrcConversionAlghoritm;
        /// <summary>
        /// Built with its default algorithm even when a custom number algorithm is injected here.
        /// </summary>
        private readonly Cl_CurrencyToTextConverter vrcCurrencyToTextConverter = new Cl_CurrencyToTextConverter();

        public Cl_NumberToTextConverter()
        {
            vrcConversionAlghoritm = new ClP_NumberConverterAlghoritm();
        }

        public Cl_NumberToTextConverter(I_NumberConverterAlghoritm vrpConversionAlghoritm)
        {
            vrcConversionAlghoritm = vrpConversionAlghoritm;
        }

        public string Convert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            return vrcConversionAlghoritm.TextConvert(vrpNumber, vrpRepresentationOfNumbers);
        }

        public IEnumerable<string> Convert(decimal vrpNumber)
        {
            int vrlDigitLength = vrpNumber.GetDigitLength();
            I_DigitConverter vrlDigitConverter = ChooseDigitRepresentation(vrlDigitLength);
            // A scale of 2 or less gives spelled hundredths, as for 3.75m; 3.125m has scale 3 and
            // gets the fraction form "125/1000".
            return Convert(vrpNumber, new Cl_PolishTextRepresentationOfNumbers(), vrlDigitConverter);
        }

        public IEnumerable<string> Convert(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers, I_DigitConverter vrpDigitConverter)
        {
            // Runs only on enumeration; the cast truncates and throws OverflowException outside
            // the int range.
            int vrlNumber = (int) vrpNumber;
            yield return Convert(vrlNumber, vrpRepresentationOfNumbers);
            yield return vrpDigitConverter.ConvertDigit(vrpNumber, vrpRepresentationOfNumbers);
        }

        public Cl_CurrencyToTextConverter CurrencyToTextConverter
        {
            get
            {
                return vrcCurrencyToTextConverter;
            }
        }

        /// <summary>
        /// Virtual so a subclass can change the scale threshold or the converters returned.
        /// </summary>
        protected virtual I_DigitConverter ChooseDigitRepresentation(int vrpDigitLength)
        {
            I_DigitConverter vrlDigitConverter;
            if (vrpDigitLength <= 2)
            {
                vrlDigitConverter = new Cl_TextDigitRepresentation();
            }
            else
                vrlDigitConverter = new Cl_FractionDigitRepresentation();

            return vrlDigitConverter;
        }
    }
}
