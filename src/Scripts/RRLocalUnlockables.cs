// The game's namespace RRLocalUnlockables: SnowboardObjectiveSlide imports it; none of its classes is left in the first commit.
namespace RRLocalUnlockables
{
}
