/*
 * Serializable database kinds, where several alias names share the numbers of the main members.
 */
using System;


namespace IxleRen.Common.Types {

    [Serializable()]
    public enum DBType {
        
        DBUnknown,

        DBMsSql,

        DBOracle,

        DBOleDb,

        DBOdbc,

        /// <summary>
        /// Value 5 has no member, and DBSap is 6.
        /// </summary>
        DBSap = 6,

        /// <summary>
        /// No database type given.
        /// </summary>
        DBNone = DBUnknown,
        Void = DBNone,
        SQLServer = DBMsSql,
        Oracle = DBOracle,
        DBTypeOracle = DBOracle,
    }
}
