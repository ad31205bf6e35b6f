/*
 * Holds one process-wide ILormedorEnvironment in a static field and forwards path requests to it.
 * SetEnvironment must be called before any path getter; those getters call through the field
 * without a null check, so they throw NullReferenceException when no environment has been set.
 * HasEnvironment checks for this first, and Is<T> tests the environment's type. A later
 * SetEnvironment call replaces the environment for every caller.
 */
namespace Valsano.Utils
{
    public static class LormedorEnvironmentWrapper
    {
        private static ILormedorEnvironment environment;

        public static bool HasEnvironment()
        {
            return (LormedorEnvironmentWrapper.environment != null);
        }

        public static bool Is<T>() where T : class, ILormedorEnvironment
        {
            // The as cast yields null both when no environment is set and when it is not a T, so
            // both cases return false.
            return (LormedorEnvironmentWrapper.environment as T) != null;
        }

        public static void SetEnvironment(ILormedorEnvironment environment)
        {
            LormedorEnvironmentWrapper.environment = environment;
        }

        public static string GetCommonFilesBinPath()
        {
            return LormedorEnvironmentWrapper.environment.GetCommonFilesBinPath();
        }

        public static string GetCommonFilesExternalBinPath()
        {
            return environment.GetCommonFilesExternalBinPath();
        }

        public static string GetCommonFilesPath()
        {
            return environment.GetCommonFilesPath();
        }

        public static string GetTempPath()
        {
            return environment.GetTempPath();
        }

        public static string GetTempFileName()
        {
            return environment.GetTempFileName();
        }

    }
}
