/*
 * License client calls: acquire a lease as a string, release it, list features, and ping the
 * server.
 */
namespace IxleRen.Common.Types {
    
    
    public interface IClientLicense {
        
        string AcquireLease();
        
        void ReleaseLease();
        
        LicenseFeature[] GetFeatures();
        
        void PingLicenseServer();
    }
}
