namespace EldaDor
{
	// A grab the pawn tries to hold in the air; None when no grab is wanted (a value: an unset one is None)
	public struct SnowboardGrabTrick
	{
		// Order matters: the animator gets (int) as its grab type and matches state names by these names
		public enum eGrabType
		{
			None,
			Indy,
			Melon,
			Method,
			Mute,
			NoseGrab,
			Tail,
			Stalefish,
			Crail,
			Roastbeef,
			Seatbelt,
		}

		private eGrabType m_type;

		public eGrabType Type
		{
			get { return m_type; }
		}

		public SnowboardGrabTrick() : this(eGrabType.None)
		{
		}

		public SnowboardGrabTrick(eGrabType aType)
		{
			m_type = aType;
		}

		public override string ToString()
		{
			return m_type.ToString();
		}
	}
}
