/*
 * How a movie is offered; Undefined comes first, so it is the default zero value.
 */
namespace Shared.ViewModels
{
    public enum OfferingType
    {
        Undefined,
        Free,
        Rental,
        Purchase
    }
}
