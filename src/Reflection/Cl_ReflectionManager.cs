/*
 * Builds lookup collections from the public fields of a type by reflection. Each method walks
 * Type.GetFields and reads values with FieldInfo.GetValue, whose target argument is ignored for
 * static fields, so these read static fields such as constants. Cl_DictionaryType pairs an int
 * with a name and can also be built in bulk from an existing dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace elmeTia.Utilities.Reflection
{
    public static class Cl_ReflectionManager
    {
        public static Dictionary<string, string> CreateDictionaryFromVariables(Type vrpType)
		{
			Dictionary<string, string> vrlDictionary = new Dictionary<string, string>();

            FieldInfo[] vrlFields = vrpType.GetFields();
            foreach (var vrlFieldInfo in vrlFields)
			{
				// The value's string serves as both key and value; two fields with equal values
				// make Add throw ArgumentException.
				vrlDictionary.Add(vrlFieldInfo.GetValue(vrlFieldInfo.Name).ToString(), vrlFieldInfo.GetValue(vrlFieldInfo.Name).ToString());
			}
			return vrlDictionary;
		}

        public static List<Cl_DictionaryType> CreateListDictionaryTypeFromClass(Type vrpType)
        {
            List<Cl_DictionaryType> vrlListDictionaryType = new List<Cl_DictionaryType>();

            FieldInfo[] vrlFields = vrpType.GetFields();
            foreach (var vrlFieldInfo in vrlFields)
			{
                // Matching compares only the simple type name, so fields typed as a derived class
                // or as the interface are skipped.
                if (vrlFieldInfo.FieldType.Name.Equals("Cl_DictionaryType"))
                {
                    vrlListDictionaryType.Add((Cl_DictionaryType)vrlFieldInfo.GetValue(vrlFieldInfo.Name));
                }
            }
            return vrlListDictionaryType;
        }

        public static Dictionary<int, string> CreateDictionaryFromIDictionaryType(Type vrpType)
        {
            var vrlDictionary = new Dictionary<int, string>();
            var vrlFields = vrpType.GetFields();

            foreach (var vrlFieldInfo in vrlFields)
            {
                // Unlike the name check above, this accepts any field whose type implements
                // I_DictionaryType, including interface-typed fields; a repeated TypeValue makes
                // Add throw.
                if (typeof(I_DictionaryType).IsAssignableFrom(vrlFieldInfo.FieldType))
                {
                    var vrlDictionaryType = vrlFieldInfo.GetValue(vrpType) as I_DictionaryType;
                    vrlDictionary.Add(vrlDictionaryType.TypeValue, vrlDictionaryType.TypeName);
                }
            }
            return vrlDictionary;
        }
    }

    public class Cl_DictionaryType : I_DictionaryType
    {
        public Cl_DictionaryType(int vrpTypeValue, string vrpTypeName)
        {
            TypeValue = vrpTypeValue;
            TypeName = vrpTypeName;
        }

        public static IEnumerable<Cl_DictionaryType> GetDictionaryTypeFromDictionary(IDictionary<int, string> vrpDictionary)
        {
            // Deferred: new items are created on each enumeration, in the dictionary's enumeration
            // order.
            return vrpDictionary.Select(c => new Cl_DictionaryType(c.Key, c.Value));
        }

        public int TypeValue { get; private set; }
        public string TypeName { get; private set; }
    }
}
