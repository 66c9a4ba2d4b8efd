/*
 * Keeps one shared SoftdogDataProvider, created lazily by InitSoftDog, and routes reads and writes
 * of a SoftDogModel through it.
 */
using Softdog;

namespace SealManamer.Helper
{
    public class SoftdogHelper
    {
        public static SoftdogDataProvider provider;
        public static bool InitSoftDog()
        {
            try
            {
                // Only the first successful call builds the provider; later calls return true
                // without re-initialising it.
                if (provider == null)
                {
                    provider = new SoftdogDataProvider();
                    provider.InitDataSource("SOFTDOG_PASSWORD_PLACEHOLDER");
                }
                return true;
            }
            catch (System.Exception)
            {
                // A failed initialisation leaves provider null, so a later call retries, and
                // RegistSoftDog and GetSoftDogData return false or null in the meantime.
                provider = null;
                return false;
            }
        }

        public static bool RegistSoftDog(SoftDogModel model)
        {
            if (provider != null)
            {
                provider.SetData(model);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static SoftDogModel GetSoftDogData()
        {
            if (provider != null)
            {
                return provider.GetData();
            }
            else
            {
                return null;
            }
        }
    }
}
