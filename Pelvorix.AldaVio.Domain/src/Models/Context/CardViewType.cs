/*
 * Chooses whether cards are shown as individual cards or as a list.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public enum CardViewType
    {
        Card,
        List
    }
}
