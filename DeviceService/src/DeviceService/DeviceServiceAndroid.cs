/*
 * Exposes an Android device back end through IDeviceService by calling Module1 with unsafe pointer
 * fields, and hands out one shared instance through GetInstance. Connecting and APK installation
 * run as background tasks started with tokens from cancellation sources created in the
 * constructor. Mode reports, including those from the authorization polling loop, go through
 * OnDeviceModeChanged, which stores the mode as a DeviceState, calls GetDeviceInfo and raises
 * DeviceModeChangedEvent with the current device info wrapper. Install progress values are
 * forwarded as InstallApkProgressChangeEvent.
 */
using System;
using Peldabex.Device;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.InteropServices;


namespace DeviceService
{
    public partial class DeviceServiceAndroid : IDeviceService, IDisposable
    {
        public unsafe __AndBaseInfo* m_androidBaseInfo;
        public unsafe void* m_deviceHandle;
        public unsafe AnDevice* m_Andevice;
        public int m_deviceStatus;
        public bool m_isConnected;
        public bool m_isInstallApk;
        public CancellationTokenSource m_authorTaskCTS;
        private static DeviceServiceAndroid m_instance;
        public static Mutex _mut = new Mutex();
        public static Mutex _deviceInfoMutex = new Mutex();
        /// <summary>
        /// Holds the last reported mode as a boxed DeviceState; it is declared as System.Enum so
        /// that any enum value can be carried in DeviceModeChangedEventArg.
        /// </summary>
        private System.Enum m_currentMode;
        private CancellationTokenSource m_connectDeviceTaskCTS;
        private CancellationTokenSource m_debugListenTaskCTS;
        private DeviceInfoWrapper m_currentDeviceInfo;

        public static DeviceServiceAndroid GetInstance()
        {

            // Double-checked locking: the outer test skips the mutex once an instance exists, and
            // the inner test stops a second thread that waited on the mutex from creating another
            // one.
            if (null == m_instance)
            {
                _mut.WaitOne();

                if (null == m_instance)
                {
                    m_instance = new DeviceServiceAndroid();
                }

                _mut.ReleaseMutex();
            }
            return m_instance;
        }
        public DeviceServiceAndroid()
        {
            // Every construction overwrites the static instance, so GetInstance returns the most
            // recently built object, not necessarily the first.
            m_instance = this;

            m_isConnected = false;
            m_isInstallApk = false;
            m_currentDeviceInfo = new DeviceInfoWrapper();
            m_connectDeviceTaskCTS = new System.Threading.CancellationTokenSource();
            m_debugListenTaskCTS = new System.Threading.CancellationTokenSource();
            m_authorTaskCTS = new System.Threading.CancellationTokenSource();

        }

        private void DisposeManaged()
        {
        }


        public virtual int GetInitResult()
        {
            return 0;
        }

        // 链接设备
        public virtual int ConnectDevice()
        {
            // The token only cancels a task that has not started yet; ConnectDeviceThread itself
            // does not receive it, because the state argument is null.
            System.Threading.CancellationToken ct = m_connectDeviceTaskCTS.Token;
            System.Threading.Tasks.Task.Factory.StartNew(ConnectDeviceThread, null, ct);
            // Returns 1 as soon as the task is queued, so the value says nothing about whether the
            // connection succeeded.
            return 1;
        }

        public virtual event Peldabex.Device.DeviceModeChangedEventHander DeviceModeChangedEvent;
        protected virtual void raise_DeviceModeChangedEvent(object sender, DeviceModeChangedEventArg args)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null test and the call cannot leave a null handler to invoke.
            Peldabex.Device.DeviceModeChangedEventHander handler = DeviceModeChangedEvent;
            if (handler != null) handler(sender, args);
        }

        public virtual event Peldabex.Device.InstallApkProgressChangeEventHandle InstallApkProgressChangeEvent;
        protected virtual void raise_InstallApkProgressChangeEvent(object sender, InstallApkProgressChangeArgs args)
        {
            Peldabex.Device.InstallApkProgressChangeEventHandle handler = InstallApkProgressChangeEvent;
            if (handler != null) handler(sender, args);
        }

