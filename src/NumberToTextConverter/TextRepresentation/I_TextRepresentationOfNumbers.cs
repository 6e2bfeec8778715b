/*
 * Word tables that a converter indexes by digit value, plus group names, with each group row
 * listing its grammatical forms.
 */
namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public interface I_TextRepresentationOfNumbers
    {
        string Minus { get; }
        string[] Units { get; }
        string[] Teens { get; }
        string[] Tens { get; }
        string[] Hundreds { get; }
        string[][] Groups { get; }
    }
}
