using System;

namespace EldaDor
{
	// One bit per game mode: (eSnowboardGameModeBits)(1 << (int)mode).
	[Flags]
	public enum eSnowboardGameModeBits
	{
		Freestyle = 1 << (int)eSnowboardGameMode.Freestyle,
		BigAir = 1 << (int)eSnowboardGameMode.BigAir,
		Halfpipe = 1 << (int)eSnowboardGameMode.Halfpipe,
	}
}
