/*
 * Supplies Polish word tables indexed directly by digit value, so callers look up each word by the
 * digit itself.
 */
namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public class Cl_PolishTextRepresentationOfNumbers : I_TextRepresentationOfNumbers
    {
        public string Minus { get { return "minus"; } }

        public string[] Units { get; } = { "zero", "jeden", "dwa", "trzy", "cztery", "pięć", "sześć", "siedem", "osiem", "dziewięć" };

        public string[] Teens { get; } = { "dziesięć", "jedenaście", "dwanaście", "trzynaście", "czternaście", "piętnaście", "szesnaście", "siedemnaście", "osiemnaście", "dziewiętnaście" };

        /// <summary>
        /// Indexes 0 and 1 are empty because values below twenty are spelled from Units and Teens.
        /// </summary>
        public string[] Tens { get; } = { "", "", "dwadzieścia", "trzydzieści", "czterdzieści", "pięćdziesiąt", "sześćdziesiąt", "siedemdziesiąt", "osiemdziesiąt", "dziewięćdziesiąt" };

        /// <summary>
        /// Index 0 is empty because the hundreds word is looked up only for group values of 100 or
        /// more.
        /// </summary>
        public string[] Hundreds { get; } = { "", "sto", "dwieście", "trzysta", "czterysta", "pięćset", "sześćset", "siedemset", "osiemset", "dziewięćset" };

        /// <summary>
        /// The rows are for 10^3, 10^6 and 10^9. Each row holds the forms for one, for counts
        /// ending in 2 to 4, and for the rest, in the order of the index from
        /// Cl_CurrencyConvertAlghoritm.
        /// </summary>
        public string[][] Groups { get; } =
        {
            new string[] { "tysiąc", "tysiące", "tysięcy" },
            new string[] { "milion", "miliony", "milionów" },
            new string[] { "miliard", "miliardy", "miliardów" }
        };
    }
}
