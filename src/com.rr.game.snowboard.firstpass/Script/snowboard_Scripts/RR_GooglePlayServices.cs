// The game's Google Play services namespace: snowboard_SnowboardGroundPhysics imports it and uses nothing of it.
namespace RR_GooglePlayServices
{
}
