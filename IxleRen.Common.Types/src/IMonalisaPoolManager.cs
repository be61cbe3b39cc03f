namespace IxleRen.Common.Types {
    /// <summary>
    /// IMonaLisaPoolManager ist ein Objekt, mit dem auf verschiedene IMonaLisaPools zugegriffen werden kann.
    /// Über GetPool kann ein Pool abgerufen werden. 
    /// </summary>
    public interface IMonalisaPoolManager {
        
        /// <summary>
        /// Liefert eine Referenz auf den Pool mit dem entsprechenden Namen
        /// zurück.
        /// </summary>
        /// <param name="varName">Name des Pools.</param>
        IMonalisaPool GetPool(string varName);

        /// <summary>
        /// Try form of GetPool that reports a missing name as false. As an out parameter, pool is
        /// assigned on every return.
        /// </summary>
        bool TryGetPool(string poolName, out IMonalisaPool pool);

        /// <summary>
        /// An array of names, fixed at the time of the call.
        /// </summary>
        string[] GetPoolNames();
        
        /// <summary>
        /// Lässt einen neuen Pool zu. Über das von AddPool zurückgegebene Objekt kann man<para/>
        /// dann auf den Pool zugreifen.
        /// </summary>
        /// <param name="poolName">Name des Pools.</param>
        IMonalisaPool AddPool(string poolName);
                
        /// <summary>
        /// Registers an existing pool under poolName, while AddPool(string) creates a pool and
        /// returns it.
        /// </summary>
        void AddPool(string poolName, IMonalisaPool pool);

        /// <summary>
        /// Entfernt einen Pool! Dieser ist von nun an nicht mehr abrufbar, die<para/>
        /// Variablen darin gehen verloren!
        /// </summary>
        /// <param name="poolName">Name des Pools.</param>
        void RemovePool(string poolName);
    }
}
