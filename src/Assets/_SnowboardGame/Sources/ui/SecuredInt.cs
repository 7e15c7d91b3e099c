namespace EldaDor.UI
{
	// An int kept XOR'd with a random key, so the amount is not plainly in memory (like RRSecuredLong).
	// A struct: the screens use it as default(SecuredInt) and read 0 from it.
	public struct SecuredInt
	{
		int m_data;
		int m_key;

		public int Data
		{
			get { return m_data ^ m_key; }
			set
			{
				if (m_key == 0)
				{
					m_key = UnityEngine.Random.Range(1, int.MaxValue);
				}
				m_data = value ^ m_key;
			}
		}
	}
}
