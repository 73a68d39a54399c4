/*
 * Exposes the fields of a native DeviceInfo struct as managed properties. String fields go through
 * StringConverter.ToCSharpString with one fixed code-page argument, and numeric fields come back
 * as long. One flag becomes a bool and the ECID becomes a ulong. Every property reads through the
 * single pointer in m_pDeviceInfo, which starts null and after construction changes only through
 * the deviceInfo property. Nothing is cached, so each read converts the struct's current contents
 * again, and a null pointer yields an empty string, zero or false rather than an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceServiceCpp
{
    /// <summary>
    /// Read-only view over a native DeviceInfo struct. This class never allocates or frees the
    /// struct, so whoever sets deviceInfo must keep that memory alive while the wrapper is read.
    /// </summary>
    public unsafe class DeviceInfoWrapper
    { 
        /// <summary>
        /// This is the only state in the class. Every getter dereferences this one pointer at the
        /// moment it is read, so replacing it through deviceInfo changes all properties together
        /// and none keeps an older value.
        /// </summary>
        unsafe private DeviceInfo * m_pDeviceInfo;

	    unsafe public string DeviceName
        { 
		    get 
            { 
			    // Every string property follows the same rule: with a null pointer it returns an
			    // empty string, never null, so callers cannot tell "no device" from an empty
			    // field.
			    string text = "";
			    // This test guards the dereference on the next line, which would otherwise fault
			    // on a wrapper with no struct assigned. Each getter repeats the test because none
			    // of them caches a result.
			    if (this.m_pDeviceInfo != null) 
                    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->DeviceName, 65001u);
			    // A new string is built on every read, so reading a property in a loop converts
			    // the native bytes again each time. Callers that need a value repeatedly can keep
			    // the returned string.
			    return text;
		    } 
	    }

	    /// <summary>
	    /// Like every string property, this passes the same code-page argument 65001u to
	    /// StringConverter.ToCSharpString, so all fields are decoded alike. A different value here
	    /// would make this one field decode differently from the rest.
	    /// </summary>
	    unsafe public string DeviceClass
        { 
		    get 
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null) 
                    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->DeviceClass, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string ProductType
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ProductType, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string ProductVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ProductVersion, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SerialNumber
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SerialNumber, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string UniqueDeviceID
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->UniqueDeviceID, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string ModelNumber
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ModelNumber, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string BuildVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BuildVersion, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string HardwareModel
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->HardwareModel, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string BorderColor
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BorderColor, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string DeviceColor
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->DeviceColor, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string RegionInfo
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->RegionInfo, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string CPUArchitecture
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->CPUArchitecture, 65001u);
			    return text;
		    } 
	    }

	    /// <summary>
	    /// Address fields come back as the converted text exactly as the struct holds it; nothing
	    /// here checks or normalizes their format.
	    /// </summary>
	    unsafe public string WiFiAddress
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->WiFiAddress, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string BluetoothAddress
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BluetoothAddress, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string PartitionType
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->PartitionType, 65001u);
			    return text;
		    }
	    }
	
	    unsafe public string FirmwareVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->FirmwareVersion, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string ActivationState
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ActivationState, 65001u);
			    return text;
		    } 
	    }

	    /// <summary>
	    /// This is named like a flag, yet it is converted as text like the fields around it, so
	    /// callers must check the returned string. An empty result comes from a null pointer, not
	    /// necessarily from the device.
	    /// </summary>
	    unsafe public string ActivationStateAcknowledged
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ActivationStateAcknowledged, 65001u);
			    return text;
		    }
	    }

	    unsafe public string BasebandVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BasebandVersion, 65001u);
			    return text;
		    }
	    }

	    unsafe public string BasebandBootloaderVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BasebandBootloaderVersion, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string BasebandChipId
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BasebandChipId, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string BasebandGoldCertId
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->BasebandGoldCertId, 65001u);
			    return text;
		    }
	    }

	    unsafe public string IntegratedCircuitCardIdentity
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->IntegratedCircuitCardIdentity, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string InternationalMobileEquipmentIdentity
        {
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->InternationalMobileEquipmentIdentity, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string InternationalMobileSubscriberIdentity
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->InternationalMobileSubscriberIdentity, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string MLBSerialNumber
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->MLBSerialNumber, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string MobileSubscriberCountryCode
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->MobileSubscriberCountryCode, 65001u);
			    return text; 
		    }
	    }

	    unsafe public string MobileSubscriberNetworkCode
        { 
		    get 
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->MobileSubscriberNetworkCode, 65001u);
			    return text; 
		    } 
	    }

	    /// <summary>
	    /// This is returned as text like the other string fields, so callers compare the string
	    /// rather than get a bool. With no struct assigned it is empty, which is neither a yes nor
	    /// a no.
	    /// </summary>
	    unsafe public string PasswordProtected
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->PasswordProtected, 65001u);
			    return text; 
		    }
	    }

	    unsafe public string PhoneNumber
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->PhoneNumber, 65001u);
			    return text;
		    }
	    }

	    unsafe public string ProductionSOC
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ProductionSOC, 65001u);
			    return text;
		    }
	    }

	    unsafe public string ProtocolVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->ProtocolVersion, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SDIOProductInfo
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SDIOProductInfo, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SIMStatus
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SIMStatus, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SoftwareBundleVersion
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SoftwareBundleVersion, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SupportedDeviceFamilies
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SupportedDeviceFamilies, 65001u);
			    return text;
		    }
	    }

	    unsafe public string SomebodySetTimeZone
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->SomebodySetTimeZone, 65001u);
			    return text;
		    }
	    }

	    /// <summary>
	    /// Exposed as the native string, not parsed into a number or date.
	    /// </summary>
	    unsafe public string TimeIntervalSince1970
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->TimeIntervalSince1970, 65001u);
			    return text;
		    }
	    }

	    unsafe public string TimeZone
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->TimeZone, 65001u);
			    return text;
		    } 
	    }

	    /// <summary>
	    /// The offset is text here, not a number, so any arithmetic on it needs parsing by the
	    /// caller. An empty result means no struct was assigned, not an offset of zero.
	    /// </summary>
	    unsafe public string TimeZoneOffsetFromUTC
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->TimeZoneOffsetFromUTC, 65001u);
			    return text;
		    } 
	    }

	    unsafe public string UniqueChipID
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->UniqueChipID, 65001u);
			    return text; 
		    }
	    }

	    unsafe public string Uses24HourClock
        { 
		    get
            {
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->Uses24HourClock, 65001u);
			    return text;
		    } 
	    }

	    /// <summary>
	    /// This is the last of the string properties. A new field needs its member in DeviceInfo
	    /// plus this same null-checked conversion with the same code-page argument.
	    /// </summary>
	    unsafe public string iTunesHasConnected
        { 
		    get
            { 
			    string text = "";
			    if (this.m_pDeviceInfo != null)
				    text = StringConverter.ToCSharpString(this.m_pDeviceInfo->iTunesHasConnected, 65001u);
			    return text;
		    }
	    }

	    /// <summary>
	    /// All numeric properties return 0 when the pointer is null, which cannot be told apart
	    /// from a real zero reading.
	    /// </summary>
	    unsafe public long CurrentBatteryCapacity
        { 
		    get
            { 
                // The conditional widens the int literal 0 to long, so it gives the same result as
                // the 0L used by the disk properties below. For example, a null pointer returns 0
                // and a field holding 1500 returns 1500.
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->CurrentBatteryCapacity : 0);
		    }
	    }

	    unsafe public long FullChargeCapacity
        { 
		    get
            { 
                // This is returned raw, not as a percentage. A caller computing charge level from
                // CurrentBatteryCapacity over this value, say 1200 over 1500 giving 0.8, must
                // first guard against the 0 that a null pointer returns.
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->FullChargeCapacity : 0);
		    } 
	    }

	    unsafe public long DesignChargeCapacity
        { 
		    get
            { 
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->DesignChargeCapacity : 0);
		    } 
	    }

	    unsafe public long TotalDiskCapacity
        { 
		    get
            { 
                // The disk and system figures pass through with no unit conversion, so callers
                // receive whatever unit the native struct stores.
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->TotalDiskCapacity : 0L);
		    }
	    }

	    unsafe public long TotalDataCapacity
        { 
		    get
            { 
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->TotalDataCapacity : 0L);
		    } 
	    }

	    unsafe public long TotalDataAvailable
        { 
		    get
            { 
                // Available and capacity values are read separately on each call. A ratio such as
                // TotalDataAvailable over TotalDataCapacity matches one struct only if deviceInfo
                // is not swapped between the two reads.
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->TotalDataAvailable : 0L);
		    }
	    }

	    unsafe public long TotalSystemAvailable
        { 
		    get
            { 
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->TotalSystemAvailable: 0L);
		    } 
	    }

	    unsafe public long TotalSystemCapacity
        { 
		    get
            { 
                return (this.m_pDeviceInfo != null ? this.m_pDeviceInfo->TotalSystemCapacity : 0L);
		    }
	    }

        /// <summary>
        /// For example, a native value of 2 reads as true and 0 reads as false, because the
        /// comparison is against zero, not against 1.
        /// </summary>
        unsafe public bool BatteryIsCharging
        {
            // This attribute only shapes the return value as a single byte when the getter is
            // called across an interop boundary; managed callers simply get a bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                // Any nonzero native value counts as charging; a null pointer gives false.
                return this.m_pDeviceInfo != null && this.m_pDeviceInfo->BatteryIsCharging != 0;
            }
        }

	    unsafe public ulong ECID
        { 
		    // As a worked case, a field holding 5 returns 5, while a field holding -1 returns
		    // 18446744073709551615, because the cast reinterprets the bits of the long.
		    get 
            {
                // The ternary yields a long that is then cast to ulong; a field value above
                // long.MaxValue would wrap here.
                return (ulong)(this.m_pDeviceInfo != null ? this.m_pDeviceInfo->ECID : 0L); 
            }
	    }

	    /// <summary>
	    /// Setting this swaps the struct every property reads from at once. The old pointer is not
	    /// freed here.
	    /// </summary>
	    unsafe public DeviceInfo* deviceInfo
        { 
		    get
            {
			    // This returns the stored pointer itself, not a copy of the struct, so writes
			    // through it are seen by every property on the next read.
			    return this.m_pDeviceInfo;
		    }
		    set
            { 
			    // The pointer is stored as given, with no check, so the caller alone chooses which
			    // struct is read and for how long. Assigning null returns every property to its
			    // empty, zero or false result.
			    this.m_pDeviceInfo = value;
		    } 
	    }

	    unsafe public DeviceInfoWrapper()
        { 
		    // Starting explicitly at null means a fresh wrapper can be read before deviceInfo is
		    // set and yields only empty strings, zeros and false.
		    this.m_pDeviceInfo = null;
	    }
    }
}
