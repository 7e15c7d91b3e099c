// The game's board library namespace: SnowboardInAirPhysics imports it and uses nothing of it.
namespace RR_BoardLibrary
{
}
