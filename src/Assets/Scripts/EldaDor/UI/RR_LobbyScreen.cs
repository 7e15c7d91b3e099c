// The game's namespace RR_LobbyScreen: LoadingScreenHandler imports it; none of its classes is left in the first commit.
namespace RR_LobbyScreen
{
}
