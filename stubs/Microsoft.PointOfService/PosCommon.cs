// Stand-in for Microsoft.PointOfService (POS for .NET): only the members the register calls. No
// device hardware is reached; PosExplorer finds the simulated devices in Simulated.cs. PosCommon
// keeps the common device state (open, claim, enable, power) and refuses calls out of order as a
// device would.
using System;
using System.Collections.Generic;

namespace Microsoft.PointOfService
{
    public enum ControlState { Closed, Idle, Busy, Error }
    public enum PowerReporting { None, Standard, Advanced }
    public enum PowerNotification { Disabled, Enabled }
    public enum PowerState { Unknown, Online, Off, Offline, OffOffline }
    public enum HealthCheckLevel { Internal, External, Interactive }
    public enum ErrorCode { Closed, Claimed, NotClaimed, Disabled, Illegal, Timeout }

    public class PosControlException : Exception
    {
        public PosControlException(string message, ErrorCode errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }
    }

    public class StatusUpdateEventArgs : EventArgs
    {
        public StatusUpdateEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; }
    }

    public class DirectIOEventArgs : EventArgs { }
    public class DataEventArgs : EventArgs { }
    public class DeviceErrorEventArgs : EventArgs { }
    public class OutputCompleteEventArgs : EventArgs { }

    public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);
    public delegate void DirectIOEventHandler(object sender, DirectIOEventArgs e);
    public delegate void DataEventHandler(object sender, DataEventArgs e);
    public delegate void DeviceErrorEventHandler(object sender, DeviceErrorEventArgs e);
    public delegate void OutputCompleteEventHandler(object sender, OutputCompleteEventArgs e);

    public abstract class PosCommon
    {
        /// <summary>
        /// Devices claimed by any instance, by service object name: a claim is exclusive.
        /// </summary>
        private static readonly HashSet<string> claimedDevices = new HashSet<string>();

        private bool deviceEnabled;
        private PowerNotification powerNotify;

        public event StatusUpdateEventHandler StatusUpdateEvent;
        public event DirectIOEventHandler DirectIOEvent;

        internal DeviceInfo Info { get; set; }

        public string DeviceName => Info.ServiceObjectName;
        public string DeviceDescription => Info.Description;
        public ControlState State { get; private set; } = ControlState.Closed;
        public bool Claimed { get; private set; }
        /// <summary>
        /// Fixed at Standard for every device in this stub, whereas POS for .NET reports what the
        /// device's service object supports.
        /// </summary>
        public PowerReporting CapPowerReporting => PowerReporting.Standard;
        public PowerState PowerState { get; private set; } = PowerState.Unknown;

        public void Open()
        {
            if (State != ControlState.Closed)
                throw new PosControlException("The device is already open", ErrorCode.Illegal);
            State = ControlState.Idle;
        }

        /// <summary>
        /// The timeout is ignored in this stub: a device held by another instance fails at once
        /// with ErrorCode.Timeout, whereas POS for .NET waits up to timeout milliseconds for it to
        /// be released.
        /// </summary>
        public void Claim(int timeout)
        {
            VerifyOpen();
            if (Claimed)
                return;
            lock (claimedDevices)
            {
                if (!claimedDevices.Add(DeviceName))
                    throw new PosControlException("The device is claimed by another instance", ErrorCode.Timeout);
            }
            Claimed = true;
        }

        public void Release()
        {
            if (!Claimed)
                throw new PosControlException("The device is not claimed", ErrorCode.NotClaimed);
            DeviceEnabled = false;
            lock (claimedDevices)
            {
                claimedDevices.Remove(DeviceName);
            }
            Claimed = false;
        }

        public void Close()
        {
            VerifyOpen();
            if (Claimed)
                Release();
            State = ControlState.Closed;
        }

        public bool DeviceEnabled
        {
            get { return deviceEnabled; }
            set
            {
                if (!Claimed)
                    throw new PosControlException("The device is not claimed", ErrorCode.NotClaimed);
                deviceEnabled = value;
                PowerState = value && powerNotify == PowerNotification.Enabled ? PowerState.Online : PowerState.Unknown;
            }
        }

        /// <summary>
        /// Can only be set while the device is open and not enabled.
        /// </summary>
        public PowerNotification PowerNotify
        {
            get { return powerNotify; }
            set
            {
                VerifyOpen();
                if (deviceEnabled)
                    throw new PosControlException("PowerNotify cannot change while the device is enabled", ErrorCode.Illegal);
                powerNotify = value;
            }
        }

        /// <summary>
        /// This stub always answers "&lt;level&gt; health check: OK", for example "External health
        /// check: OK", without testing anything; POS for .NET runs the device's own check and
        /// returns its result.
        /// </summary>
        public string CheckHealth(HealthCheckLevel level)
        {
            VerifyEnabled();
            return level + " health check: OK";
        }

        /// <summary>
        /// Simulates the device's power; reported with the UPOS power codes while power
        /// notification is on.
        /// </summary>
        public void SetPowerState(PowerState state)
        {
            PowerState = state;
            if (powerNotify == PowerNotification.Enabled)
                RaiseStatusUpdate(2000 + (int)state);
        }

        /// <summary>
        /// Status updates reach the application only while the device is enabled.
        /// </summary>
        protected void RaiseStatusUpdate(int status)
        {
            if (deviceEnabled)
                StatusUpdateEvent?.Invoke(this, new StatusUpdateEventArgs(status));
        }

        protected void VerifyEnabled()
        {
            if (!deviceEnabled)
                throw new PosControlException("The device is not enabled", ErrorCode.Disabled);
        }

        private void VerifyOpen()
        {
            if (State == ControlState.Closed)
                throw new PosControlException("The device is not open", ErrorCode.Closed);
        }
    }
}
