// Stand-in for Origin.Cryptography.HashProviderBase of the maker's Origin library, which is not served.
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
    public abstract class HashProviderBase
    {
        protected abstract HashAlgorithm CreateAlgorithm();

        /// <summary>
        /// The hash of the UTF-8 text as lower-case hex.
        /// </summary>
        public string GetHashString(string text)
        {
            using (HashAlgorithm algorithm = CreateAlgorithm())
            {
                StringBuilder builder = new StringBuilder();
                foreach (byte b in algorithm.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
