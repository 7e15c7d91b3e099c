// The game's namespace Locale_EN_US: TrackSelectionHandler imports it and uses nothing of it.
namespace Locale_EN_US
{
}
