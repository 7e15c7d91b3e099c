// The game's namespace RRLocalization: SnowboardObjectiveSlide imports it; none of its classes is left in the first commit.
namespace RRLocalization
{
}
