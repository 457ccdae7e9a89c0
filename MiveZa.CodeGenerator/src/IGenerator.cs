namespace MiveZa.CodeGenerator
{
    /// <summary>
    /// Produces code text from a template file and the data it is applied to.
    /// </summary>
    public interface IGenerator
    {
        string GenerateFromFile(string templateFile, string data);
    }
}
