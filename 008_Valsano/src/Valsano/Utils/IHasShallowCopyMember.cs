/*
 * Lets an object shallow-copy its members onto another given object.
 */
namespace Valsano.Utils
{
    public interface IHasShallowCopyMember
    {
        void ShallowCopyTo(object obj);
    }
}
