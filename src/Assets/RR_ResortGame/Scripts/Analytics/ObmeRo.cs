// The game's namespace ObmeRo: three of its files import it; none of its classes is left in the first commit.
namespace ObmeRo
{
}
