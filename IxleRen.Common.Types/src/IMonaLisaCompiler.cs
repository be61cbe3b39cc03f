/*
 * Compiles script text into an Assembly or raw bytes and wraps compiled code as
 * IInstructionContainer objects; SetTarget takes a target namespace, class and class type.
 */
using System.Reflection;

namespace IxleRen.Common.Types {
    
    
    public interface IMonaLisaCompiler {
        
        /// <summary>
        /// Each of the three CompileScript overloads adds parameters to the one before it, first a
        /// ScriptAndConditionContext and then a MonalisaScriptDefinition, and lastCodeFileName is
        /// the last parameter in all of them.
        /// </summary>
        Assembly CompileScript(string scriptIndex, string scriptContent, string outputFileName, bool debug, string baseClass, string lastCodeFileName);

        Assembly CompileScript(string scriptIndex, string scriptContent, string outputFileName, bool debug, string baseClass, ScriptAndConditionContext context, string lastCodeFileName);

        Assembly CompileScript(string scriptIndex, string scriptContent, string outputFileName, bool debug, string baseClass, ScriptAndConditionContext context, MonalisaScriptDefinition scriptDefinition, string lastCodeFileName);

        /// <summary>
        /// Takes the same parameters as the fullest CompileScript overload but returns a byte array
        /// instead of an Assembly.
        /// </summary>
        byte[] CompileScriptAsBytes(string scriptIndex, string scriptContent, string outputFileName, bool debug, string baseClass, ScriptAndConditionContext context, MonalisaScriptDefinition scriptDefinition, string lastCodeFileName);
        
        IInstructionContainer CreateInstructionContainer();
        
        IInstructionContainer CreateInstructionContainer(string assemblyFileName);
        
        IInstructionContainer CreateInstructionContainer(Assembly assembly);
        
        IInstructionContainer CreateInstructionContainer(Assembly assembly, string methodName, string classType);
        
        void SetTarget(string targetNamespace, string targetClass, string classType);
    }
}
