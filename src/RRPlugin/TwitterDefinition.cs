namespace RRPlugin
{
	// The game's Twitter app.
	public class TwitterDefinition
	{
		public readonly string ConsumerKey;
		public readonly string ConsumerSecret;

		public TwitterDefinition(string aConsumerKey, string aConsumerSecret)
		{
			ConsumerKey = aConsumerKey;
			ConsumerSecret = aConsumerSecret;
		}
	}
}
