// The game's namespace CraftyUtils: SnowboardTutorialController imports it; none of its classes is left in the first commit.
namespace CraftyUtils
{
}
