/*
 * Describes an item by an integer value and a name.
 */
namespace elmeTia.Utilities.Reflection
{
    public interface I_DictionaryType
    {
        int TypeValue { get; }
        string TypeName { get; }
    }
}
