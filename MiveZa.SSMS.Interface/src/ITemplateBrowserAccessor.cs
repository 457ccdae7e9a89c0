/*
 * Contract for getting the folder path selected in a template browser.
 */
namespace MiveZa.SSMS.Interface
{
    public interface ITemplateBrowserAccessor
    {
        string GetSelectedFolderPath();
    }
}
