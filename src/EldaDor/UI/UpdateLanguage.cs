// The game's namespace UpdateLanguage: SnowboardTutorialController imports it; none of its classes is left in the first commit.
namespace UpdateLanguage
{
}
