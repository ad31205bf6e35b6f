/*
 * Read-only indexed collection of KsDateData values with a count.
 */
using Valsano.Data;
namespace Valsano.Utils.CKDM
{
    public interface ICKDMHolidays
    {
        KsDateData this[int index] { get; }
        int Count { get; }
    }
}
