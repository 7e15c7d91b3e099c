using EldaDor;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// Snowboard gameplay: the tricks a rider tries
	public class GameplayTests
	{
		public GameplayTests()
		{
			PlayerLoop.Reset();
		}

		// A grind rebuilt on a remote client from its replicated type and side is the same slide, facing the same way
		[Theory]
		[InlineData(SnowboardGrindTrick.eGrindDirection.Left, SnowboardGrindTrick.eGrindSide.Frontside, SnowboardGrindTrick.eGrindType.BoardSlide)]
		[InlineData(SnowboardGrindTrick.eGrindDirection.Left, SnowboardGrindTrick.eGrindSide.Backside, SnowboardGrindTrick.eGrindType.LipSlide)]
		[InlineData(SnowboardGrindTrick.eGrindDirection.Right, SnowboardGrindTrick.eGrindSide.Frontside, SnowboardGrindTrick.eGrindType.LipSlide)]
		[InlineData(SnowboardGrindTrick.eGrindDirection.Right, SnowboardGrindTrick.eGrindSide.Backside, SnowboardGrindTrick.eGrindType.BoardSlide)]
		[InlineData(SnowboardGrindTrick.eGrindDirection.Up, SnowboardGrindTrick.eGrindSide.Backside, SnowboardGrindTrick.eGrindType.NoseSlide)]
		[InlineData(SnowboardGrindTrick.eGrindDirection.None, SnowboardGrindTrick.eGrindSide.None, SnowboardGrindTrick.eGrindType.FiftyFifty)]
		public void ReplicatedGrindIsTheSameSlide(SnowboardGrindTrick.eGrindDirection aDirection, SnowboardGrindTrick.eGrindSide aSide, SnowboardGrindTrick.eGrindType aExpected)
		{
			SnowboardGrindTrick tried = new SnowboardGrindTrick(aDirection, aSide);
			SnowboardGrindTrick replicated = new SnowboardGrindTrick(tried.GrindType, tried.Side);

			Assert.Equal(aExpected, tried.GrindType);
			Assert.Equal(aExpected, replicated.GrindType);
			Assert.Equal(tried.IsBackwards(false), replicated.IsBackwards(false));
			Assert.Equal(tried.IsBackwards(true), replicated.IsBackwards(true));
		}
	}
}
