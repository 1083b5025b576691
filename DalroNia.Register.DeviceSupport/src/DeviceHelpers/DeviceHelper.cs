/*
 * Abstract base that stores the POS for .NET device it wraps and hands it to subclasses through
 * Device, which LineDisplayHelper re-types as LineDisplay; Dispose does nothing.
 */
using System;
using Microsoft.PointOfService;
using log4net;
using System.Runtime.InteropServices;

namespace DalroNia.Register.DeviceSupport.DeviceHelpers
{
    [ComVisible(true)]
    public abstract class DeviceHelper : IDisposable
    {
        protected DeviceHelper(PosCommon device)
        {
            Device = device;            
        }

        protected virtual PosCommon Device { get; private set; }

        public void Dispose()
        {            
        }
    }
}
