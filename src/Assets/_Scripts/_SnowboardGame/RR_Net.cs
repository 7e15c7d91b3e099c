// The game's networking namespace: SnowboardPlayerState and SnowboardReplicationController import it and use nothing of it.
namespace RR_Net
{
}
