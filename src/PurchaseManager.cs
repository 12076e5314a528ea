using System;

// Billing stand-in: nothing in this build pays, so onPurchase is only called for an existing purchase mark.
public class PurchaseManager : BehaviourSingleton<PurchaseManager>
{
	public Action onPurchase = () => { };
}
