/*
 * Contract for reading a results grid's contents as a DataSet.
 */
using System.Data;

namespace MiveZa.SSMS.Interface
{
    public interface IResultsGridAccessor
    {
        DataSet GetDataSet();
    }
}