        public void OnDeviceModeChanged(object sender, System.EventArgs arg)
        {
            // The direct cast requires callers to pass AndroidModeChangedArgs; any other EventArgs
            // type throws InvalidCastException here, before any state changes.
            AndroidModeChangedArgs androidModeChangedArgs = (AndroidModeChangedArgs)arg;

            DeviceModeChangedEventArg deviceModeChangedEventArgs = new DeviceModeChangedEventArg();

            // Enum.ToObject accepts any integer, so a mode number with no named DeviceState member
            // is still stored and reported as that raw value.
            m_currentMode = (DeviceState)(System.Enum.ToObject(typeof(DeviceState), androidModeChangedArgs.Mode));
            deviceModeChangedEventArgs.DeviceMode = m_currentMode;

            // GetDeviceInfo runs before the wrapper is attached, so subscribers receive the info
            // object as it stands after that call.
            GetDeviceInfo();
            deviceModeChangedEventArgs.DeviceInfo = m_currentDeviceInfo;

            try
            {
                // A subscriber that throws is caught here and only its message is printed; later
                // subscribers on the same multicast delegate are not invoked for this change.
                raise_DeviceModeChangedEvent(sender, deviceModeChangedEventArgs);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }


        }

        public void OnInstallApkProgressChanged(double progressValue)
        {
            InstallApkProgressChangeArgs installApkProgressArgs = new InstallApkProgressChangeArgs();
            installApkProgressArgs.ProgressValue = progressValue;
            raise_InstallApkProgressChangeEvent(this, installApkProgressArgs);
        }


        public void InstallApk()
        {
            // This uses the connect task's token, so cancelling m_connectDeviceTaskCTS also
            // prevents a queued installation from starting.
            System.Threading.CancellationToken ct = m_connectDeviceTaskCTS.Token;
            System.Threading.Tasks.Task.Factory.StartNew(InstallApkThread, null, ct);
        }

        public void RefreshDevice()
        {
            Module1.AnRefreshDeviceList();
        }

        public unsafe void DetectAuthorization()
        {
            if (m_androidBaseInfo != null)
            {
                // Only a return of 0 is logged; other results are ignored and nothing is returned
                // to the caller.
                int iRet = Module1.AnAuthenticateShow(m_androidBaseInfo);
                if (iRet == 0)
                {
                    System.Console.WriteLine("show again done...");
                }
            }
        }

