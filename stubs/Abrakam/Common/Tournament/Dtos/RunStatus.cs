// Roguebook stand-in: the player's run status in a tournament.
namespace Abrakam.Common.Tournament.Dtos
{
    public enum RunStatus
    {
        InProgress,
        UserPendingConfirmation
    }
}
