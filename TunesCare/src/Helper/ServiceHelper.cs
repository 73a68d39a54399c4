/*
 * Finds Windows services by name, starts or resumes them, and reads their status. StartService
 * first confirms the service exists by scanning every installed service, then acts on its current
 * status. It returns 0 when a start is requested or the service is already running, and -1
 * otherwise.
 */
using System;
using System.Windows;
using Peldabex;
using System.ServiceProcess;
using Microsoft.Win32;
using Peldabex.Util;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;



namespace TunesCare.Helper
{
    public class ServiceHelper
    {

        /// <summary>
        /// Matches only ServiceName with case-sensitive equality, so a display name or different
        /// casing returns false.
        /// </summary>
        public static bool IsServiceExisted(string serviceName)
        {
            ServiceController[] scs = ServiceController.GetServices();
            foreach (ServiceController sc in scs)
            {
                if (sc.ServiceName == serviceName)
                    return true;
            }
            return false;
        }

        public static int StartService(string serviceName)
        {

            if (IsServiceExisted(serviceName))
            {
                try
                {

                    ServiceController control = new ServiceController(serviceName);

                    // StartPending, StopPending and other transitional states skip both branches
                    // and return -1 at the end.
                    if (control.Status == ServiceControllerStatus.Stopped || control.Status == ServiceControllerStatus.Paused)
                    {

                        // A paused service is resumed; a stopped one is started.
                        if (control.Status == ServiceControllerStatus.Paused)
                        {
                            control.Continue();
                        }
                        else
                        {
                            control.Start();
                        }

                        // Neither waits, so 0 here means the start was requested, not that the
                        // service is already running.
                        return 0;
                    }
                    else if (control.Status == ServiceControllerStatus.Running)
                    {

                        return 0;
                    }
                }
                catch (Exception e)
                {
                    // Failures from Start or Continue, such as missing rights, are written to the
                    // console and reported as -1.
                    Console.WriteLine(e.Message);
                    return -1;
                }
            }
            return -1;
        }


        private static DispatcherTimer serviceTimer;

        public static ServiceControllerStatus GetServiceState(string name)
        {
            // Unlike StartService, this does not check that the service exists first, so an
            // unknown name throws when Status is read.
            ServiceController serviceController = new ServiceController(name);
            return serviceController.Status;
        }



    }
}
