/*
 * Runs a console demonstration of the library. It turns an amount from the first argument, or a
 * fixed default, into words and currency forms, and sends a Polish phrase through encryption and
 * back. It then saves a session, puts a blockade on object 10 over a SQL Server connection, reads
 * the blockade back and removes both.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using elmeTia.Utilities.NumberToTextConverter;
using elmeTia.Utilities.Security;
using elmeTia.Utilities.Session.Entity;
using elmeTia.Utilities.Session.Manager;
using elmeTia.Utilities.Utilities;

namespace elmeTia.Utilities.Example
{
    public static class Cl_Program
    {
        public static void Main(string[] vrpArgs)
        {
            // UTF8Encoding(false) emits no byte-order mark, so the Polish letters print without a
            // stray marker at the start of the output.
            Console.OutputEncoding = new UTF8Encoding(false);
            // InvariantCulture requires a dot as the decimal separator on any locale, and a
            // malformed argument throws FormatException.
            decimal vrlAmount = decimal.Parse(vrpArgs.Length > 0 ? vrpArgs[0] : "1234.56", CultureInfo.InvariantCulture);
            Cl_NumberToTextConverter vrlConverter = new Cl_NumberToTextConverter();
            string[] vrlWords = vrlConverter.Convert(vrlAmount).ToArray();
            string[] vrlForms = vrlConverter.CurrencyToTextConverter.ConvertCurrency("PLN", vrlAmount).ToArray();
            // Both sequences are read at indexes 0 and 1, so each must yield at least two items;
            // the tests show these as the whole part and the fraction.
            Console.WriteLine("{0} {1} {2} {3}", vrlWords[0], vrlForms[0], vrlWords[1], vrlForms[1]);

            string vrlEncrypted = Cl_DataEncryption.EncryptText("Zażółć gęślą jaźń");
            Console.WriteLine("Zaszyfrowano {0} znaków, odszyfrowano: {1}", vrlEncrypted.Length, Cl_DataEncryption.DecryptText(vrlEncrypted));

            // The environment variable takes precedence, and the fallback points at a local server
            // on port 1433.
            Cl_Connection vrlConnection = new Cl_Connection(Environment.GetEnvironmentVariable("UTILITIES_CONNECTION")
                ?? "Data Source=127.0.0.1,1433;User ID=sa;Password=x;Encrypt=false");
            ClM_Session vrlSessions = new ClM_Session(vrlConnection);
            ClM_Blockade vrlBlockades = new ClM_Blockade(vrlConnection);
            Guid vrlSession = vrlSessions.SaveSession(1, "Łukasz", 1);
            vrlBlockades.Block(vrlSession, 10, 1, 1, 1, "Łukasz");
            ClE_Blockade vrlBlockade = vrlBlockades.GetBlockade(10, 1, 1);
            Console.WriteLine("Blokada obiektu 10: {0} na {1} od {2}, sesja {3}", vrlBlockade.UserName, vrlBlockade.MachineName, vrlBlockade.Date, vrlBlockade.Guid);
            // Blockades are removed before the session whose Guid they were made with, which is
            // the reverse of the creation order.
            vrlBlockades.Delete(vrlSession);
            vrlSessions.DeleteSessions(vrlSession);
        }
    }
}
