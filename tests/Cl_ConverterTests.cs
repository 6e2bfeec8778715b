/*
 * Uses xUnit to check the Polish spelling of integers and decimals, including groups, teens, zero
 * and negatives. It also checks that an algorithm passed to the converter's constructor is the one
 * used, how currency forms are chosen for whole and fractional parts, and that an unknown currency
 * code throws.
 */
using System;
using System.Linq;
using elmeTia.Utilities.NumberToTextConverter;
using elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class Cl_ConverterTests
    {
        private readonly Cl_NumberToTextConverter vrcConverter = new Cl_NumberToTextConverter();
        private readonly Cl_PolishTextRepresentationOfNumbers vrcPolish = new Cl_PolishTextRepresentationOfNumbers();

        [Fact]
        public void NumberInPolishWords()
        {
            Assert.Equal("tysiąc dwieście trzydzieści cztery", vrcConverter.Convert(1234, vrcPolish));
        }

        [Theory]
        [InlineData(0, "zero")]
        [InlineData(-15, "minus piętnaście")]
        [InlineData(22000, "dwadzieścia dwa tysiące")]
        [InlineData(12000, "dwanaście tysięcy")]
        [InlineData(1000001, "milion jeden")]
        [InlineData(int.MinValue, "minus dwa miliardy sto czterdzieści siedem milionów czterysta osiemdziesiąt trzy tysiące sześćset czterdzieści osiem")]
        public void GroupsTeensZeroAndNegative(int vrpNumber, string vrpText)
        {
            Assert.Equal(vrpText, vrcConverter.Convert(vrpNumber, vrcPolish));
        }

        [Fact]
        public void DecimalsUpToTwoPlacesInWordsElseAsFraction()
        {
            // Fractions with up to two places are expected in words as hundredths, so 12.5 reads
            // as fifty; three places come back as a numerator over 1000.
            Assert.Equal(new[] { "dwanaście", "pięćdziesiąt" }, vrcConverter.Convert(12.50m));
            Assert.Equal(new[] { "dwanaście", "pięćdziesiąt" }, vrcConverter.Convert(12.5m));
            Assert.Equal(new[] { "trzydzieści milionów", "pięćdziesiąt" }, vrcConverter.Convert(30000000.50m));
            Assert.Equal(new[] { "trzy miliony", "125/1000" }, vrcConverter.Convert(3000000.125m));
            Assert.Equal(new[] { "jeden", "125/1000" }, vrcConverter.Convert(1.125m));
        }

        /// <summary>
        /// Returns digits instead of words, so the expected "42" shows that the algorithm given to
        /// the constructor is the one used.
        /// </summary>
        private class Cl_DigitsAlghoritm : I_NumberConverterAlghoritm
        {
            public string TextConvert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
            {
                return vrpNumber.ToString();
            }
        }

        [Fact]
        public void OwnAlghoritmThroughConstructor()
        {
            Assert.Equal("42", new Cl_NumberToTextConverter(new Cl_DigitsAlghoritm()).Convert(42, vrcPolish));
        }

        [Theory]
        [InlineData(1, "złoty")]
        [InlineData(22, "złote")]
        [InlineData(12, "złotych")]
        [InlineData(0, "złotych")]
        public void CurrencyForms(int vrpNumber, string vrpForm)
        {
            Assert.Equal(vrpForm, vrcConverter.CurrencyToTextConverter.ConvertCurrency("PLN", vrpNumber));
        }

        [Fact]
        public void CurrencyFractionHasItsOwnForms()
        {
            // Each result pairs the form for the whole part with the form for the fraction in
            // hundredths, so 1.2 means 20 groszy and takes "groszy", while 2.01 means one cent and
            // takes the singular.
            Assert.Equal(new[] { "złotych", "groszy" }, vrcConverter.CurrencyToTextConverter.ConvertCurrency("PLN", 12.50m).ToArray());
            Assert.Equal(new[] { "dolary", "cent" }, new Cl_CurrencyToTextConverter().ConvertCurrency("USD", 2.01m).ToArray());
            Assert.Equal(new[] { "złoty", "groszy" }, vrcConverter.CurrencyToTextConverter.ConvertCurrency("PLN", 1.2m).ToArray());
            Assert.Equal(new[] { "złotych", "groszy" }, vrcConverter.CurrencyToTextConverter.ConvertCurrency("PLN", 30000000.50m).ToArray());
        }

        [Fact]
        public void UnknownCurrencyCodeThrows()
        {
            // An unknown code is expected to throw ArgumentOutOfRangeException rather than return
            // empty forms.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Cl_CurrencyToTextConverter().ConvertCurrency("XYZ", 1));
        }
    }
}
