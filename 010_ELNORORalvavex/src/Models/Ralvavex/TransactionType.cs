/*
 * Provisional or final, positive or negative transactions, plus Empty.
 */
namespace ELNORO.Ralvavex.Models.Ralvavex
{
    public enum TransactionType
    {
        ProvisionalPositiv,
        ProvisionalNegativ,
        Positiv,
        Negativ,
        Empty
    }
}
