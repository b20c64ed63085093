// Stand-in for the CalvoMex.VOB Blowfish library used by calnoTo's EncryptionUtil: Blowfish in
// ECB mode with PKCS7 padding, handed on to BouncyCastle's BlowfishEngine.
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace CalvoMex.VOB
{
    public class Blowfish
    {
        private readonly byte[] key;

        public Blowfish(byte[] key)
        {
            this.key = key;
        }

        public byte[] Encrypt(byte[] data)
        {
            return this.Run(true, data);
        }

        public byte[] Decrypt(byte[] data)
        {
            return this.Run(false, data);
        }

        private byte[] Run(bool forEncryption, byte[] data)
        {
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine(), new Pkcs7Padding());
            cipher.Init(forEncryption, new KeyParameter(this.key));
            return cipher.DoFinal(data);
        }
    }
}
