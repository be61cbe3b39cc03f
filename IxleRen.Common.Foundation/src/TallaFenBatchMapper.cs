/*
 * Describes the batch manager text component to the mapper layer: its component type, simple and
 * display names, full class name and assembly. It also returns a static property descriptor
 * collection that all instances share.
 */
using System.ComponentModel;
using System.Data.Odbc;
using System.Xml.Serialization;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.Foundation;
#pragma warning disable 1591

namespace IxleRen.Common.Foundation
{
    public class TallaFenBatchMapper : AbstractTextComponentMapper
    {
        private static PropertyDescriptorCollection fPropertyCollection;

        public override IxleRenComponentType IxleRenComponentType { get { return IxleRenComponentType.CalvetroBatchManager; } }
        /// <summary>
        /// SimpleName and DisplayName hold different values here, "modusbatch" and
        /// "CalvetroBatchManager", so a match on one will not match the other.
        /// </summary>
        public override string SimpleName { get { return "modusbatch"; } }
        public override string DisplayName { get { return "CalvetroBatchManager"; } }
        public override string FullClassName { get { return "IxleRen.Calvetro.TextSystem.CalvetroBatchManager"; } }
        public override string AssemblyName { get { return "IxleRen.Calvetro.TextSystem"; } }

        public override PropertyDescriptorCollection PropertyCollection { get { return fPropertyCollection; } }
    }
}
#pragma warning restore 1591
