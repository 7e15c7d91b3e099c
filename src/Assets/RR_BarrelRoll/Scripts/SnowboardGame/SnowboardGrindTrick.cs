namespace EldaDor
{
	// A grind the pawn tries or does on a grind track: the stick direction when it started and the side of the rail
	// give the slide; None when the pawn is not trying to grind
	public struct SnowboardGrindTrick
	{
		// Order matters: the animator gets (int) as its grind type
		public enum eGrindType
		{
			None,
			FiftyFifty,
			BoardSlide,
			LipSlide,
			NoseSlide,
			TailSlide,
		}

		public enum eGrindSide
		{
			None,
			Frontside,
			Backside,
		}

		// The trick stick when the grind starts: none for a 50-50, up/down for a nose/tail slide, left/right for a board
		// or lip slide, which one by the side the rail is on
		public enum eGrindDirection
		{
			None,
			Up,
			Down,
			Left,
			Right,
		}

		private eGrindType m_grindType;
		private eGrindSide m_side;
		private eGrindDirection m_direction;

		public eGrindType GrindType
		{
			get { return m_grindType; }
		}

		public eGrindSide Side
		{
			get { return m_side; }
		}

		public SnowboardGrindTrick()
		{
			m_grindType = eGrindType.None;
			m_side = eGrindSide.None;
			m_direction = eGrindDirection.None;
		}

		public SnowboardGrindTrick(eGrindDirection aDirection, eGrindSide aSide)
		{
			m_direction = aDirection;
			m_side = aSide;

			switch (aDirection)
			{
				case eGrindDirection.Up:
					m_grindType = eGrindType.NoseSlide;
					break;
				case eGrindDirection.Down:
					m_grindType = eGrindType.TailSlide;
					break;
				case eGrindDirection.Left:
					m_grindType = (aSide == eGrindSide.Backside) ? eGrindType.LipSlide : eGrindType.BoardSlide;
					break;
				case eGrindDirection.Right:
					m_grindType = (aSide == eGrindSide.Frontside) ? eGrindType.LipSlide : eGrindType.BoardSlide;
					break;
				default:
					m_grindType = eGrindType.FiftyFifty;
					break;
			}
		}

		// The same grind rebuilt from its replicated type and side
		public SnowboardGrindTrick(eGrindType aGrindType, eGrindSide aSide)
		{
			m_grindType = aGrindType;
			m_side = aSide;

			switch (aGrindType)
			{
				case eGrindType.NoseSlide:
					m_direction = eGrindDirection.Up;
					break;
				case eGrindType.TailSlide:
					m_direction = eGrindDirection.Down;
					break;
				case eGrindType.BoardSlide:
					m_direction = (aSide == eGrindSide.Backside) ? eGrindDirection.Right : eGrindDirection.Left;
					break;
				case eGrindType.LipSlide:
					m_direction = (aSide == eGrindSide.Frontside) ? eGrindDirection.Right : eGrindDirection.Left;
					break;
				default:
					m_direction = eGrindDirection.None;
					break;
			}
		}

		// Whether the rider faces back along the rail: riding switch, or turned the other way for a left slide
		public bool IsBackwards(bool aReversedStance)
		{
			if (m_direction == eGrindDirection.Left)
			{
				return !aReversedStance;
			}
			return aReversedStance;
		}
	}
}
