namespace RRPlugin
{
	// A product sold in the game and the id the store knows it by.
	public class ProductDefinition
	{
		public readonly IAPKeys.ProductKeys Key;
		public readonly string ProductKey;

		public ProductDefinition(IAPKeys.ProductKeys aKey, string aProductKey)
		{
			Key = aKey;
			ProductKey = aProductKey;
		}
	}
}
