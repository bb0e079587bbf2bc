/*
 * Reads an assembly's embedded resource fully as text.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace Common.Tools.ResourceHelpers
{
    public class AssemblyResourceProvider : IAssemblyResourceProvider
    {
        public string GetContent(Assembly assembly, string resourceName)
        {            
            // Substring match, first hit wins: "data.json" matches both "App.data.json" and
            // "olddata.json", whichever the assembly lists first.
            var possibleResourceName =
                assembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(resourceName));
            using (var stream = assembly.GetManifestResourceStream(possibleResourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
