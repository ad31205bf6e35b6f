/*
 * Loads a plugin assembly that sits next to the executing assembly and pulls one MEF export of
 * type T, under the contract name "KsDekiSpartKSSafetyReport", into m_Utils for subclasses to
 * forward calls to. If the file is missing, the constructor throws FileNotFoundException. If a
 * type fails to load while the export is resolved, m_Utils keeps its default value.
 */
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;
using Valsano.Utils;

namespace Valsano.DekiSpart.KSSafetyReport
{
    public class KSSRBaseUtils<T> where T : IKSSRBaseUtils
    {
        protected T m_Utils;

        protected KSSRBaseUtils(string coreFile)
        {
            var pathString = new PathString();
            pathString = (PathString)SystemEnvironmentUtility.GetAssemblyPathName(Assembly.GetExecutingAssembly());
            pathString = (PathString)(pathString.GetPath() + coreFile);
            if (File.Exists(pathString))
            {
                var assemblyCatalog = new AssemblyCatalog(pathString);
                var container = new CompositionContainer(assemblyCatalog);
                try
                {
                    m_Utils = container.GetExportedValue<T>("KsDekiSpartKSSafetyReport");
                }
                catch (ReflectionTypeLoadException)
                {
                    //nullのまま
                }
            }
            else
            {
                // Only the file name, not the full path, goes into the message.
                var message = string.Format("{0} is not found", pathString.GetFileName(true));
                throw new FileNotFoundException(message);
            }
        }
    }
}
