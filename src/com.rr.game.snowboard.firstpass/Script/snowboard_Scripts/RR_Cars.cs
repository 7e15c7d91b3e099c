// The game's vehicle physics namespace: snowboard_SnowboardGroundPhysics imports it and uses nothing of it.
namespace RR_Cars
{
}
