/*
 * Keeps a DBParameter together with an IDataParameter in one object. Both references come from the
 * constructor, and both can be replaced later through their properties. The holder reads neither
 * object and changes neither one.
 */
using System.Data;
using IxleRen.Common.Utils;
using IxleRen.Common.Types;


namespace IxleRen.Odin.DataAccess
{
    public class OutputParameterHolder
    {
        private DBParameter fParameter = null;
        private IDataParameter fDBParameter = null;

        public OutputParameterHolder(DBParameter parameter, IDataParameter dbParameter)
        {
            fParameter = parameter;
            fDBParameter = dbParameter;
        }

        public DBParameter Parameter
        {
            get { return fParameter; }
            set { fParameter = value; }
        }

        public IDataParameter DBParameter
        {
            get { return fDBParameter; }
            set { fDBParameter = value; }
        }
    }
}
