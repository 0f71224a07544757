using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ralbeVia.CryptoUtils.AsnSigning
{
    /// <summary>
    /// Checks the vendor's DSA signatures, given ASN.1 encoded (SEQUENCE of the INTEGERs r and s).
    /// </summary>
    public class AsnSigningHelper
    {
        private const string PUBLICKEYRESOURCE = "PublicKey.xml";

        /// <summary>
        /// Reads the vendor's public key (DSA key XML) from a resource of the assembly; null where it has none.
        /// </summary>
        public static string LoadPublicKey(Assembly assembly)
        {
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (name.EndsWith(PUBLICKEYRESOURCE, StringComparison.OrdinalIgnoreCase))
                {
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            return null;
        }

        public static bool VerifyDsaMessage(string message, byte[] asnSignature, string publicKey)
        {
            if (string.IsNullOrEmpty(publicKey))
            {
                return false;
            }
            try
            {
                using (var dsa = new DSACryptoServiceProvider())
                {
                    dsa.FromXmlString(publicKey);
                    return dsa.VerifyData(Encoding.UTF8.GetBytes(message), AsnToSignature(asnSignature));
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// SEQUENCE { INTEGER r, INTEGER s } to r and s of 20 bytes each.
        /// </summary>
        private static byte[] AsnToSignature(byte[] asn)
        {
            var signature = new byte[40];
            int pos = 2; // SEQUENCE tag and length
            for (int part = 0; part < 2; part++)
            {
                int length = asn[pos + 1]; // INTEGER tag and length
                pos += 2;
                while (length > 20 && asn[pos] == 0)
                {
                    pos++;
                    length--;
                }
                Array.Copy(asn, pos, signature, part * 20 + 20 - length, length);
                pos += length;
            }
            return signature;
        }
    }
}
