using System;
using System.Text;

namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// This is the top level context for testing as MonaLisa-Scriptlets.
    /// </summary>
    /// <remarks>
    /// This is the top level context for testing as MonaLisa-Scriptlets.
    /// </remarks>
    public interface ITestContext : IBaseTest {
        
        /// <summary>
        /// Simulates a Beep to produce sound on the server console.
        /// </summary>
        /// <remarks>
        /// Simulates a Beep to produce sound on the server console.
        /// </remarks>
        void Beep(int freq);
        
        /// <summary>
        /// Gets the integer value of the given string.
        /// </summary>
        /// <value><b>Integer</b>: Gibt den integer Value des übergebenen String zurück.</value>
        /// <remarks>
        /// La méthode va renvoyer la valeur correspondardant à l'integer qui aura été mis
        /// en mémoire comme un string.
        /// </remarks>
        int IntegerValue { get; }
        
        /// <summary>
        /// Gets the double value of the given string.
        /// </summary>
        /// <value><b>Double</b>: Gibt den double Value des übergebenen String zurück.</value>
        /// <remarks>
        /// La méthode va renvoyer la valeur correspondardant à le double-value qui aura
        /// été mis en mémoire comme un string.
        /// </remarks>
        double DoubleValue { get; }
        
        /// <summary>
        /// This property via script: Name
        /// </summary>
        /// <value><b>String</b>: Das Properties Get gibt den string, die in Name gespeichert wurde auf diese Funktion zurück.<para/><b>String</b>: Das Properties Let speichert den übergebenen String in einer Variable.</value>
        [ScriptAliasName("Inhalt")]
        string Name { get; set; }
        
        /// <summary>
        /// This property via script: StrBuilder
        /// </summary>
        /// <value><b>StringBuilder</b>: Retrieves the StringBuilder property of the test context.
        /// Exposes a StringBuilder object.</value>
        [ScriptAliasName("StringBuilder")]
        StringBuilder StrBuilder { get; }
        
        /// <summary>
        /// Gets the instance of the Testcontext inside in this script's context.
        /// </summary>
        /// <value><b>ITestContext</b>: Gibt eine Instanz der TestContext des Skriptes zurück.</value>
        /// <remarks>
        /// Every script has one of these ScriptContext.TestContext objects that is instantiated
        /// from the class ITestContext. The class can be used unti you want to write your
        /// own class.
        /// </remarks>
        ITestContext TestContext { get; }
    }
}
