// Stand-in for Unity IAP (UnityEngine.Purchasing), answered by StandInStore.

namespace UnityEngine.Purchasing
{
	// The module also carries the Google Play configuration (the licence key, kept as given).
	public class StandardPurchasingModule : IGooglePlayConfiguration
	{
		private static StandardPurchasingModule instance;

		// An old IAP setting; the stand-in is the only store, so it changes nothing.
		public bool useMockBillingSystem { get; set; }
		public string publicKey { get; private set; }

		public static StandardPurchasingModule Instance()
		{
			if (instance == null) instance = new StandardPurchasingModule();
			return instance;
		}

		public void SetPublicKey(string key) { publicKey = key; }
	}
}
