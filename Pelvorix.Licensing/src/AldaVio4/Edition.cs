/*
 * Editions for AldaVio4 licenses; Undefined is the default first member.
 */
namespace Pelvorix.Licensing.AldaVio4
{
    public enum Edition
    {
        Undefined,
        Standard,
        Professional,
        Enterprise
    }
}
