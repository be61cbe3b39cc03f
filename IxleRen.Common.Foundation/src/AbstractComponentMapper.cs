using System;
using System.Reflection;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// This is an abstract class that extends the AbstractMapper, allowing Mappers to give editor information
    /// </summary>
    public class AbstractComponentMapper : AbstractMapper
    {
        /// <summary>
        /// This will be added to the fully-qualified class name of the editor
        /// </summary>
        public virtual string EditorClassName { get { return string.Empty; } }
        /// <summary>
        /// This will be added to the fully-qualified assemply name of the editor
        /// </summary>
        public virtual string EditorAssemblyName { get { return string.Empty; } }
        /// <summary>
        /// This will be set as the IxleRenComponentType
        /// </summary>
        public virtual IxleRenComponentType IxleRenComponentType { get { return IxleRenComponentType.None; } }

        /// <summary>
        /// Get the type of the editor.
        /// </summary>
        /// <returns>The type of the editor</returns>
        public Type GetEditorType()
        {
            // Stays null when no editor assembly is named, so callers must handle a null result;
            // mappers that keep the default empty names have no editor.
            Type editorType = null;
            // Only the assembly name is checked; an empty EditorClassName still reaches GetType.
            if (!string.IsNullOrEmpty(EditorAssemblyName))
            {
                // Assembly.Load throws if the assembly cannot be found, while GetType returns null
                // when the class name is not in it.
                editorType = Assembly.Load(EditorAssemblyName).GetType(EditorClassName);
            }
            return editorType;
        }
    }
}
