/*
 * Turns a base64 PKCS#1 RSA private key into RSAParameters and signs ASCII text with it.
 * PrepareRSAKey walks the ASN.1 DER bytes with readInt, which takes one INTEGER per call, and
 * wraps the result in a reusable SignatureKey. SignRSA hashes the text with SHA-1, signs the hash
 * and returns the signature as base64. The string-key overload parses the key on every call and
 * returns null when the header is not recognised.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataObjects
{
    public class SignatureKey
    {
        private object _value;
        public SignatureKey(object value)
        {
            _value = value;
        }
        public object Value
        {
            get
            {
                return _value;
            }
        }
    }
    public class Signature
    {
        private static byte[] readInt(BinaryReader r)
        {
            int n = getIntSize(r);
            return r.ReadBytes(n);
        }
        private static int getIntSize(BinaryReader r)
        {            
            byte b1 = 0, b2 = 0;
            int size = 0;
            byte bt = r.ReadByte();
            // A byte other than the INTEGER tag 0x02 gives size 0, so readInt returns an empty
            // array after that byte has already been consumed.
            if (bt != 0x02)
                return 0;
            // In long form, 0x81 takes one length byte and 0x82 takes two big-endian bytes; for
            // example, 82 01 01 gives 257. Any other byte is a short-form length.
            bt = r.ReadByte();
            if (bt == 0x81)
                size = r.ReadByte();
            else
                if (bt == 0x82)
            {
                b1 = r.ReadByte();
                b2 = r.ReadByte();
                byte[] b = new byte[] {b2, b1, 0, 0};
                size = BitConverter.ToInt32(b, 0);
            }
            else
                size = bt;
            // Leading zero bytes are skipped and subtracted from size, then the reader steps back
            // one byte. A modulus coded as 02 82 01 01 00 followed by 256 bytes yields those 256
            // bytes.
            while (r.ReadByte() == 0)
                size -= 1;
            r.BaseStream.Seek(-1, SeekOrigin.Current);
            return size;
        }
        public static SignatureKey PrepareRSAKey(string base64Key)
        {
            // --------- Set up stream to decode the asn.1 encoded RSA private key ------
            byte[] key = Convert.FromBase64String(base64Key);
            RSAParameters p;
            using (MemoryStream ms = new MemoryStream(key))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    // Read little-endian, 0x8130 and 0x8230 are the bytes 30 81 and 30 82: an
                    // outer SEQUENCE with a one- or two-byte length, which is skipped.
                    UInt16 @align = br.ReadUInt16();
                    if (@align == 0x8130)
                        br.ReadByte();
                    else
                        if (@align == 0x8230)
                        br.ReadInt16();
                    else
                        return null;
                    // Expects the version INTEGER 02 01 00; anything else returns null.
                    @align = br.ReadUInt16();
                    if (@align != 0x0102)
                        return null;
                    if (br.ReadByte() != 0)
                        return null;
                    byte[] mdus = readInt(br);
                    byte[] pubup = readInt(br);
                    byte[] pvtup = readInt(br);
                    byte[] p1 = readInt(br);
                    byte[] p2 = readInt(br);
                    byte[] exp1 = readInt(br);
                    byte[] exp2 = readInt(br);
                    byte[] u = readInt(br);
                    p = new RSAParameters
                    {
                        Modulus = mdus,
                        Exponent = pubup,
                        D = pvtup,
                        P = p1,
                        Q = p2,
                        DP = exp1,
                        DQ = exp2,
                        InverseQ = u
                    };                    
                }
            }
            return new SignatureKey(p);
        }
        public static string SignRSA(string value, SignatureKey key)
        {
            
            // Non-ASCII chars become '?' before signing.
            byte[] usd = ASCIIEncoding.ASCII.GetBytes(value);            
            RSAParameters p = (RSAParameters)key.Value;
            // ------- creat RSACryptoServiceProvider instance and initialize with private key -----
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(p);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] hashedData;
            hashedData = rsa.SignData(usd, sha);
            return Convert.ToBase64String(hashedData);

        }
        public static string SignRSA(string value, string base64Key)
        {
            SignatureKey key = PrepareRSAKey(base64Key);
            if (key != null)
                return SignRSA(value, key);
            else
                return null;
        }
    }
}
