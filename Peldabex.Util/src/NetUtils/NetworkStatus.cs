using System.Net.NetworkInformation;

namespace Peldabex.Util.NetUtils
{
    public static class NetworkStatus
    {
        public static bool IsAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// Raised when the network comes or goes; its args carry IsAvailable.
        /// </summary>
        public static event NetworkAvailabilityChangedEventHandler AvailabilityChanged
        {
            add { NetworkChange.NetworkAvailabilityChanged += value; }
            remove { NetworkChange.NetworkAvailabilityChanged -= value; }
        }
    }
}
