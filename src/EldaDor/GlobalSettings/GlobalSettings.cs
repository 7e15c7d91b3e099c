// The game's namespace EldaDor.GlobalSettings: TouchToSkip imports it and uses nothing of it.
namespace EldaDor.GlobalSettings
{
}
