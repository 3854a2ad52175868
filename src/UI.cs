// Service_PlayerData.cs has `using UI;`: the namespace only has to exist.
namespace UI
{
}
