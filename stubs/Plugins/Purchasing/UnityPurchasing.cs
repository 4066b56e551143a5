// Stand-in for Unity IAP (UnityEngine.Purchasing), answered by StandInStore.

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { StandInStore.Initialize(listener, builder); }
	}
}
