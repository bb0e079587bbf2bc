/*
 * Returns the text content of a named embedded resource in an assembly.
 */
using System.Reflection;

namespace Common.Tools.ResourceHelpers
{
    public interface IAssemblyResourceProvider
    {
        string GetContent(Assembly assembly, string resourceName);
    }
}
