/*
 * Declares an internal callback type that takes an int handle and an int mode and returns an int.
 */
using DeviceServiceCpp;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Runtime.CompilerServices;

namespace DeviceServiceCpp
{
    internal delegate int DelegateMode_callback_t(int handle, int mode);
}
