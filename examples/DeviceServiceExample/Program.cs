/*
 * Mode changes flow from the event handler into a BlockingCollection that WaitFor drains, so Main
 * can block until a wanted mode is reported. The exit code is 1 only when the service fails to
 * start or no normal-mode device turns up; a missed recovery or return still goes on to the
 * library fix.
 */
using System;
using System.Collections.Concurrent;
using DeviceServiceCpp;

namespace DeviceServiceExample
{
    /// <summary>
    /// Gets the iOS device service from the factory, prints each mode change, and on the first
    /// device goes into recovery and back and fixes its iTunes library.
    /// </summary>
    public static class Program
    {
        private static readonly BlockingCollection<DeviceModeChangedArgs> changes = new BlockingCollection<DeviceModeChangedArgs>();

        public static int Main()
        {
            DeviceServiceReiBoot service = (DeviceServiceReiBoot)new DeviceServiceFactory().GetInstance("DeviceServiceCpp.DeviceServiceReiBoot");
            // The tests expect Instance to be null when the devices folder is missing, so a
            // mismatch marks a failed start.
            if (DeviceServiceReiBoot.Instance != service)
            {
                Console.WriteLine("The device layer did not start: set DEVICESERVICE_DEVICES to a devices folder.");
                return 1;
            }
            // Subscribed before ConnectDevice so the reports of devices already present are not
            // raised with no handler.
            service.DeviceModeChangedEvent += (sender, e) =>
            {
                Console.WriteLine("device {0}: {1} ({2}, {3})", e.DeviceHandle, e.Mode, e.Device.DeviceName, e.Device.ProductType);
                changes.Add(e);
            };
            service.ConnectDevice();

            if (!WaitFor(DeviceState.ENUM_DEVICE_STATE_NORMAL))
            {
                Console.WriteLine("No device is connected.");
                return 1;
            }
            service.IntoRecovery();
            if (WaitFor(DeviceState.ENUM_DEVICE_STATE_RECOVERY))
            {
                Console.WriteLine("recovery mode ECID: {0}", service.GetRecoveryModeECID());
            }
            service.OutRecovery();
            WaitFor(DeviceState.ENUM_DEVICE_STATE_NORMAL);
            Console.WriteLine("fix iTunes library: {0}", service.UpdateiTunesCDBFile() == 0 ? "done" : "failed");
            return 0;
        }

        private static bool WaitFor(DeviceState mode)
        {
            DeviceModeChangedArgs change;
            // Each TryTake waits up to 10 seconds; changes of other modes are dropped, so false
            // means 10 seconds passed with no further change.
            while (changes.TryTake(out change, TimeSpan.FromSeconds(10)))
            {
                if ((DeviceState)change.Mode == mode)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
