/*
 * Exposes a read-only integer ID for implementing types.
 */
namespace Valsano.Utils.Drawing
{
    public interface IHasID
    {
        int ID { get; }
    }
}
