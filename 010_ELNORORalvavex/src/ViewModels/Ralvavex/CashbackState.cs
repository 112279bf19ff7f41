/*
 * Results that IRepository.CashbackOrder returns: normal, success, or a specific failure.
 */
namespace ELNORO.Ralvavex.ViewModels.Ralvavex
{
    public enum CashbackState
    {
        Normal,
        NotEnoughPoints,
        WaitUntilNext,
        ErrorUserData,
        RalvavexBurnError,
        Success,
        Error
    }
}
