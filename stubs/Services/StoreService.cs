// Stand-in for the app store plugin (in-app purchases): every purchase answers unpaid; only a test's
// own CompleteTestPurchase completes one.
using System;

public class StoreService
{
	public event Action<eIAP> OnPurchaseSuccess;
	public event Action<eIAP> OnPurchaseCancelled;
	public event Action<eIAP, string> OnPurchaseFailed;
	public event Action OnProductsSet;

	public void Purchase(eIAP id)
	{
		if (OnPurchaseFailed != null)
			OnPurchaseFailed(id, "No store here: not paid.");
	}

	/// <summary>Test only: the store reports the purchase as paid.</summary>
	public void CompleteTestPurchase(eIAP id)
	{
		if (OnPurchaseSuccess != null)
			OnPurchaseSuccess(id);
	}
}
