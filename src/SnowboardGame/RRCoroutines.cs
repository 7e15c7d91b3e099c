// The game's coroutine helpers namespace: SnowboardPhysicsComponent imports it and uses nothing of it.
namespace RRCoroutines
{
}
