/*
 * Contract for anything that can supply a connection string on request.
 */
namespace MiveZa.SSMS.Interface
{
    public interface IConnectionHelper
    {
        string GetConnString();
    }
}
