/*
 * Exposes one public static string key that, lacking readonly, stays reassignable.
 */
namespace AppodealAds.Unity.Api
{
    public class ExtraData
    {
        public static string APPSFLYER_ID = "appsflyer_id";
    }
}
