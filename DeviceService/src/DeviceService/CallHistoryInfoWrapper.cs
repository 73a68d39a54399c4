/*
 * Presents one CallChunk as display-ready properties. Each property falls back to a fixed
 * placeholder when no chunk has been assigned. The chunk is set through CallHistoryInfo, whose
 * setter ignores null, so once a chunk is stored the wrapper never returns to the empty state.
 */
using System;
using androidDataAnalysis;
using DeviceService;

namespace DeviceService
{
    public class CallHistoryInfoWrapper : BaseInfoWrapper
    {
        /// <summary>
        /// Null until CallHistoryInfo receives a non-null chunk; every getter checks it before
        /// reading.
        /// </summary>
        private CallChunk m_CallHistoryInfo = null;
     

        public string PhoneName
        {
            get
            {
                string _phoneName;
                if (null != m_CallHistoryInfo)
                {
                    // Only the first name is used. An empty Names list or an empty first entry
                    // yields "No Name", which differs from the single space returned when there is
                    // no chunk.
                    if (m_CallHistoryInfo.Names.Count > 0 && m_CallHistoryInfo.Names[0] != "")
                    {
                        _phoneName = m_CallHistoryInfo.Names[0];
                    }
                    else
                    {
                        _phoneName = "No Name";
                    }
                }
                else
                {
                    _phoneName = " ";
                }
                return _phoneName;
            }
        }

        public string PhoneNumber
        {
            get
            {
                string _phoneNumber;
                if (null == m_CallHistoryInfo)
                {
                    _phoneNumber = "";
                }
                else
                {
                    // The number is passed through exactly as stored, with no trimming.
                    _phoneNumber = m_CallHistoryInfo.Number;
                }
                return _phoneNumber;
            }
        }

        public ValueType CreateTime
        {
            get
            {
                ValueType _createTime;

                if (null == m_CallHistoryInfo)
                {
                    // With no chunk, a boxed default DateTime (DateTime.MinValue) is returned.
                    _createTime = new DateTime();
                }
                else
                {
                    _createTime = m_CallHistoryInfo.Datetime;
                }
                return _createTime;

            }
        }

        public string Location
        {
            get
            { 
                string _location;
                if (null != m_CallHistoryInfo)
                {
                    // Only the incoming and outgoing flags are matched exactly; any other
                    // CallFlags value is reported as "Missed".
                    if (m_CallHistoryInfo.CallFlags == tagCallFlags.E_CALLFLAGS_INCOMING)
                    {
                        _location = "Incoming";
                    }
                    else if (m_CallHistoryInfo.CallFlags == tagCallFlags.E_CALLFLAGS_OUTGOING)
                    {
                        _location = "Outgoing";
                    }
                    else
                    {
                        _location = "Missed";
                    }
                }
                else
                {
                    _location = "";
                }

                return _location;

            }    
        }

        public bool IsDeleted
        {
            get {
                bool _isDeleted;
                if (null == m_CallHistoryInfo)
                {
                    _isDeleted = false;
                }
                else
                {
                    _isDeleted = m_CallHistoryInfo.IsDeleted;
                }
                return _isDeleted;
            }
        }

        public CallChunk CallHistoryInfo
        {
            get { return m_CallHistoryInfo; }
            set { 
                // A null assignment is dropped silently, so the previously stored chunk stays in
                // place.
                if(null != value)
                    m_CallHistoryInfo = value;
            }
        }
    }
}
