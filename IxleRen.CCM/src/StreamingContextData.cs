/*
 * Holds script key/value data at three nested levels, indexed 0 to 2. Entering a level gives it a
 * fresh empty dictionary and clears all deeper levels; leaving a level clears it and all deeper
 * levels. Reads and writes succeed only for a level that is currently entered.
 */
using System.Collections.Generic;
using IxleRen.Common.Types;
using Newtonsoft.Json;

namespace IxleRen.CCM
{
    public class StreamingContextData
    {
        private readonly Dictionary<string,string>[] _contexts;

        public StreamingContextData()
        {
            _contexts = new Dictionary<string, string>[3];
            _contexts[0] = null;
            _contexts[1] = null;
            _contexts[2] = null;
        }

        /// <summary>
        /// level must be 0 to 2, or the array index throws. For example, EnterLevel(1) discards
        /// level 2 but keeps the values at level 0.
        /// </summary>
        public void EnterLevel(int level)
        {
            _contexts[level] = new Dictionary<string, string>();

            for (int i = level+1; i < 3; ++i) {
                _contexts[i] = null;
            }
        }

        public void LeaveLevel(int level)
        {
            _contexts[level] = null;

            for (int i = level+1; i < 3; ++i) {
                _contexts[i] = null;
            }
        }

        public string GetValue(int level, string key)
        {
            string value;

            if (level >= 0 && level < 3 && _contexts[level] != null && _contexts[level].TryGetValue(key, out value)) {
                 return value;
            }

            throw new IxleRenException("Script Data '" + key + "' is not available at level " + level + " in this context.");
        }

        public void SetValue(int level, string key, string value)
        {
            if (level >= 0 && level < 3 && _contexts[level] != null) {
                _contexts[level][key] = value;
              
            } else {
                throw new IxleRenException("Script Data at level " + level + " cannot be set in this context.");
            }
        }
    }
}
