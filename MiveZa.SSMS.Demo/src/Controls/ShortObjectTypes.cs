/*
 * Declares five enum members whose implicit values run from 0 for U to 4 for TF.
 */
namespace MiveZa.SSMS.Demo.Controls
{
    public enum ShortObjectTypes
    {
        U,
        V,
        P,
        FN,
        TF
    }
}
