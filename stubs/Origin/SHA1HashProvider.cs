// Stand-in for Origin.Cryptography.SHA1HashProvider of the maker's Origin library, which is not served.
using System.Security.Cryptography;

namespace Origin.Cryptography
{
    public class SHA1HashProvider : HashProviderBase
    {
        protected override HashAlgorithm CreateAlgorithm()
        {
            return SHA1.Create();
        }
    }
}
