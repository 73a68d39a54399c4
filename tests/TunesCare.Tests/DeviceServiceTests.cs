using System;
using System.Collections.Concurrent;
using System.IO;
using DeviceServiceCpp;
using Xunit;

namespace TunesCare.Tests
{
    public class DeviceServiceTests
    {
        /// <summary>
        /// Subscribes before ConnectDevice so the first scan's reports are caught; Assert.Same
        /// checks that start-up worked, and the last test shows Instance is null when
        /// DEVICESERVICE_DEVICES names no folder.
        /// </summary>
        private static DeviceServiceReiBoot Connect(BlockingCollection<DeviceModeChangedArgs> events)
        {
            DeviceServiceReiBoot service = (DeviceServiceReiBoot)new DeviceServiceFactory().GetInstance("DeviceServiceCpp.DeviceServiceReiBoot");
            Assert.Same(service, DeviceServiceReiBoot.Instance);
            service.DeviceModeChangedEvent += (sender, e) => events.Add(e);
            Assert.Equal(0, service.ConnectDevice());
            return service;
        }

        [Fact]
        public void Connect_ReportsEachDeviceThenTheRemovedOne()
        {
            using (DeviceFolder devices = new DeviceFolder())
            {
                // Handles follow ordinal folder-name order, so "a" is 1 and "b" is 2; "a" has no
                // Mode line and so is reported as ENUM_DEVICE_STATE_NORMAL.
                devices.Add("a", "DeviceName=Anna's iPhone", "ProductType=iPhone10,3", "TotalDataAvailable=1000", "TotalSystemCapacity=4000", "TotalSystemAvailable=3000");
                string second = devices.Add("b", "DeviceName=Ben's iPad", "ProductType=iPad7,5", "Mode=ENUM_DEVICE_STATE_NOT_TRUST");
                BlockingCollection<DeviceModeChangedArgs> events = new BlockingCollection<DeviceModeChangedArgs>();
                DeviceServiceReiBoot service = Connect(events);

                DeviceModeChangedArgs first = DeviceFolder.Next(events);
                Assert.Equal(1, (int)first.DeviceHandle);
                Assert.Equal(DeviceState.ENUM_DEVICE_STATE_NORMAL, first.Mode);
                Assert.Equal("Anna's iPhone", first.Device.DeviceName);
                Assert.Equal("iPhone10,3", first.Device.ProductType);
                Assert.Equal(4000, first.Device.TotalSystemCapacity);
                Assert.Equal(3000, first.Device.TotalSystemAvailable);
                DeviceModeChangedArgs next = DeviceFolder.Next(events);
                Assert.Equal(2, (int)next.DeviceHandle);
                Assert.Equal(DeviceState.ENUM_DEVICE_STATE_NOT_TRUST, next.Mode);
                Assert.Equal("Ben's iPad", next.Device.DeviceName);
                // Checked again after device 2 was reported, to show each event keeps its own
                // device's details.
                Assert.Equal("Anna's iPhone", first.Device.DeviceName);

                // The next scan, about a second later, finds handle 2 gone and reports it as
                // ENUM_DEVICR_STATE_NO_CONNECT.
                Directory.Delete(second, true);

                DeviceModeChangedArgs removed = DeviceFolder.Next(events);
                Assert.Equal(2, (int)removed.DeviceHandle);
                Assert.Equal(DeviceState.ENUM_DEVICR_STATE_NO_CONNECT, removed.Mode);
                // GetCurrentMode is expected to follow the latest report, even when that is a
                // removal.
                Assert.Equal(DeviceState.ENUM_DEVICR_STATE_NO_CONNECT, service.GetCurrentMode());
            }
        }

        [Fact]
        public void Recovery_InAndOut_GivesTheEcidOnlyInThatMode()
        {
            using (DeviceFolder devices = new DeviceFolder())
            {
                devices.Add("a", "DeviceName=iPhone", "ECID=18446744073709551000", "WiFi=true");
                BlockingCollection<DeviceModeChangedArgs> events = new BlockingCollection<DeviceModeChangedArgs>();
                DeviceServiceReiBoot service = Connect(events);
                DeviceModeChangedArgs connected = DeviceFolder.Next(events);
                // The ECID is given only while device.ini's mode is recovery, so 0 here in normal
                // mode.
                Assert.Equal(0UL, service.GetRecoveryModeECID());
                Assert.True(service.WiFiConnect(connected.DeviceHandle));

                // This rewrites the Mode line of device.ini; the listener reports the change on
                // its next scan.
                service.IntoRecovery();

                Assert.Equal(DeviceState.ENUM_DEVICE_STATE_RECOVERY, DeviceFolder.Next(events).Mode);
                Assert.Equal(18446744073709551000UL, service.GetRecoveryModeECID());
                Assert.Equal(18446744073709551000UL, connected.Device.ECID);
                Assert.Equal(0UL, service.GetDFUModeECID());

                service.OutRecovery();

                Assert.Equal(DeviceState.ENUM_DEVICE_STATE_NORMAL, DeviceFolder.Next(events).Mode);
                Assert.Equal(0UL, service.GetRecoveryModeECID());
            }
        }

        [Fact]
        public void UpdateiTunesCDBFile_RemovesTheLibraryOfTheCurrentDevice()
        {
            using (DeviceFolder devices = new DeviceFolder())
            {
                BlockingCollection<DeviceModeChangedArgs> events = new BlockingCollection<DeviceModeChangedArgs>();
                DeviceServiceReiBoot service = Connect(events);
                // No device yet, so -1.
                Assert.Equal(-1, service.UpdateiTunesCDBFile());
                // Added after ConnectDevice; the running listener picks it up on a later scan.
                string folder = devices.Add("a", "DeviceName=iPhone", "WiFi=false");
                DeviceModeChangedArgs connected = DeviceFolder.Next(events);
                Assert.False(service.WiFiConnect(connected.DeviceHandle));

                Assert.Equal(0, service.UpdateiTunesCDBFile());

                Assert.False(File.Exists(Path.Combine(folder, "Media", "iTunes_Control", "iTunes", "iTunesCDB")));
                // The database file is already gone, so a second call gives -1.
                Assert.Equal(-1, service.UpdateiTunesCDBFile());
            }
        }

        [Fact]
        public void UnknownServiceName_GivesNull_AndInitFailsWithoutTheDevicesFolder()
        {
            // Without the namespace the factory finds no service and gives null.
            Assert.Null(new DeviceServiceFactory().GetInstance("DeviceServiceReiBoot"));
            Environment.SetEnvironmentVariable("DEVICESERVICE_DEVICES", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

            IDeviceService service = new DeviceServiceFactory().GetInstance("DeviceServiceCpp.DeviceServiceReiBoot");

            Assert.Null(DeviceServiceReiBoot.Instance);
            Assert.NotEqual(0, service.ConnectDevice());
        }
    }
}
