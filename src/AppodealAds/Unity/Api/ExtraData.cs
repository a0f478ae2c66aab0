/*
 * Holds one static string key; the field is not readonly.
 */
namespace AppodealAds.Unity.Api
{
    public class ExtraData
    {
        public static string APPSFLYER_ID = "appsflyer_id";
    }
}
