using System.Collections.Generic;

namespace IxleRen.Common.Types {
    /// <summary>
    /// IMonaLisaPool bietet eine Schnittstelle, mit der in einem Pool mit Namen im<para/>
    /// KeyValuePair-Format Variablen hinzugefügt werden können. 
    /// </summary>
    public interface IMonalisaPool {
        
        /// <summary>
        /// Fügt dem Pool eine neue Variable hinzu.
        /// </summary>
        void AddVariable(string varName, MonalisaVariable varValue);

        /// <summary>
        /// Looks up a single variable by the name given to AddVariable.
        /// </summary>
        MonalisaVariable GetVariable(string varName);

        /// <summary>
        /// Returns an array, so variables added later do not appear in it.
        /// </summary>
        KeyValuePair<string, MonalisaVariable>[] GetVariables();
    }
}
