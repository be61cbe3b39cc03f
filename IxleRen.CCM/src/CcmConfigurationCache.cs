using System.Linq;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents a cache of configuration objects that have translated from objects definition in the administration
    /// interface.
    /// </summary>
    public class CcmConfigurationCache
    {
        /// <summary>
        /// Mapping for channels.
        /// </summary>
        public ConfigurationObjectCache<Channel> Channel { get; private set; }
        
        /// <summary>
        /// Mapping for correspondence types.
        /// </summary>
        public CorrespondenceTypeCache CorrespondenceType { get; private set; }

        /// <summary>
        /// Mapping for slot types.
        /// </summary>
        public ConfigurationObjectCache<SlotType> SlotType { get; private set; }

        /// <summary>
        /// Mapping object for media type.
        /// </summary>
        public ConfigurationObjectCache<MediaType> MediaType { get; private set; }

        /// <summary>
        /// Cache of instances of overlays.
        /// </summary>
        public ConfigurationObjectCache<Overlay> Overlay { get; private set; }

        public CcmConfigurationCache()
        {
            // All five caches start empty and are filled by CcmConfiguration.Create.
            Channel = new ConfigurationObjectCache<Channel>();
            CorrespondenceType = new CorrespondenceTypeCache();
            SlotType = new ConfigurationObjectCache<SlotType>();
            MediaType = new ConfigurationObjectCache<MediaType>();
            Overlay = new ConfigurationObjectCache<Overlay>();
        }
    }
}
