// The game's namespaces NorbeTix, NorbeTix.Support, DalvoVo and TelneFen.Support.Supporters: ExtrasMenuHandler imports them and uses nothing of them.
namespace NorbeTix.Support
{
}

namespace DalvoVo
{
}

namespace TelneFen.Support.Supporters
{
}
