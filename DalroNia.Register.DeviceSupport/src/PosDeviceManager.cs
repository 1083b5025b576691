/*
 * Keeps a process-wide registry of POS devices that have been opened, claimed and enabled, grouped
 * by a string tag that defaults to the empty string. SetActiveDevice releases the current device
 * of the named type under the tag, creates a new instance through the lazily built PosExplorer,
 * runs InitializePosDevice, raises ActiveDeviceStatusChanged and stores the device;
 * ReleasePosDevice and ReleaseDevices undo this. While a device is wired, its status updates are
 * turned into typed enums and forwarded through the same event with the device's tag, and its
 * other events are only logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.PointOfService;
using DalroNia.Register.Support;
using Newtonsoft.Json;
using System.Reflection;
using log4net;

namespace DalroNia.Register.DeviceSupport
{
    public class PosDeviceManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Member Fields

        /// <summary>
        /// The maximum number initialization attempts.
        /// </summary>
        private const int MAXIMUM_INITIALIZATION_ATTEMPTS = 2;

        /// <summary>
        /// The synchronize root.
        /// </summary>
        public static object SyncRoot = new Object();

        /// <summary>
        /// The physical devices.
        /// </summary>
        private static Dictionary<string, List<PosCommon>> activeDevices = null;

        /// <summary>
        /// The POS explorer.
        /// </summary>
        private static volatile PosExplorer posExplorer = null;

        /// <summary>
        /// Occurs when the status of an active device changes.
        /// </summary>
        public static event DeviceStatusChangedEventHandler ActiveDeviceStatusChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the <see cref="PosDeviceManager"/> class.
        /// </summary>
        static PosDeviceManager()
        {
            // Reading the PosExplorer property here builds the shared explorer when the class is
            // initialized, so hot-plug add and remove notices are logged from then on; these
            // handlers are never detached.
            PosExplorer.DeviceAddedEvent += PosExplorer_DeviceAddedEvent;
            PosExplorer.DeviceRemovedEvent += PosExplorer_DeviceRemovedEvent;
        }

        #endregion
        #region Member Methods
        #region Private

        /// <summary>
        /// Initializes the POS device.
        /// </summary>
        /// <param name="posDevice">The POS device.</param>
        /// <exception cref="System.ArgumentNullException">posDevice</exception>
        /// <exception cref="System.Exception">The device could not be initialized.</exception>
        private static void InitializePosDevice(PosCommon posDevice)
        {
            #region Parameter Validations

            if (posDevice == null)
            {
                var ex = new ArgumentNullException("posDevice");

                log.Error("InitializePosDevice(PosCommon posDevice) Argument null posDevice", ex);
                throw ex;
            }

            #endregion

            // deviceInitialized turns true only after every step of an attempt succeeds;
            // deviceInitializedException keeps the exception of the latest failed attempt for the
            // final rethrow.
            var deviceInitialized = false;
            Exception deviceInitializedException = null;

            // At most two attempts, numbered 0 and 1 in the log. A failed attempt calls
            // ReleasePosDevice before the next one, so a retry begins after the device has been
            // released and a close has been tried.
            for (int i = 0; i < MAXIMUM_INITIALIZATION_ATTEMPTS; i++)
            {
                try
                {
                    var type = posDevice.GetType();

                    log.Info("Initializing IXRORIO Register: " + type.Name + " - Attempt " + i);

                    var currentState = "Unknown";
                    // State is read inside an empty catch so that a device whose State getter
                    // throws is logged as Unknown instead of failing the attempt.
                    try
                    {
                        currentState = posDevice.State.ToString();
                    }
                    catch { }
                    log.Info("Current Device Status: " + currentState);

                    try
                    {
                        try
                        {
                            currentState = posDevice.State.ToString();
                        }
                        catch { }

                        // The state is compared as text; if the second read threw, currentState
                        // keeps its earlier value. Open runs only when the text equals Closed, so
                        // a device that is already open is left as it is.
                        if (currentState == ControlState.Closed.ToString())
                        {
                            posDevice.Open();
                            currentState = posDevice.State.ToString();
                            log.Info("Device Operation Success: Open");
                        }
                        else
                        {
                            log.Info("Device Operation Bypassed: Open");
                        }
                    }
                    catch (Exception firstTryEx)
                    {
                        // Recovery path: release the device, then call Open once more. If this
                        // second Open fails too it is only logged, and the attempt carries on to
                        // WireEvents and Claim, where any exception lands in the outer catch.
                        try
                        {
                            log.Warn("Failed opening IXRORIO Register: " + firstTryEx.Message, firstTryEx);

                            ReleasePosDevice(posDevice);
                            posDevice.Open();
                            currentState = posDevice.State.ToString();
                        }
                        catch
                        {
                            log.Error("Final open attempt failed");
                        }
                    }

                    // Handlers are attached before Claim and DeviceEnabled, so status updates
                    // raised during those steps already reach OnStatusUpdateEvent; a later failure
                    // detaches them again through ReleasePosDevice.
                    WireEvents(posDevice, true);

                    // Claim waits up to 4000 milliseconds for exclusive access; a timeout or
                    // refusal throws and sends this attempt to the outer catch.
                    posDevice.Claim(4000);
                    log.Info("Device Operation Success: Claim");

                    // Power notification is requested only when the device reports a power
                    // capability, and a failure to set it is only logged, so the device still
                    // finishes initialization.
                    if (posDevice.CapPowerReporting != PowerReporting.None)
                    {
                        try
                        {
                            posDevice.PowerNotify = PowerNotification.Enabled;
                            log.Info("PowerNotify set to Enabled for: " + posDevice.DeviceDescription);
                        }
                        catch (Exception ex)
                        {
                            log.Warn("PowerNotify could not be set to Enabled for: " + posDevice.DeviceDescription, ex);
                        }
                    }

                    // Runs before enabling, because CartridgeNotify may only be set while the
                    // device is disabled. IsSubclassOf matches instances of types derived from
                    // PosPrinter, not a plain PosPrinter. Output is kept synchronous, so print
                    // calls return only when they are done.
                    if (posDevice.GetType().IsSubclassOf(typeof(PosPrinter)))
                    {
                        ((PosPrinter)posDevice).AsyncMode = false;
                        // Only the receipt station's cartridge sensor capability is checked before
                        // cartridge notifications are turned on.
                        if (((PosPrinter)posDevice).CapRecCartridgeSensor != PrinterCartridgeSensors.None)
                        {
                            ((PosPrinter)posDevice).CartridgeNotify = PrinterCartridgeNotify.Enabled;
                        }
                    }

                    // Enabling is the last step; if it throws, the attempt counts as failed even
                    // though the device is already open and claimed, and ReleasePosDevice in the
                    // catch undoes both.
                    posDevice.DeviceEnabled = true;

                    log.Info("Device Operation Success: Enabled");
                    log.Info("Device Initialization Completed");

                    deviceInitialized = true;

                    break;
                }
                catch (Exception ex)
                {
                    log.Error("Device Initialization Failed: Attempt #" + i + Environment.NewLine + ex.Message, ex);

                    deviceInitializedException = ex;
                    ReleasePosDevice(posDevice);
                }
            }

            // deviceInitialized is false here only after both attempts failed, so the catch has
            // run at least once and deviceInitializedException is not null.
            if (!deviceInitialized)
            {
                // The thrown exception copies the last attempt's message and wraps that exception
                // as InnerException; the first attempt's exception survives only in the log.
                var ex = new Exception(deviceInitializedException.Message, deviceInitializedException);

                log.Error("InitializePosDevice()", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Wires the events.
        /// </summary>
        /// <param name="posDevice">The POS device.</param>
        /// <param name="attach">if set to <c>true</c> [attach].</param>
        private static void WireEvents(PosCommon posDevice, bool attach)
        {
            // Attaching and detaching both go through this method, so each handler added during
            // initialization is taken off by the same code when ReleasePosDevice passes false.
            log.Debug("+WireEvents" + Environment.NewLine
                + " posDevice: " + posDevice.DeviceDescription + Environment.NewLine
                + " attach: " + attach.ToString()
            );

            if (attach)
            {
                // StatusUpdateEvent and DirectIOEvent are declared on PosCommon, so they are wired
                // directly for every device type.
                posDevice.StatusUpdateEvent += OnStatusUpdateEvent;
                posDevice.DirectIOEvent += OnDirectIOEvent;
            }
            else
            {
                posDevice.StatusUpdateEvent -= OnStatusUpdateEvent;
                posDevice.DirectIOEvent -= OnDirectIOEvent;
            }

            // DataEvent, ErrorEvent and OutputCompleteEvent exist only on some device classes, so
            // each is looked up by reflection on the runtime type and skipped when GetEvent
            // returns null.
            var dataEvent = posDevice.GetType().GetEvent("DataEvent");

            if (dataEvent != null)
            {
                // Removing with a freshly created delegate works because delegates to the same
                // static method compare equal, so the handler added earlier is the one taken off.
                if (attach)
                    dataEvent.AddEventHandler(posDevice, new DataEventHandler(OnDataEvent));
                else
                    dataEvent.RemoveEventHandler(posDevice, new DataEventHandler(OnDataEvent));
            }

            var errorEvent = posDevice.GetType().GetEvent("ErrorEvent");

            if (errorEvent != null)
            {
                if (attach)
                    errorEvent.AddEventHandler(posDevice, new DeviceErrorEventHandler(OnErrorEvent));
                else
                    errorEvent.RemoveEventHandler(posDevice, new DeviceErrorEventHandler(OnErrorEvent));
            }

            var outputCompleteEvent = posDevice.GetType().GetEvent("OutputCompleteEvent");

            if (outputCompleteEvent != null)
            {
                if (attach)
                    outputCompleteEvent.AddEventHandler(posDevice, new OutputCompleteEventHandler(OnOutputCompleteEvent));
                else
                    outputCompleteEvent.RemoveEventHandler(posDevice, new OutputCompleteEventHandler(OnOutputCompleteEvent));
            }

            log.Debug("-WireEvents");
        }

        #endregion
        #region Static Public

        #region Retrieval

        /// <summary>
        /// Gets available devices.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>List{DeviceInfo}.</returns>
        public static List<DeviceInfo> GetAvailableDevices(string deviceType)
        {
            // Copies the explorer's device collection for deviceType into a List so callers such
            // as GetDeviceInfo can use List methods like Find.
            var list = new List<DeviceInfo>();
            var typedDevices = PosExplorer.GetDevices(deviceType);

            for (int i = 0; i < typedDevices.Count; i++)
                list.Add(typedDevices[i]);

            return list;
        }

        /// <summary>
        /// Gets the device info.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="serviceObjectName">Name of the service object.</param>
        /// <returns>DeviceInfo.</returns>
        public static DeviceInfo GetDeviceInfo(string deviceType, string serviceObjectName)
        {
            var availableDevices = GetAvailableDevices(deviceType);

            // Exact, case-sensitive match on ServiceObjectName; Find returns null when no device
            // matches.
            var deviceInfo = availableDevices.Find(o => o.ServiceObjectName == serviceObjectName);

            return deviceInfo;
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>PosCommon.</returns>
        public static PosCommon GetActiveDevice(Type deviceType, string tag)
        {
            log.Debug("GetActiveDevice - deviceType: " + deviceType.Name + ", tag: " + tag);

            List<PosCommon> devices = null;

            // An unknown tag yields null instead of an exception; a null tag makes TryGetValue
            // throw ArgumentNullException.
            if (!ActiveDevices.TryGetValue(tag, out devices))
            {
                log.Debug("GetActiveDevice - tag not found");
                return null;
            }

            // IsSubclassOf matches only runtime types derived from deviceType, not deviceType
            // itself, and Find returns the first such device in the order they were added to the
            // tag's list.
            return devices.Find(o => o.GetType().IsSubclassOf(deviceType));
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>PosCommon.</returns>
        public static PosCommon GetActiveDevice(Type deviceType)
        {
            return GetActiveDevice(deviceType, string.Empty);
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetActiveDevice<T>() where T : PosCommon
        {
            return GetActiveDevice<T>(string.Empty);
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static T GetActiveDevice<T>(string tag) where T : PosCommon
        {
            // A found device derives from T, so the cast succeeds; a null result passes through
            // the cast as null.
            return (T)GetActiveDevice(typeof(T), tag);
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns>PosCommon.</returns>
        public static PosCommon GetActiveDevice(string deviceType)
        {
            return GetActiveDevice(deviceType, string.Empty);
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>PosCommon.</returns>
        public static PosCommon GetActiveDevice(string deviceType, string tag)
        {
            Type type = null;

            // Only these three names map to a type; any other string leaves type null, and null is
            // passed on to the Type overload as is.
            switch (deviceType)
            {
                case "PosPrinter":
                    type = typeof(PosPrinter);
                    break;
                case "CashDrawer":
                    type = typeof(CashDrawer);
                    break;
                case "LineDisplay":
                    type = typeof(LineDisplay);
                    break;
            }

            return GetActiveDevice(type, tag);
        }

        /// <summary>
        /// Gets the active device.
        /// </summary>
        /// <param name="deviceInfo">The device information.</param>
        /// <returns>PosCommon.</returns>
        public static PosCommon GetActiveDevice(DeviceInfo deviceInfo)
        {
            // Searches every tag's list and returns the first device that IsDeviceInfoOf reports
            // as matching, so the caller does not need to know the tag it was registered under.
            log.Debug("GetActiveDevice - deviceInfo: " + deviceInfo.Description);

            foreach (var kvp in ActiveDevices)
            {
                var device = kvp.Value.Find(o => deviceInfo.IsDeviceInfoOf(o));

                if (device != null)
                    return device;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Releases the devices.
        /// </summary>
        public static void ReleaseDevices()
        {
            log.Debug("+ReleaseDevices()");

            // The private ReleasePosDevice overload never touches ActiveDevices, so the dictionary
            // is not changed while its keys are enumerated; it is cleared only after the loop.
            foreach (var key in ActiveDevices.Keys)
            {
                List<PosCommon> devices = null;

                ActiveDevices.TryGetValue(key, out devices);

                if (devices != null)
                {
                    foreach (var device in devices)
                    {
                        // Each release swallows its own exceptions, so one device that fails to
                        // release does not stop the others.
                        ReleasePosDevice(device);
                    }
                }
            }

            ActiveDevices.Clear();

            log.Debug("-ReleaseDevices()");
        }

        /// <summary>
        /// Releases the POS device.
        /// </summary>
        /// <param name="posDevice">The POS device.</param>
        private static void ReleasePosDevice(PosCommon posDevice)
        {
            // Every exception in here is swallowed, so the retry loop, TestDevice and
            // ReleaseDevices can call this in their failure and cleanup paths and carry on.
            try
            {
                if (posDevice != null)
                {
                    log.Info("+ReleasePosDevice: " + posDevice.DeviceDescription);

                    // A Closed device is neither released nor closed; only its events are
                    // detached, in case an attempt wired them before its Open failed.
                    if (posDevice.State != ControlState.Closed)
                    {
                        // Release runs only for a device that holds the claim; after it, events
                        // are detached and Close is tried with its exception ignored.
                        if (posDevice.Claimed)
                        {
                            posDevice.Release();
                        }

                        WireEvents(posDevice, false);

                        try
                        {
                            posDevice.Close();
                        }
                        catch { }
                    }
                    else
                    {
                        WireEvents(posDevice, false);
                    }

                    log.Info("-ReleasePosDevice");
                }
            }
            catch { }
        }

        /// <summary>
        /// Releases the POS device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        public static void ReleasePosDevice(string deviceType)
        {
            ReleasePosDevice(deviceType, string.Empty);
        }

        /// <summary>
        /// Releases the POS device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="tag">The tag.</param>
        public static void ReleasePosDevice(string deviceType, string tag)
        {
            // GetActiveDevice returns a device only when the tag key exists, so ActiveDevices[tag]
            // cannot throw below. The device leaves the tag's list before it is released, and an
            // emptied list stays in the dictionary.
            var device = GetActiveDevice(deviceType, tag);

            if (device != null)
            {
                ActiveDevices[tag].Remove(device);
                ReleasePosDevice(device);
            }
        }

        /// <summary>
        /// Sets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="device">The device.</param>
        public static void SetActiveDevice(string deviceType, DeviceInfo device)
        {
            SetActiveDevice(deviceType, device, string.Empty);
        }

        /// <summary>
        /// Sets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="device">The device.</param>
        /// <param name="tag">The tag.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        public static void SetActiveDevice(string deviceType, DeviceInfo device, string tag)
        {
            #region Parameter Validations

            if (device == null)
            {
                var ex = new ArgumentNullException("device");

                log.Error("SetActiveDevice(string deviceType, DeviceInfo device, string tag) Argument null: device", ex);
                throw ex;
            }

            #endregion

            log.Info("+SetActiveDevice" + Environment.NewLine
                + "   " + device.Description
            );

            // The current device of the named type under this tag is released and removed first;
            // if creation or initialization below then throws, the tag is left with no device of
            // that type.
            ReleasePosDevice(deviceType, tag);

            var posDevice = (PosCommon)PosExplorer.CreateInstance(device);

            // InitializePosDevice throws once its attempts are used up, so a device that never
            // initialized is not added to ActiveDevices.
            InitializePosDevice(posDevice);

            List<PosCommon> deviceList = null;

            ActiveDevices.TryGetValue(tag, out deviceList);

            // A tag's list is created on first use and reused for later devices under the same
            // tag.
            if (deviceList == null)
            {
                deviceList = new List<PosCommon>();
                ActiveDevices[tag] = deviceList;
            }

            // Fire active device status update
            FireActiveDeviceStatusChanged(posDevice, tag, null);

            // The event above is raised with a null state before this Add, so a handler that looks
            // the device up by tag will not find it yet.
            deviceList.Add(posDevice);

            log.Info("-SetActiveDevice");
        }

        /// <summary>
        /// Sets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="description">The description.</param>
        public static void SetActiveDevice(string deviceType, string description)
        {
            SetActiveDevice(deviceType, description, string.Empty);
        }

        /// <summary>
        /// Sets the active device.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="description">The description.</param>
        /// <param name="tag">The tag.</param>
        public static void SetActiveDevice(string deviceType, string description, string tag)
        {
            // A null or empty description returns at once and leaves the current device under the
            // tag untouched, unlike the DeviceInfo overload, which releases it first.
            if (string.IsNullOrEmpty(description))
            {
                return;
            }

            // description is matched against ServiceObjectName; a miss gives null, which the
            // DeviceInfo overload logs and rejects with ArgumentNullException.
            var device = GetDeviceInfo(deviceType, description);

            SetActiveDevice(deviceType, device, tag);
        }

        /// <summary>
        /// Tests the device.
        /// </summary>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="message">The message.</param>
        /// <exception cref="System.ArgumentNullException">deviceInfo</exception>
        public static void TestDevice(DeviceInfo deviceInfo, out string message)
        {
            #region Parameter Validations

            if (deviceInfo == null)
            {
                var ex = new ArgumentNullException("deviceInfo");

                log.Error("TestDevice(DeviceInfo deviceInfo, out string message)", ex);
                throw ex;
            }

            #endregion

            log.Info("TestDevice(DeviceInfo deviceInfo, out string message) - Started for: " + deviceInfo.Description);

            var newDevice = false;

            // A matching active device is tested in place and left running; otherwise a temporary
            // instance is created and initialized here and released again in the finally block.
            var device = GetActiveDevice(deviceInfo);

            if (device == null)
            {
                newDevice = true;
                device = (PosCommon)PosExplorer.CreateInstance(deviceInfo);
                try
                {
                    InitializePosDevice(device);
                }
                catch (Exception initEx)
                {
                    log.Error("TestDevice(DeviceInfo deviceInfo, out string message) - Error while initializing the device", initEx);

                    // InitializePosDevice has already released the device after each failed
                    // attempt; this call repeats the release, and any error from it is swallowed.
                    ReleasePosDevice(device);
                    message = "An error was encountered while initializing the device";
                    throw initEx;
                }
            }

            try
            {
                // message ends up holding the External check's text: the Internal result is
                // overwritten and the Interactive result is not stored. A failing level stops the
                // sequence, is logged and is rethrown.
                message = device.CheckHealth(HealthCheckLevel.Internal);
                message = device.CheckHealth(HealthCheckLevel.External);
                device.CheckHealth(HealthCheckLevel.Interactive);
            }
            catch (Exception ex)
            {
                log.Error("TestDevice(DeviceInfo deviceInfo, out string message) failed for " + deviceInfo.Description, ex);
                throw ex;
            }
            finally
            {
                // Only a device created by this method is released; a device taken from
                // ActiveDevices stays open, claimed and enabled after the test.
                if (newDevice)
                {
                    ReleasePosDevice(device);
                }
            }

            log.Info("TestDevice(DeviceInfo deviceInfo, out string message) - Success for: "
                + deviceInfo.Description
                + Environment.NewLine
                + message
            );
        }

        #endregion

        #region Static Non-Public

        #region Events

        /// <summary>
        /// Called when [active device status changed].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="stateEnum">The state.</param>
        private static void FireActiveDeviceStatusChanged(PosCommon device, string tag, Enum stateEnum)
        {
            // A null state marks a device that has just been activated; status updates pass a
            // typed status enum. A handler exception is logged and not rethrown, so
            // SetActiveDevice and device event dispatch go on, but handlers after the failing one
            // in the invocation list are not called for that event.
            if (ActiveDeviceStatusChanged != null)
            {
                try
                {
                    ActiveDeviceStatusChanged(device, tag, stateEnum);
                }
                catch (Exception ex)
                {
                    log.Error("Error firing ActiveDeviceStatusChanged", ex);
                }
            }
        }

        private static void OnDirectIOEvent(object sender, DirectIOEventArgs e)
        {
            // The event arguments are serialized to indented JSON only for the debug log; the
            // string is built on each event whether or not debug logging is on, and nothing is
            // forwarded.
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            string logMsg = "OnDirectIOEvent";
            logMsg += Environment.NewLine
                + "  sender: " + sender.GetType().Name;

            logMsg += Environment.NewLine
                + "  e: " + JsonConvert.SerializeObject(e, Formatting.Indented, jsonSettings);

            log.Debug(logMsg);
        }

        private static void OnStatusUpdateEvent(object sender, StatusUpdateEventArgs e)
        {
            // tag stays empty when the device is in no list, such as a device still inside
            // InitializePosDevice or one created by TestDevice, which then looks the same as a
            // device under the default empty tag.
            string tag = string.Empty;

            var posCommon = (PosCommon)sender;

            var type = posCommon.GetType();

            // For example, a CashDrawer subclass reporting status 1 becomes
            // CashDrawerStatus.StatusOpen, which is logged by its description Open.
            var stateEnum = GetDeviceStatusValue(type, e.Status);

            // The loop does not stop at the first match, so if the same instance sat under several
            // tags, the last key enumerated would be used.
            foreach (var kvp in ActiveDevices)
            {
                if (kvp.Value.Contains(posCommon))
                {
                    tag = kvp.Key;
                }
            }

            string logMsg = "OnStatusUpdateEvent";
            logMsg += Environment.NewLine
                + "  sender: " + posCommon.DeviceName;
            logMsg += Environment.NewLine
                + "  stateEnum: " + stateEnum.GetDescription();

            log.Debug(logMsg);

            FireActiveDeviceStatusChanged(posCommon, tag, stateEnum);
        }

        /// <summary>
        /// Logged the same way as OnDirectIOEvent; output completion is not forwarded to
        /// ActiveDeviceStatusChanged.
        /// </summary>
        private static void OnOutputCompleteEvent(object sender, OutputCompleteEventArgs e)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            string logMsg = "OnOutputCompleteEvent";
            logMsg += Environment.NewLine
                + "  sender: " + sender.GetType().Name;

            logMsg += Environment.NewLine
                + "  e: " + JsonConvert.SerializeObject(e, Formatting.Indented, jsonSettings);

            log.Debug(logMsg);
        }

        /// <summary>
        /// Data events are only logged here; the data is not passed on to any subscriber of this
        /// class.
        /// </summary>
        private static void OnDataEvent(object sender, DataEventArgs e)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            string logMsg = "OnDataEvent";
            logMsg += Environment.NewLine
                + "  sender: " + sender.GetType().Name;

            logMsg += Environment.NewLine
                + "  e: " + JsonConvert.SerializeObject(e, Formatting.Indented, jsonSettings);

            log.Debug(logMsg);
        }

        /// <summary>
        /// Device errors are only logged; they do not raise ActiveDeviceStatusChanged or change the
        /// registry.
        /// </summary>
        private static void OnErrorEvent(object sender, DeviceErrorEventArgs e)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            string logMsg = "OnErrorEvent";
            logMsg += Environment.NewLine
                + "  sender: " + sender.GetType().Name;

            logMsg += Environment.NewLine
                + "  e: " + JsonConvert.SerializeObject(e, Formatting.Indented, jsonSettings);

            log.Debug(logMsg);
        }

        /// <summary>
        /// Hot-plug notices are only logged; ActiveDevices is not changed when a device disappears
        /// or appears.
        /// </summary>
        private static void PosExplorer_DeviceRemovedEvent(object sender, DeviceChangedEventArgs e)
        {
            log.Info("DeviceRemoveEvent: " + e.Device.Description);
        }

        private static void PosExplorer_DeviceAddedEvent(object sender, DeviceChangedEventArgs e)
        {
            log.Info("DeviceAddedEvent: " + e.Device.Description);
        }

        #endregion

        /// <summary>
        /// IsAssignableFrom accepts PosPrinter or CashDrawer themselves as well as derived types,
        /// unlike the IsSubclassOf test in GetActiveDevice. Printer and drawer codes are cast
        /// directly, so any integer is kept even when no member names it; for other devices the
        /// number is turned into text and parsed, and Enum.Parse of a digit string also yields that
        /// value whether or not PosCommonStatus names it.
        /// </summary>
        public static Enum GetDeviceStatusValue(Type deviceType, int statusValue)
        {
            if (typeof(PosPrinter).IsAssignableFrom(deviceType))
            {
                return (PrinterStatus)statusValue;
            }
            else if (typeof(CashDrawer).IsAssignableFrom(deviceType))
            {
                return (CashDrawerStatus)statusValue;
            }
            else
                return (PosCommonStatus)Enum.Parse(typeof(PosCommonStatus), statusValue.ToString());
        }
        
        // Physical device collection
        private static Dictionary<string, List<PosCommon>> ActiveDevices
        {
            get
            {
                // Created on first access without taking SyncRoot; every read and write of the
                // registry goes through this getter.
                if (activeDevices == null)
                {
                    activeDevices = new Dictionary<string, List<PosCommon>>();
                }

                return activeDevices;
            }
        }

        /// <summary>
        /// Gets the POS explorer.
        /// </summary>
        /// <value>The POS explorer.</value>
        private static PosExplorer PosExplorer
        {
            get
            {
                // Double-checked creation: the volatile field is tested once without the lock and
                // again inside it, so concurrent first callers build only one PosExplorer.
                if (posExplorer == null)
                {
                    lock (PosDeviceManager.SyncRoot)
                    {
                        if (posExplorer == null)
                        {
                            posExplorer = new PosExplorer();
                        }
                    }
                }

                return posExplorer;
            }
        }

        #endregion

        /// <summary>
        /// state is null when raised from SetActiveDevice and otherwise comes from
        /// GetDeviceStatusValue, so it may be a PrinterStatus, CashDrawerStatus or PosCommonStatus.
        /// </summary>
        public delegate void DeviceStatusChangedEventHandler(PosCommon device, string tag, Enum state);
        #endregion
    }
}
