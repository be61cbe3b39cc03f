using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// Creates and closes the client channels of the services. The channel is made from the client
    /// endpoint configuration of the given name; an endpoint with message security presents the
    /// shared issued token, any other (e.g. basicHttpBinding) is used as it is configured.
    /// </summary>
    public static class SecurityTokenClientUtil
    {
        private static readonly Dictionary<string, object> fFactories = new Dictionary<string, object>();

        public static T CreateServiceChannel<T>(string endpointConfigurationName)
        {
            ChannelFactory<T> factory;
            lock (fFactories)
            {
                object cached;
                string key = typeof(T).FullName + "|" + endpointConfigurationName;
                if (fFactories.TryGetValue(key, out cached))
                {
                    factory = (ChannelFactory<T>)cached;
                }
                else
                {
                    factory = new ChannelFactory<T>(endpointConfigurationName);
                    fFactories[key] = factory;
                }
            }

            bool messageSecurity = factory.Endpoint.Binding.CreateBindingElements().Find<SecurityBindingElement>() != null;
            if (messageSecurity && SharedIssuedSecurityTokenProvider.GenericSecurityToken != null)
            {
                return CreateChannelWithIssuedToken(factory);
            }
            return factory.CreateChannel();
        }

        private static T CreateChannelWithIssuedToken<T>(ChannelFactory<T> factory)
        {
            return factory.CreateChannelWithIssuedToken(SharedIssuedSecurityTokenProvider.GenericSecurityToken);
        }

        /// <summary>
        /// Closes the channel; a faulted channel, or one that fails to close, is aborted.
        /// </summary>
        public static void CloseServiceChannel<T>(T channel)
        {
            ICommunicationObject communicationObject = channel as ICommunicationObject;
            if (communicationObject == null)
            {
                return;
            }
            if (communicationObject.State == CommunicationState.Faulted)
            {
                communicationObject.Abort();
                return;
            }
            try
            {
                communicationObject.Close();
            }
            catch (CommunicationException)
            {
                communicationObject.Abort();
            }
            catch (System.TimeoutException)
            {
                communicationObject.Abort();
            }
        }
    }
}
