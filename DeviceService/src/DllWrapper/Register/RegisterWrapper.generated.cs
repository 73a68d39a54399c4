/*
 * Defines registration result codes, a licence record and an event for registration checks;
 * RegisterWrapper stores subscribers in a delegate field and, given a raw integer result, casts it
 * to RegisterResult and passes it to each subscriber with itself as sender.
 */
namespace DllWrapper.Register
{
    using System;
    using System.Collections.Generic;
    using TS.Native;
    using LLSharp;

    public enum RegisterResult
     {
	    REGISTER_RESULT_NONE = -1,
	    /// <summary>
	    /// Later values count up from here, so CODE_INVALID is 1 and NO_NETWORK is 8; integers
	    /// passed to OnCheckRegisterValidChanged must follow this order.
	    /// </summary>
	    REGISTER_RESULT_SUCCESS = 0,
	    REGISTER_RESULT_CODE_INVALID,
	    REGISTER_RESULT_EMAI_LINVALID,
	    REGISTER_RESULT_EXPIRE,
	    REGISTER_RESULT_PC_LIMITED,
	    REGISTER_RESULT_BLACKLIST,
	    REGISTER_RESULT_NO_BUY_ITEM,
	    REGISTER_RESULT_DEVICE_LIMITED,
	    REGISTER_RESULT_NO_NETWORK,
	    REGISTER_RESULT_COUNT
     }

    public class LicenceInfo
    {
        public string Key;

        public int PCLimit;

        public int DeviceLimit;

        public int TimeLimit;

        public int ExpireTime;

        public bool IsAgent;

    }

    public delegate void CheckRegisterValidEventHandler(object sender, Enum state);
}

namespace DllWrapper.Register
{
    using System;
    using System.Runtime.CompilerServices;
    using TS.Native;

    public class RegisterWrapper : cf   
    {
		private CheckRegisterValidEventHandler ve;
		
		public event CheckRegisterValidEventHandler CheckRegisterValidEvent
		{
			// Synchronized locks the instance, so concurrent add and remove cannot lose a combined
			// delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ve = (CheckRegisterValidEventHandler) Delegate.Combine(ve, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
	        {
		        ve = (CheckRegisterValidEventHandler) Delegate.Remove(ve, value);
	        }
		}

        private unsafe IRegisterManager* m_registerManager;

		[SpecialName]
		protected void raise_CheckRegisterValidEvent(object value0, Enum value1)
		{
			// Copying the field first keeps an unsubscribe on another thread from nulling it
			// between the check and the call.
			CheckRegisterValidEventHandler checkRegisterValidEventHandler = ve;
			if (checkRegisterValidEventHandler != null)
			{ 
				checkRegisterValidEventHandler(value0, value1);
			}
		}

		public void OnCheckRegisterValidChanged(int result)
		{
            CheckRegisterValidEventHandler checkRegisterValidEventHandler = ve;
            if (checkRegisterValidEventHandler != null)
            { 
	            // An integer outside the named values still casts without error and reaches
	            // handlers as an unnamed RegisterResult.
	            checkRegisterValidEventHandler(this, (RegisterResult) result);
            }
		}
    }
}
