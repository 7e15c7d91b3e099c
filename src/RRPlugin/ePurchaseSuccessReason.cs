namespace RRPlugin
{
	// Why the store gave a product: bought now, or given back by a restore.
	public enum ePurchaseSuccessReason
	{
		Success,
		Restored
	}
}
