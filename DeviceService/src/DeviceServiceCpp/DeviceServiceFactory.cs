using System;

namespace DeviceServiceCpp
{
    public class DeviceServiceFactory
    {
        public DeviceServiceFactory()
        {
        }

        /// <summary>
        /// Get an instance of DeviceService.
        /// </summary>
        /// <param name="serviceName">Service name, may be named DeviceServiceWin or DeviceServiceReiBoot.</param>
        /// <returns>Instance of IDeviceService</returns>
        public IDeviceService GetInstance(string serviceName)
        {
            try
            {
                // Type.GetType needs a name it can resolve, normally namespace-qualified, such as
                // DeviceServiceCpp.DeviceServiceReiBoot. A name it cannot resolve throws
                // TypeLoadException, caught below.
                return (IDeviceService)Activator.CreateInstance(Type.GetType(serviceName, true));
            }
            catch (TypeLoadException e)
            {
                Console.WriteLine("I dont know this kind of device,exception caught - {0}", e.Message);
            }
            // Reached only after a TypeLoadException, so callers must check for null.
            return null;
        }
    }
}
