/*
 * Checks that text and file encryption round-trip, including non-ASCII characters. It also checks
 * that reflection helpers build dictionaries from a class's fields, and that the system-user
 * exception stands apart from the user one. The nested classes exist only to supply fields for the
 * reflection helpers.
 */
using System;
using System.IO;
using System.Linq;
using elmeTia.Utilities.Reflection;
using elmeTia.Utilities.Security;
using elmeTia.Utilities.User.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class Cl_UtilitiesTests
    {
        private const string vrcText = "Zażółć gęślą jaźń, Łukasz";

        [Fact]
        public void EncryptedTextDecryptsBack()
        {
            string vrlEncrypted = Cl_DataEncryption.EncryptText(vrcText);
            // The ciphertext must differ from the input, and decrypting it must restore the input
            // exactly.
            Assert.NotEqual(vrcText, vrlEncrypted);
            Assert.Equal(vrcText, Cl_DataEncryption.DecryptText(vrlEncrypted));
            // A digits-only string must round-trip as well.
            Assert.Equal("35236", Cl_DataEncryption.DecryptText(Cl_DataEncryption.EncryptText("35236")));
        }

        [Fact]
        public void EncryptedFileDecryptsBack()
        {
            string vrlPath = Path.GetTempFileName();
            Cl_DataEncryption.EncryptFile(vrlPath, vrcText);
            // The file must not hold the plain text, so the start of the input must be absent from
            // it.
            Assert.DoesNotContain("Zaż", File.ReadAllText(vrlPath));
            Assert.Equal(vrcText, Cl_DataEncryption.DecryptFile(vrlPath));
            File.Delete(vrlPath);
        }

        /// <summary>
        /// The static fields act as reflection input, and the helpers list them in declaration
        /// order.
        /// </summary>
        public class Cl_Types
        {
            public static Cl_DictionaryType First = new Cl_DictionaryType(1, "Pierwszy");
            public static Cl_DictionaryType Second = new Cl_DictionaryType(2, "Drugi");
        }

        public class Cl_Names
        {
            public const string Name = "Nazwa";
        }

        [Fact]
        public void DictionariesFromFields()
        {
            // The dictionary is indexed by the constant's value and returns that same value.
            Assert.Equal("Nazwa", Cl_ReflectionManager.CreateDictionaryFromVariables(typeof(Cl_Names))["Nazwa"]);
            // Type names come back in field order: First and then Second.
            Assert.Equal(new[] { "Pierwszy", "Drugi" }, Cl_ReflectionManager.CreateListDictionaryTypeFromClass(typeof(Cl_Types)).Select(c => c.TypeName));
            Assert.Equal("Drugi", Cl_ReflectionManager.CreateDictionaryFromIDictionaryType(typeof(Cl_Types))[2]);
            // Converting the dictionary back into types gives the entry with value 2 last.
            Assert.Equal(2, Cl_DictionaryType.GetDictionaryTypeFromDictionary(Cl_ReflectionManager.CreateDictionaryFromIDictionaryType(typeof(Cl_Types))).Last().TypeValue);
        }

        [Fact]
        public void UserExceptionsAreCaughtApart()
        {
            Action vrlThrow = () => { throw new Cl_SystemUserNotInitializedException(); };
            Exception vrlException = Assert.Throws<Cl_SystemUserNotInitializedException>(vrlThrow);
            // Because of this, a catch for the user exception will not catch the system-user one.
            Assert.False(vrlException is Cl_UserNotInitializedException);
            Assert.Equal("Nie zainicjalizowano obiektu użytkownika systemowego", vrlException.Message);
        }
    }
}
