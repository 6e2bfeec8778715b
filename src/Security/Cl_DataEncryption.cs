/*
 * Encrypts and decrypts text with Triple DES, either to and from files or in memory. All four
 * methods build a fresh provider with the same 192-bit key and 8-byte IV, so only a provider with
 * that key and IV reverses their output. All four convert text with Windows code page 1250. Each
 * static method chains a file or memory stream, a CryptoStream and a reader or writer, and nested
 * using blocks dispose them innermost first.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace elmeTia.Utilities.Security
{
    public class Cl_DataEncryption
    {
        public static string DecryptFile(string vrpFile)
        {
            // Mode and padding are left at the provider's defaults, CBC and PKCS7 for this class.
            TripleDESCryptoServiceProvider vrlTripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            string vrlDecryptedText = null;
            vrlTripleDESCryptoServiceProvider.KeySize = 192;
            byte[] vrlKey = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
            vrlTripleDESCryptoServiceProvider.Key = vrlKey;
            byte[] vrlIV = { 8, 7, 6, 5, 4, 3, 2, 1 };
            vrlTripleDESCryptoServiceProvider.IV = vrlIV;
            // A missing path throws FileNotFoundException; content whose length or padding does
            // not fit the key raises CryptographicException while reading.
            using (FileStream vrlFileStream = new FileStream(vrpFile, FileMode.Open, FileAccess.Read))
            using (CryptoStream vrlCryptoStream = new CryptoStream(vrlFileStream, vrlTripleDESCryptoServiceProvider.CreateDecryptor(vrlTripleDESCryptoServiceProvider.Key, vrlTripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
            using (StreamReader vrlStreamReader = new StreamReader(vrlCryptoStream, Encoding.GetEncoding(1250)))
                vrlDecryptedText = vrlStreamReader.ReadToEnd();

            return vrlDecryptedText;
        }

        public static string DecryptText(string vrpTextToDecrypt)
        {
            TripleDESCryptoServiceProvider vrlTripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            string vrlDecryptedText = null;
            vrlTripleDESCryptoServiceProvider.KeySize = 192;
            byte[] vrlKey = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
            vrlTripleDESCryptoServiceProvider.Key = vrlKey;
            byte[] vrlIV = { 8, 7, 6, 5, 4, 3, 2, 1 };
            vrlTripleDESCryptoServiceProvider.IV = vrlIV;
            // Decrypts the bytes that code page 1250 gives for the input string, so the input must
            // hold the ciphertext as characters of that code page.
            using (MemoryStream vrlMemoryStream = new MemoryStream(Encoding.GetEncoding(1250).GetBytes(vrpTextToDecrypt)))
            using (CryptoStream vrlCryptoStream = new CryptoStream(vrlMemoryStream, vrlTripleDESCryptoServiceProvider.CreateDecryptor(vrlTripleDESCryptoServiceProvider.Key, vrlTripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
            using (StreamReader vrlStreamReader = new StreamReader(vrlCryptoStream, Encoding.GetEncoding(1250)))
                vrlDecryptedText = vrlStreamReader.ReadToEnd();

            return vrlDecryptedText;
        }

        public static void EncryptFile(string vrpPath, string vrpText)
        {
            TripleDESCryptoServiceProvider vrlTripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            vrlTripleDESCryptoServiceProvider.KeySize = 192;
            byte[] vrlKey = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
            vrlTripleDESCryptoServiceProvider.Key = vrlKey;
            byte[] vrlIV = { 8, 7, 6, 5, 4, 3, 2, 1 };
            vrlTripleDESCryptoServiceProvider.IV = vrlIV;
            // FileMode.Create overwrites an existing file. Disposal runs writer, then
            // CryptoStream, then file, so buffered text is flushed before the final padded block
            // is written and the file closed.
            using (FileStream vrlFileStream = new FileStream(vrpPath, FileMode.Create, FileAccess.Write))
            using (CryptoStream vrlCryptoStream = new CryptoStream(vrlFileStream,
                vrlTripleDESCryptoServiceProvider.CreateEncryptor(vrlTripleDESCryptoServiceProvider.Key, vrlTripleDESCryptoServiceProvider.IV),
                CryptoStreamMode.Write))
            using (StreamWriter vrlStreamWriter = new StreamWriter(vrlCryptoStream, Encoding.GetEncoding(1250)))
                vrlStreamWriter.Write(vrpText);
        }

        public static string EncryptText(string vrpTextToEncrypt)
        {
            TripleDESCryptoServiceProvider vrlTripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            string vrlEncryptedText = null;
            vrlTripleDESCryptoServiceProvider.KeySize = 192;
            byte[] vrlKey = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
            vrlTripleDESCryptoServiceProvider.Key = vrlKey;
            byte[] vrlIV = { 8, 7, 6, 5, 4, 3, 2, 1 };
            vrlTripleDESCryptoServiceProvider.IV = vrlIV;
            // Reading through an encryptor CryptoStream yields ciphertext as plaintext bytes are
            // pulled in. The reader decodes those bytes as code page 1250 characters with
            // byte-order-mark detection off, so leading bytes are never taken as a mark.
            using (MemoryStream vrlMemoryStream = new MemoryStream(Encoding.GetEncoding(1250).GetBytes(vrpTextToEncrypt)))
            using (CryptoStream vrlCryptoStream = new CryptoStream(vrlMemoryStream, vrlTripleDESCryptoServiceProvider.CreateEncryptor(vrlTripleDESCryptoServiceProvider.Key, vrlTripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
            using (StreamReader vrlStreamReader = new StreamReader(vrlCryptoStream, Encoding.GetEncoding(1250), false))
                vrlEncryptedText = vrlStreamReader.ReadToEnd();

            return vrlEncryptedText;
        }
    }
}
