using System.Text;

namespace RC.Crypt
{
    // Symmetric XOR used by the save protection (strings) and the remote config (bytes).
    // The key is used as its bytes from the least significant one up to the highest non-zero
    // one (0xDEADBEEF gives EF BE AD DE), repeated over the data: item i is XORed with key byte
    // i % n. Applying it twice gives the input back. Config bytes are UTF-8 text once decoded.
    public static class CryptUtils
    {
        public static string CryptDecriptString(string data, ulong key)
        {
            byte[] keyBytes = getKeyBytes(key);
            StringBuilder result = new StringBuilder(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                result.Append((char)(data[i] ^ keyBytes[i % keyBytes.Length]));
            }
            return result.ToString();
        }

        public static string DecryptString(byte[] data, ulong key)
        {
            return Encoding.UTF8.GetString(cryptDecriptBytes(data, key));
        }

        private static byte[] cryptDecriptBytes(byte[] data, ulong key)
        {
            byte[] keyBytes = getKeyBytes(key);
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
            }
            return result;
        }

        private static byte[] getKeyBytes(ulong key)
        {
            int count = 1;
            for (int i = 1; i < 8; i++)
            {
                if ((key >> (8 * i)) != 0)
                {
                    count = i + 1;
                }
            }
            byte[] keyBytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                keyBytes[i] = (byte)(key >> (8 * i));
            }
            return keyBytes;
        }
    }
}
