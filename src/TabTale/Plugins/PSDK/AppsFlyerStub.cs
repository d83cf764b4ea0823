/*
 * Supplies an AppsFlyer service whose purchase reporting and started event do nothing and which
 * returns itself as its own implementation.
 */
namespace TabTale.Plugins.PSDK
{
    public class AppsFlyerStub : IPsdkAppsFlyer, IPsdkService
    {
        public AppsFlyerStub()
        {
        }

        public void ReportPurchase(string price, string currency)
        {
        }
        public IPsdkAppsFlyer GetImplementation()
        {
            return this;
        }
        public void psdkStartedEvent() { }
    }
}
