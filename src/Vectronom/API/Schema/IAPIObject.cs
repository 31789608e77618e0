/*
 * Schema objects that accept an APIState; the interface requires only a setter.
 */
namespace Vectronom.API.Schema
{
    public interface IAPIObject
    {
        APIState API { set; }
    }
}
