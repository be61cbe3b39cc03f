using System;
using System.Reflection;

namespace IxleRen.Studio.Common
{
    /// <summary>
    /// What the shell that hosts the modules tells them about itself.
    /// </summary>
    public interface IShellApplicationService
    {
        /// <summary>True inside the studio; false in a standalone shell, which reads its settings instead.</summary>
        bool IsCalvetroStudio { get; }
    }

    /// <summary>
    /// The shell's list of loaded module assemblies.
    /// </summary>
    public interface IModuleInformation
    {
        void Register(Assembly moduleAssembly);
    }

    /// <summary>
    /// Names of the shell's ribbon places that modules add widgets to.
    /// </summary>
    public static class StudioConstants
    {
        public const string AdministrationRibbonChunk = "Administration";
    }
}
