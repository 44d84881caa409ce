/*
 * Checks an RSA PKCS#1 v1.5 signature over a SHA-1 digest, using a public key given as a raw byte
 * blob from which the modulus and exponent are copied at fixed offsets. VerifySignature hashes the
 * data, builds the key through GetRsaParameters and passes both the hash and the signature to a
 * signature deformatter.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace RalbeVex.Private
{
    public class AY_CryptUtil
    {
        public static RSAParameters GetRsaParameters_2048_Bit_PKCS1_v1_5(byte[] publicKey)
        {
            RSAParameters rsaParameter = new RSAParameters();

            // The blob must hold at least 294 bytes: bytes 33 to 288 become the 256-byte modulus
            // and bytes 291 to 293 the 3-byte exponent, and a shorter array throws
            // IndexOutOfRangeException.
            int indexModulus = 33;
            int lengthModulus = 256;
            byte[] byteModulus = new byte[lengthModulus];
            for (int i = 0; i < lengthModulus; i ++) {
                byteModulus[i] = publicKey[indexModulus + i];
            }

            int indexExponent = 291;
            int lengthExponent = 3;
            byte[] byteExponent = new byte[lengthExponent];
            for (int i = 0; i < lengthExponent; i ++) {
                byteExponent[i] = publicKey[indexExponent + i];
            }

            rsaParameter.Modulus = byteModulus; 
            rsaParameter.Exponent = byteExponent;
            return rsaParameter;
        }

        public static bool VerifySignature_2048_Bit_PKCS1_v1_5(byte[] data, byte[] signature, byte[] publicKey)
        {
            SHA1 shaM = SHA1.Create();
            byte[] hashedData = shaM.ComputeHash(data);

            RSAParameters rsaParameters = AY_CryptUtil.GetRsaParameters_2048_Bit_PKCS1_v1_5(publicKey);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(2048);
            RSA.ImportParameters(rsaParameters);

            RSAPKCS1SignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(RSA);
            RSADeformatter.SetHashAlgorithm("SHA1");
            return RSADeformatter.VerifySignature(hashedData, signature);
        }
    }
}
