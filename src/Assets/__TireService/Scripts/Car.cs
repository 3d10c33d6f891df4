/*
 * Declares the tire-service car as a CarBase subclass with no members.
 */
namespace TireService
{
    public class Car : CarBase
    {
    }
}
