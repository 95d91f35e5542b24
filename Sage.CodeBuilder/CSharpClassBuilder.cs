using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Sage.Diagnostics;

namespace Sage.CodeBuilder
{
    /// <summary>
    /// Compiles a namespace unit in memory and creates an instance of one of its classes.
    /// </summary>
    public class CSharpClassBuilder
    {
        #region Members
        private readonly NamespaceUnit m_unit;
        private readonly List<string> m_referenceFileNames = new List<string>();
        #endregion

        /// <summary>
        /// Creates a builder for the given namespace unit.
        /// </summary>
        public CSharpClassBuilder(NamespaceUnit unit)
        {
            m_unit = unit;
        }

        /// <summary>
        /// Adds an assembly the source is compiled against, by file name, for example
        /// "Sage.Parser.dll". The file is looked for beside the running program, then among the
        /// loaded assemblies.
        /// </summary>
        public void AddAssemblyReference(string fileName)
        {
            m_referenceFileNames.Add(fileName);
        }

        /// <summary>
        /// Compiles the unit into an in-memory assembly of the given name, loads it and returns a
        /// new instance of the named type. Returns null when the source does not compile (each
        /// error is written to the error trace) or the type is not found.
        /// </summary>
        public object BuildToObject(string assemblyName, string typeName)
        {
            SyntaxTree tree = CSharpSyntaxTree.ParseText(m_unit.ToString());
            CSharpCompilation compilation = CSharpCompilation.Create(assemblyName,
                new SyntaxTree[] { tree },
                CollectReferences(),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

            using (MemoryStream image = new MemoryStream())
            {
                EmitResult result = compilation.Emit(image);
                if (!result.Success)
                {
                    foreach (Diagnostic diagnostic in result.Diagnostics)
                    {
                        if (diagnostic.Severity == DiagnosticSeverity.Error)
                        {
                            ErrorTrace.WriteLine(this, diagnostic.ToString());
                        }
                    }
                    return null;
                }

                // Each load goes into a context of its own that falls back to the default one, so
                // the same assembly name can be built again and references bind to the assemblies
                // already loaded.
                Assembly assembly = Assembly.Load(image.ToArray());
                Type type = assembly.GetType(typeName);
                return type == null ? null : Activator.CreateInstance(type);
            }
        }

        #region Private Methods
        /// <summary>
        /// The framework assemblies plus the added references, one per file name.
        /// </summary>
        private List<MetadataReference> CollectReferences()
        {
            Dictionary<string, string> paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string platform = (string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES");
            foreach (string path in platform.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                paths[Path.GetFileName(path)] = path;
            }
            foreach (string fileName in m_referenceFileNames)
            {
                string path = FindReference(fileName);
                if (path != null)
                {
                    paths[fileName] = path;
                }
            }

            List<MetadataReference> references = new List<MetadataReference>();
            foreach (string path in paths.Values)
            {
                references.Add(MetadataReference.CreateFromFile(path));
            }
            return references;
        }

        /// <summary>
        /// The path of a referenced file beside the program or of a loaded assembly, or null.
        /// </summary>
        private static string FindReference(string fileName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, fileName);
            if (File.Exists(path))
            {
                return path;
            }
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!loaded.IsDynamic && loaded.Location.Length > 0
                    && string.Equals(Path.GetFileName(loaded.Location), fileName, StringComparison.OrdinalIgnoreCase))
                {
                    return loaded.Location;
                }
            }
            return null;
        }
        #endregion
    }
}
