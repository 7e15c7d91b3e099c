// The game's namespace RRUI: six SnowboardObjective classes import it; none of its classes is left in the first commit.
namespace RRUI
{
}
