/*
 * Selects between the default product management view and a calendar view.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public enum ProductManagementView
    {
        Default,
        Calendar
    }
}