        public unsafe void IsAuthorizationThread(object param)
        {
            // One args object is reused for every report, so a subscriber that keeps a reference
            // sees its Mode change on later passes.
            AndroidModeChangedArgs modeChangedArgs = new AndroidModeChangedArgs();
            // Each pass ends in one of three ways. If SignState is 0, QuikMode is reported once
            // and the loop ends. If SignState is set and IsAuthorized is set, QuikWorkMode is
            // reported and the loop ends. Otherwise the loop waits 3000 ms, reports
            // QuikUnauthorized and sleeps another 100 ms, so listeners see an unauthorized event
            // about every 3.1 seconds until authorization arrives.
            while (true)
            {
                if (m_androidBaseInfo->SignState != 0)
                {
                    if (m_androidBaseInfo->IsAuthorized != 0)
                    {
                        modeChangedArgs.Mode = (int)DeviceState.QuikWorkMode;
                        GetInstance().OnDeviceModeChanged(this, modeChangedArgs);
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(3000);
                        modeChangedArgs.Mode = (int)DeviceState.QuikUnauthorized;
                        GetInstance().OnDeviceModeChanged(this, modeChangedArgs);
                    }
                }
                else
                {
                    modeChangedArgs.Mode = (int)DeviceState.QuikMode;
                    GetInstance().OnDeviceModeChanged(this, modeChangedArgs);
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// U1 marshals the bool as a single byte when it is returned across an interop boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DeviceIsRoot()
        {
            bool result;
            // Without base info the Module1 call is skipped and the device is reported as not
            // rooted.
            if (m_androidBaseInfo != null)
            {
                result = Module1.AnDeviceIsRoot(m_androidBaseInfo);
            }
            else
            {
                result = false;
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInstallApk()
        {
            return m_isInstallApk;
        }

        /// <summary>
        /// Parses at most the first three characters with invariant culture, for example "8.1.0"
        /// gives 8.1, "10.0" gives 10 from "10." and "9" gives 9. Empty and unparsable text fall
        /// back to 5. A null device info returns 0.
        /// </summary>
        public double GetAndroidSysVersion()
        {
            string strSvrVersion = null;
            double dSvrVersion = 0;
            string substrSvrVersion = null;
            if (m_currentDeviceInfo != null)
            {
                strSvrVersion = m_currentDeviceInfo.SysVersion;
                if (!string.IsNullOrEmpty(strSvrVersion))
                {
                    substrSvrVersion = strSvrVersion.Substring(0, Math.Min(3, strSvrVersion.Length));
                    double parsed;
                    if (double.TryParse(substrSvrVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                    {
                        dSvrVersion = parsed;
                    }
                    else
                    {
                        // default 5.0
                        dSvrVersion = 5;
                    }
                }
                else
                {
                    dSvrVersion = 5;
                }
            }

            return dSvrVersion;
        }

        public int InstallDriver()
        {
            // The Module1 result is passed back unchanged; any non-zero code is logged as a
            // failure.
            int iRet = Module1.AnInstallDriver();
            if (0 != iRet)
            {
                System.Console.WriteLine("AnInstallDriver------------failed");
            }
            return iRet;
        }

        public int StopDeviceListen()
        {
            int iRet = Module1.AnStopListenDevice();
            // Here the log line is written on success (0), unlike InstallDriver, which logs on
            // non-zero.
            if (0 == iRet)
            {
                System.Console.WriteLine("Stop Listen ...");
            }
            return iRet;
        }


        private string GetBrandByVid(AndroidVenderId vid)
        {
            string brand;
            // MEIZU has two vendor ids mapped to the same name; any id not listed yields an empty
            // string rather than null.
            if (AndroidVenderId.AND_VENDORID_GOOGLE == vid)
            {
                brand = "Google";
            }
            else if (AndroidVenderId.AND_VENDORID_SAMSUNG == vid)
            {
                brand = "Samsung";
            }
            else if (AndroidVenderId.AND_VENDORID_HUAWEI == vid)
            {
                brand = "HuaWei";
            }
            else if (AndroidVenderId.AND_VENDORID_HTC == vid)
            {
                brand = "HTC";
            }
            else if (AndroidVenderId.AND_VENDORID_LG == vid)
            {
                brand = "LG";
            }
            else if (AndroidVenderId.AND_VENDORID_MOTOROLA == vid)
            {
                brand = "Motorola";
            }
            else if (AndroidVenderId.AND_VENDORID_OPPO == vid)
            {
                brand = "Oppo";
            }
            else if (AndroidVenderId.AND_VENDORID_SONY == vid)
            {
                brand = "Sony";
            }
            else if (AndroidVenderId.AND_VENDORID_VIVO == vid)
            {
                brand = "Vivo";
            }
            else if (AndroidVenderId.AND_VENDORID_XIAOMI == vid)
            {
                brand = "XiaoMi";
            }
            else if (AndroidVenderId.AND_VENDORID_ONEPLUS == vid)
            {
                brand = "OnePlus";
            }
            else if (AndroidVenderId.AND_VENDORID_MEIZU == vid
                || AndroidVenderId.AND_VENDORID_MEIZU_1 == vid)
            {
                brand = "MEIZU";
            }
            else if (AndroidVenderId.AND_VENDORID_LENOVO == vid)
            {
                brand = "Lenovo";
            }
            else if (AndroidVenderId.AND_VENDORID_ASUS == vid)
            {
                brand = "Asus";
            }
            else
            {
                brand = "";
            }

            return brand;
        }

        /// <summary>
        /// Managed cleanup runs only when called through Dispose(); with disposing false, nothing
        /// is released here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after the explicit dispose stops the runtime from running a
            // finalizer for this object later.
            GC.SuppressFinalize(this);
        }
    }
}
