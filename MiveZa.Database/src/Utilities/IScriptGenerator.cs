/*
 * Fills a template file from a data object, returning text.
 */
namespace MiveZa.Database.Utilities
{
    public interface IScriptGenerator
    {
        string TemplateExt { get; } 
 
        string GenerateFromFile(string templateFile, object data);
    }
}
