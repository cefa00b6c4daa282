/*
 * Runs a Bluetooth LE link to a brush named with the Grush prefix, using a timer-driven state
 * machine in Update: scan for a matching peripheral, connect, subscribe to characteristics one at
 * a time, then mark the link connected. Each subscription counter is 0 before a request, 1 once
 * the request is sent and 2 once the plugin confirms it, and the confirming callbacks shorten
 * _timeout so the next tick moves on. Accelerometer packets feed BrushMovement and detect the
 * button push. Quaternion packets then rotate this transform relative to an origin captured at
 * that push. Shutdown, lost links and OnDestroy all end in ResetMembers, which clears state so the
 * machine scans again and runs any pending shutdown callback.
 */
using FenraRix;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenraRix
{
public class LiveGrushScript : MonoBehaviour
{
	/// <summary>
	/// Set to BrushBattery in Start. The quaternion subscription callback invokes it when the
	/// commands characteristic was discovered and the battery subscription is not yet confirmed.
	/// </summary>
	public BrushSubscribeEvent BrushEven;
    /// <summary>
    /// Invoked from the None state once connected and the commands characteristic was seen; while
    /// BrushdataEvenbool stays false it is invoked again every 15 seconds.
    /// </summary>
    public BrushSubscribeEvent BrushdataEven;

    /// <summary>
    /// Set true when the battery subscription on the commands characteristic is confirmed, which
    /// stops further BrushEven calls; cleared by ResetMembers.
    /// </summary>
    private bool BrushEvenbool = false;
    public bool BrushdataEvenbool = false;

    /// <summary>
    /// Set by the connect callback when a discovered characteristic matches _charCommands, compared
    /// case-insensitively.
    /// </summary>
    public bool _charCommandsbool = false;
    public int _charCommandsnum = 0;

	public delegate void BrushSubscribeEvent();



	/// <summary>
	/// Update copies the transform into these every frame, so they mirror the transform rather than
	/// drive it.
	/// </summary>
	public Quaternion LocalRotation = Quaternion.identity;
    public Quaternion GlobalRotation = Quaternion.identity;

    public Vector3 LocalEuler = Vector3.zero;
    /// <summary>
    /// Holds the local x and y euler angles mapped by Unwrappit into the range above -180 and up to
    /// 180.
    /// </summary>
    public Vector3 Unwrap = Vector3.zero;
    public Vector3 GlobalEuler = Vector3.zero;

    public GameObject LiveGrushModel = null;

    public BrushMovementScript BrushMovement = null;

    public BluetoothIndicatorScript BluetoothIndicator = null;

    public GrushButtonPush GrushButtonPush = null;

    public BlueToothMessageScript bluetoothMessage = null;

    public Text indicator_b;

    public Text BrushBatteryText;

    public float Offset = 0f;

    public string DebugLog = "";


    /// <summary>
    /// When false, Update skips the whole connection state machine and the lost-communication
    /// check.
    /// </summary>
    public bool UseLiveGrush = true;

    /// <summary>
    /// Becomes true when accelerometer byte 15 reads zero. It gates origin capture and all rotation
    /// and accelerometer forwarding, and only ResetMembers clears it.
    /// </summary>
    public bool ButtonPushed = false;

    public bool LargeChange = false;

    public bool SwitchUpperLower = false;

    public bool ManualUpperLowerChange = true;

    /// <summary>
    /// Firmware image passed to the OTA helper by UpdateFirmware, so it must be assigned before
    /// that call.
    /// </summary>
    public TextAsset TestFWFile = null;

    /// <summary>
    /// Peripheral address captured during the scan and used for every connect, subscribe, write and
    /// disconnect call.
    /// </summary>
    private string _connectedDeviceID = string.Empty;

    private string _connectedDeviceName = string.Empty;

    #region service and characteristic ids
    /// <summary>
    /// Scan accepts any advertised name that starts with this prefix.
    /// </summary>
    private string _deviceName = "Grush";

    /// <summary>
    /// Service and characteristic UUID strings; discovered characteristics are matched against them
    /// through IsEqual, so case does not matter.
    /// </summary>
    private string _service = "1B7E8251-2877-41C3-B46E-CF057C562023";

    private string _charAccel = "39DCE3D4-5FAF-11E4-AA15-123B93F75CBA";

    private string _charQuat = "8AC32D3F-5CB9-4D44-BEC2-EE689169F626";

    private string _charCommands = "3ADCE3D4-5FAF-11E4-AA15-123B93F75CBA";

    private string _charUploadData = "772AE377-B3D2-4F8E-4042-5481D1E0098C";
    #endregion

    /// <summary>
    /// Countdown in seconds; when it runs out while still unconnected, Update shows the scanning
    /// message.
    /// </summary>
    private float _showScanningUI = 0f;

    private bool _gameIsReady = false;
    /// <summary>
    /// Time.time of the last accepted notification of at least 16 bytes. Once connected, a gap over
    /// 2 seconds marks communications as lost.
    /// </summary>
    private float _lastMessageTime = 0f;

    public float LastTemp = 0;
    /// <summary>
    /// The setter restarts the one-second scanning-message countdown on every assignment, even when
    /// the value does not change.
    /// </summary>
    public bool GameIsReady
    {
        get
        {
            return _gameIsReady;
        }
        set
        {
            _showScanningUI = 1f;
            _gameIsReady = value;
        }
    }

    public float GrushGumAngle = 0;
    public Quaternion GameQuaternion;
    bool _IsLeftHanded = false;
    /// <summary>
    /// On a change, sets the z euler angle to 180 or 0 and records the new pose as the baseline
    /// that ResetMembers restores.
    /// </summary>
    public bool IsLeftHanded
    {
        get
        {
            return _IsLeftHanded;
        }
        set
        {
            if (value != _IsLeftHanded)
            {
                Quaternion rotation = transform.rotation;
                Vector3 euler = rotation.eulerAngles; euler.z = value ? 180 : 0;
                rotation.eulerAngles = euler;
                transform.rotation = rotation;
                LocalRotation = transform.localRotation;
                GlobalRotation = transform.rotation;
                _originalRotation = transform.localRotation;
                _originalPosition = transform.localPosition;
            }
            _IsLeftHanded = value;
        }
    }

    #region private members
    /// <summary>
    /// None also serves as a waiting state: other states park here with a timeout while plugin
    /// callbacks are pending, and reaching None unconnected triggers a full reset and rescan.
    /// </summary>
    private enum States
    {
        None,
        Scan,
        Connect,
        Subscribe,
        Disconnect
    }
    private States _state = States.None;
    private float _timeout = 0f;
    private int _subscribedToQuat = 0;
    private int _subscribedToAccel = 0;
    private int _subscribedToUpload = 0;
    /// <summary>
    /// Proxies the OTA helper's own counter. It reads 0 and ignores writes while no helper has been
    /// created.
    /// </summary>
    private int _subscribedToGrushOTA
    {
        get
        {
            if (_grushOTA == null)
            {
                return 0;
            }
            return _grushOTA.Subscribed;
        }
        set
        {
            if (_grushOTA != null)
            {
                _grushOTA.Subscribed = value;
            }
        }
    }
    /// <summary>
    /// Set when the accelerometer subscription is confirmed. From then on the upload and OTA
    /// subscriptions must be requested before the link counts as connected.
    /// </summary>
    private bool _canSubscribeUpload = false;
    private bool _connected = false;
    private bool _disconnecting = false;
    /// <summary>
    /// When not null, OnGUI draws it as a large button over the screen.
    /// </summary>
    private string _pleaseWaitMessage = null;
    private bool _originFound = false;
    private Quaternion _originalRotation;
    private Vector3 _originalPosition;
    /// <summary>
    /// Captured from the first quaternion after the button push so that later orientations are
    /// applied relative to the pose at that moment.
    /// </summary>
    private Quaternion _startupRotationOffset;
    /// <summary>
    /// While true, upload notifications are dropped instead of being passed to _uploadDataAction.
    /// </summary>
    private bool _uploadingData = false;
    private List<byte> _uploadData = null;
    #endregion

    #region helper functions
    void Message(string message)
    {
        _pleaseWaitMessage = message;
    }

    /// <summary>
    /// When the link is up and the accelerometer subscription was confirmed, unsubscribes accel and
    /// then quat, nesting the callbacks so the two run in order, before finishing. Finishing with
    /// deinitialize sets a 999-second timeout that parks the state machine while the plugin shuts
    /// down. Otherwise the action is stored for ResetMembers to run and the Disconnect state is
    /// scheduled for 0.1 s later.
    /// </summary>
    public void Shutdown(System.Action action, bool deinitialize = false)
    {
        if (bluetoothMessage.isActiveAndEnabled)
        {
            bluetoothMessage.Scanning();
        }
        if (_canSubscribeUpload && _connected)
        {
            BluetoothLEHardwareInterface.UnSubscribeCharacteristic(_connectedDeviceID, _service, _charAccel, (notificationCharacteristic1) => {
                BluetoothLEHardwareInterface.UnSubscribeCharacteristic(_connectedDeviceID, _service, _charQuat, (notificationCharacteristic2) => {
                    if (deinitialize)
                    {
                        _timeout = 999;
                        BluetoothLEHardwareInterface.DeInitialize(action);
                    }
                    else
                    {
                        _shutdownAction = action;
                        _state = States.Disconnect;
                        _timeout = 0.1f;
                    }
                });
            });
        }
        else
        {
            if (deinitialize)
            {
                _timeout = 999;
                BluetoothLEHardwareInterface.DeInitialize(action);
            }
            else
            {
                _shutdownAction = action;
                _state = States.Disconnect;
                _timeout = 0.1f;
            }
        }
    }

    /// <summary>
    /// Returns every link flag and counter to its starting value and sets the state to None, so the
    /// next expired timeout starts a new scan. With destroyed set, the transform is left alone
    /// because the object is going away. The stored shutdown action runs last, so it sees the reset
    /// state, and it is cleared so it fires only once.
    /// </summary>
    void ResetMembers(bool destroyed = false)
    {
        _state = States.None;
        _timeout = 0f;
        _subscribedToQuat = 0;
        _subscribedToAccel = 0;
        _subscribedToUpload = 0;
        // Has no effect when no OTA helper exists; the helper reference itself is kept across
        // resets.
        _subscribedToGrushOTA = 0;
        _canSubscribeUpload = false;
        BrushEvenbool = _charCommandsbool = false;
        _connectedDeviceID = string.Empty;
        _connectedDeviceName = string.Empty;
        BluetoothLEHardwareInterface.Log("connected false in reset");
        BluetoothIndicator.State = BluetoothIndicatorScript.States.Disconnect;
        _connected = Game.mBlueToothOpened = false;
        ButtonPushed = false;
        _disconnecting = false;
        _originFound = false;
        _pleaseWaitMessage = null;
        _uploadingData = false;
        _uploadData = null;
        GrushGumAngle = 0f;
        IsLower = false;
        _lastMessageTime = 0f;
        if (!destroyed)
        {
            transform.localRotation = _originalRotation;
            transform.localPosition = _originalPosition;
        }
        if (_shutdownAction != null)
        {
            _shutdownAction();
            _shutdownAction = null;
        }
    }

    /// <summary>
    /// Returns true only when connected and the upload subscription is confirmed (counter 2). True
    /// means the write was issued, not that it completed; action runs from the plugin's write
    /// callback. data must be non-null because it is formatted for the log first.
    /// </summary>
    public bool SendCommandBytes(byte[] data, System.Action action)
    {
        bool ret = false;
        BluetoothLEHardwareInterface.Log(string.Format("**** SendCommandBytes: {0} Connect: {1}, Can Upload: {2}", BitConverter.ToString(data), _connected, _subscribedToUpload));
        if (_connected && _subscribedToUpload == 2)
        {
            ret = true;
            BluetoothLEHardwareInterface.WriteCharacteristic(_connectedDeviceID, _service, _charCommands, data, data.Length, true, (characteristic) =>
            {
                BluetoothLEHardwareInterface.Log("**** SendCommandBytes: Write Complete");
                if (action != null)
                {
                    action();
                }
            });
        }
        return ret;
    }
    System.Action<byte[]> _uploadDataAction = null;
    /// <summary>
    /// Stores the handler only after the upload subscription is confirmed, replacing any earlier
    /// handler. Before that it returns false and stores nothing, so callers must retry.
    /// </summary>
    public bool SubscribeToUploadData(System.Action<byte[]> action)
    {
        bool ret = false;
        if (_subscribedToUpload == 2)
        {
            _uploadDataAction = action;
            ret = true;
        }
        return ret;
    }

    bool _grushOTAInProgress = false;

    System.Action<byte[]> _uploadDataAction2 = null;
    private GrushOTAScript _grushOTA;
    private System.Action _shutdownAction;

    /// <summary>
    /// Needs _grushOTA, which exists only after the connect callback recognised the OTA service,
    /// and a TestFWFile.
    /// </summary>
    public void UpdateFirmware(System.Action<float> progress, System.Func<bool> askReboot, System.Action<string> done)
    {
        _grushOTA.StartProcess(TestFWFile.bytes, progress, askReboot, done);
    }
    #endregion

    /// <summary>
    /// Disconnects using the stored address and, once the plugin reports completion, resets without
    /// touching the transform.
    /// </summary>
    void OnDestroy()
    {
        BluetoothLEHardwareInterface.Log("disconnecting... 1");
        BluetoothLEHardwareInterface.DisconnectPeripheral(_connectedDeviceID, (address) => {
            BluetoothLEHardwareInterface.Log("disconnected, resetting");
            ResetMembers(true);
        });
    }

	/// <summary>
	/// Wires the battery subscription as the BrushEven handler.
	/// </summary>
	void Start () {
		BrushEven = BrushBattery;
		if (GrushButtonPush != null)
		{
			GrushButtonPush.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Maps an angle from 0..360 to a signed form, for example 350 becomes -10 and 90 stays 90.
    /// Inputs from localEulerAngles are never negative, so the result stays above -180.
    /// </summary>
    private static float Unwrappit(float angle)
    {
        angle %= 360;
        if (angle > 180) return angle - 360;
        return angle;
    }

    public bool IsLower;
    public bool Initialized = false;
    /// <summary>
    /// Update compares the two values and forwards TeethOrder to GrushAPIScript only on a change,
    /// then records it.
    /// </summary>
    public GrushAPIScript.TeethOrder _lastTeethOrder = GrushAPIScript.TeethOrder.LeftToRight;
    public GrushAPIScript.TeethOrder TeethOrder = GrushAPIScript.TeethOrder.LeftToRight;

    void Update()
    {
        if (TeethOrder != _lastTeethOrder)
        {
            GrushAPIScript.Instance.SetTeethOrder(TeethOrder);
            _lastTeethOrder = TeethOrder;
        }
        LocalEuler = transform.localEulerAngles;
        GlobalEuler = transform.eulerAngles;
        Unwrap.y = Unwrappit(transform.localEulerAngles.y);
        Unwrap.x = Unwrappit(transform.localEulerAngles.x);

        LocalRotation = transform.localRotation;
        GlobalRotation = transform.rotation;


        if (UseLiveGrush)
        {
            // The connection check clears the countdown, so the scanning message is shown only if
            // the link is still down once the countdown has expired.
            if (_showScanningUI > 0f)
            {
                if (_connected)
                {
                    _showScanningUI = 0f;
                }
                else
                {
                    _showScanningUI -= Time.deltaTime;
                    if (_showScanningUI <= 0f)
                    {
                        if (bluetoothMessage.isActiveAndEnabled)
                        {
                            _showScanningUI = 0f;
                            bluetoothMessage.Scanning();
                        }
                    }
                }
            }

            // The state machine acts only when the timeout has run out; callbacks set a short
            // timeout to advance and a long one to wait.
            _timeout -= Time.deltaTime;
            if (_timeout <= 0f)
            {
                _timeout = 0f;

                switch (_state)
                {
                    // Reaching None unconnected means the last scan or connect attempt never
                    // advanced, so everything is reset and scanning restarts after 0.2 s.
                    case States.None:
                        if (_connected == false)
                        {
                            BluetoothLEHardwareInterface.Log("reset from none");
                            ResetMembers();
                            BluetoothLEHardwareInterface.StopScan();
                            _timeout = 0.2f;
                            _state = States.Scan;
                        }
                        else if (BrushdataEvenbool == false && _charCommandsbool == true)
                        {
                            Debug.Log("BrushdataEvenbool" + _charCommandsbool);
                            if (BrushdataEven != null)
                                BrushdataEven();
                            _timeout = 15;
                            _state = States.None;
                        }
                        break;
                    // The discovery callback may fire for many advertisements; only names with the
                    // device prefix stop the scan and move to Connect.
                    case States.Scan:

                        BluetoothIndicator.State = BluetoothIndicatorScript.States.Connecting;
                        indicator_b.text = "start scan";
                        BluetoothLEHardwareInterface.Log("starting scan...");
				        BluetoothLEHardwareInterface.ScanForPeripheralsWithServices(null, (address, name) => {
                        indicator_b.text = ("device: " + name + " looking for " + _deviceName);
                            BluetoothLEHardwareInterface.Log("device: " + name + " looking for " + _deviceName);
                            if (name.StartsWith(_deviceName))
					        {
						        _connectedDeviceID = address;
						        _connectedDeviceName = name;
                                // stop scanning
                                BluetoothLEHardwareInterface.StopScan ();
							    // change state
							    _timeout = 0.1f;
							    _state = States.Connect;
					        }
                        }, null, false);
				        // The scan gets 5 seconds. If no match moves the state on, None resets and
				        // scans again.
				        _timeout = 5f;
                        _state = States.None;
				        break;

			        // The plugin reports each discovered characteristic separately. Each report
			        // pushes Subscribe to 0.2 s later, so subscribing starts shortly after the
			        // last one arrives.
			        case States.Connect:
				        // connect to the desired peripheral
                        bluetoothMessage.Scanning ();
				        BluetoothLEHardwareInterface.ConnectToPeripheral(_connectedDeviceID, null, null, (address, service, characteristic) => {
                            indicator_b.text = ("connected");
                            Debug.Log("characteristic:  " + characteristic);
                            if (IsEqual(characteristic, _charCommands))
                                _charCommandsbool = true;


                            _timeout = 0.2f;
					        _state = States.Subscribe;

					        if (_grushOTA == null)
					        {
						        // Tried for each reported service until one yields an OTA helper;
						        // a null result leaves OTA support off.
						        _grushOTA = GrushOTAScript.TestServiceExists(service);
					        }
                            
				        }, (addressDisconnect) => {
					        BluetoothLEHardwareInterface.Log("disconnect detected");

                    _timeout = 0.2f;
					        _state = States.Disconnect;
				        });
				        // Connection and discovery get 15 seconds before None treats the attempt
				        // as failed.
				        _timeout = 15f;
				        _state = States.None;
				        break;

			        // Issues at most one subscription request per pass, in the order quaternion,
			        // accelerometer, upload, then OTA. A counter at 1 blocks repeats while the
			        // confirmation is pending.
			        case States.Subscribe:
                        indicator_b.text = "subscribe";
                        if (_subscribedToAccel == 0 && _subscribedToQuat == 2)
                        {
                            // The accelerometer callback forwards only the y component, both to
                            // BrushMovement and as the gum angle.
                            GrushAccelerometer accel = new GrushAccelerometer((dx, dy, dz) => {
                                BrushMovement.UpdateAccelerometerData(dy);
                                GrushGumAngle = (float)dy;
                            });
                            // Cleared so the place-brush prompt is shown again after each new
                            // accelerometer subscription.
                            waitForButtonShown = false;
                            BluetoothLEHardwareInterface.SubscribeCharacteristicWithDeviceAddress(
                        _connectedDeviceID,
                        _service,
                        _charAccel, (notificationAddress, notificationCharacteristic) =>
                        {
                            if (_disconnecting == false)
                            {
                                GrushAPIScript.Instance.WaitingForButton(true);
                            }
                            _canSubscribeUpload = true;
                            _subscribedToAccel = 2;
                            _timeout = 0.5f;
                            BluetoothLEHardwareInterface.Log("subscribed to accel 1");
                            indicator_b.text = ("subscribed to accel");
                        },
                        (address, characteristic, bytes) =>
                        {
                            // A data packet may arrive before the confirmation callback, so the
                            // first packet also counts as confirmation.
                            if (_subscribedToAccel != 2)
                            {
                                if (_disconnecting == false)
                                {
                                    GrushAPIScript.Instance.WaitingForButton(true);
                                }
                                _subscribedToAccel = 2;
                                _timeout = 0.5f;
                                BluetoothLEHardwareInterface.Log("subscribed to accel 2");
                                indicator_b.text = ("subscribed to accel");
                            }

                            // Packets shorter than 16 bytes are ignored and do not refresh the
                            // watchdog.
                            if (bytes.Length >= 16)
                            {

                                _lastMessageTime = Time.time;
                                // Recovers the indicator after a communication gap, but only on
                                // accelerometer packets.
                                if (BluetoothIndicator.State == BluetoothIndicatorScript.States.LostCommunications)
                                {
                                    BluetoothIndicator.State = BluetoothIndicatorScript.States.Connected;
                                    bluetoothMessage.closeWindow();
                                }

                                if (GameIsReady)
                                {
                                    if (waitForButtonShown == false && bluetoothMessage.isActiveAndEnabled)
                                    {
                                        indicator_b.text = "wait for button";
                                        BluetoothLEHardwareInterface.Log("showing wait for button");
                                        GrushAPIScript.Instance.WaitingForButton(true);
                                        bluetoothMessage.PlaceBrush();
                                        waitForButtonShown = true;
                                    }
                                    if (ButtonPushed == true)
                                    {
                                        indicator_b.text = " button pushed";
                                        if (BluetoothIndicator.State != BluetoothIndicatorScript.States.Connected)
                                        {
                                            BluetoothIndicator.State = BluetoothIndicatorScript.States.Connected;
                                        }
                                        accel.AddAccelerometerData(bytes);

                                    }
                                    else
                                    {
                                        // Until byte 15 reads zero, packets only poll for the
                                        // button and none are passed to the accelerometer parser.
                                        ButtonPushed = bytes[15] == 0;
                                    }
                                }
                            }
                        });
                            _subscribedToAccel = 1;
                        }
                        else if (_subscribedToQuat == 2 && _subscribedToAccel == 2 && (_canSubscribeUpload == false || (_subscribedToGrushOTA > 0 && _subscribedToUpload > 0)))
                        {
                                _connected = Game.mBlueToothOpened = true;
                                _state = States.None;
                                _timeout = 2f;
                                _lastMessageTime = Time.time;
                                BluetoothLEHardwareInterface.Log("********** connected true");
                                indicator_b.text = (" connected true");
                                BluetoothIndicator.State = BluetoothIndicatorScript.States.Connected;
                        }
                        else
                        {
                            if (_subscribedToQuat == 0)
                            {
                                BluetoothLEHardwareInterface.SubscribeCharacteristicWithDeviceAddress(
                            _connectedDeviceID,
                            _service,
                            _charQuat, (notificationAddress, notificationCharacteristic) =>
                            {
                                // Can fire on each quaternion confirmation until the battery
                                // subscription sets BrushEvenbool.
                                if (BrushEvenbool == false && _charCommandsbool == true)
                                {
                                    Debug.Log("BrushEvenbool" + _charCommandsbool);
                                    if (BrushEven != null)
                                        BrushEven();
                                }
                                _subscribedToQuat = 2;
                                _timeout = 2f;
                                indicator_b.text = ("subscribed to quat");
                                BluetoothLEHardwareInterface.Log("subscribed to quat");
                            },
                                (address, characteristic, bytes) => {
                                    // Packets of at least 16 bytes are used, and none while a
                                    // disconnect is in progress.
                                    if (bytes.Length >= 16 && _disconnecting == false)
                                    {
                                        _lastMessageTime = Time.time;

                                        GrushQuaternion q = new GrushQuaternion(bytes);
                                        GameQuaternion = q.Quaternion;
                                        if (ButtonPushed && !_originFound)
                                        {
                                            GrushAPIScript.Instance.WaitingForButton(false);
                                            bluetoothMessage.closeWindow();
                                            // The offset is inverse(q) times the current rotation,
                                            // so q times the offset equals the current pose at
                                            // this moment. This first packet after the push only
                                            // sets the origin and moves nothing.
                                            _startupRotationOffset = Quaternion.Inverse(q.Quaternion) * transform.rotation;
                                            _originFound = true;
                                        }
                                        else if (_connected && ButtonPushed)
                                        {
                                            // Rotation follows the brush only after the connected
                                            // flag is set, not merely after the origin was found.
                                            q.Quaternion = q.Quaternion * _startupRotationOffset;
                                            UpdateObject(q.Quaternion);
                                        }
                                    }
                                });
                                _subscribedToQuat = 1;
                            }
                            else if (_canSubscribeUpload && _subscribedToUpload == 0 && _subscribedToAccel == 2 && _subscribedToQuat == 2)
                            {
                                BluetoothLEHardwareInterface.Log("**** subscribing to upload");
                                Debug.Log("**** subscribing to upload");
                                BluetoothLEHardwareInterface.SubscribeCharacteristicWithDeviceAddress(
                                _connectedDeviceID,
                                _service,
                                _charUploadData, (notificationAddress, notificationCharacteristic) =>
                                {
                                    _subscribedToUpload = 2;
                                    _timeout = 0.5f;
                                    indicator_b.text = ("subscribed to upload");
                                    BluetoothLEHardwareInterface.Log("subscribed to upload");
                                },
                                (address, characteristic, bytes) =>
                                {
                                    // Forwards upload packets only when not uploading, not empty,
                                    // not disconnecting and a handler was registered through
                                    // SubscribeToUploadData.
                                    if (_uploadingData == false && bytes.Length > 0 && _disconnecting == false && _uploadDataAction != null)
                                    {
                                        _uploadDataAction(bytes);
                                    }
                                });
                                _subscribedToUpload = 1;
                            }
                            else if (_canSubscribeUpload && _subscribedToGrushOTA == 0 && _subscribedToUpload == 2 && _subscribedToAccel == 2 && _subscribedToQuat == 2 && _grushOTA != null)
                            {
                                BluetoothLEHardwareInterface.Log("**** subscribing to grush ota");
                                _grushOTA.SubscribeToServStatus(_connectedDeviceID, () =>
                                {
                                    _timeout = 0.5f;
                                    indicator_b.text = ("subscribed to grush ota");
                                    BluetoothLEHardwareInterface.Log("subscribed to grush ota");
                                });
                            }
                        }
                        break;
                    #region Disconnect
			        // On the first pass, requests a disconnect and allows 1 s for it. If the
			        // timeout runs out again with _disconnecting still set, the device is taken as
			        // already gone and reset directly.
			        case States.Disconnect:
				        BluetoothLEHardwareInterface.Log("State: Disconnect " + _connected + " " + _disconnecting);
				        if (_connected == true)
				        {
					        if (_disconnecting == false)
					        {
						        BluetoothLEHardwareInterface.Log("disconnecting... 2");
						        _disconnecting = true;
						        _timeout = 1f;
						        BluetoothLEHardwareInterface.DisconnectPeripheral(_connectedDeviceID, (address) => {
							        BluetoothLEHardwareInterface.Log("disconnected, resetting");
							        ResetMembers();

						        });
					        }
					        else
					        {
						        // we want to disconnect but the device is already disconnected
						        BluetoothLEHardwareInterface.Log("device must already be disconnected...");
						        BluetoothLEHardwareInterface.Log("disconnected, resetting");
						        ResetMembers();
					        }
				        }
				        else
				        {
					        ResetMembers();
				        }
				        break;
                    #endregion
                }
            }
            // Watchdog: more than 2 seconds without an accepted packet marks the link lost and
            // shows the not-receiving message, once per loss.
            if (_connected)
            {
                if (BluetoothIndicator.State != BluetoothIndicatorScript.States.LostCommunications)
                {
                    if ((Time.time - _lastMessageTime) > 2f)
                    {
                        BluetoothIndicator.State = BluetoothIndicatorScript.States.LostCommunications;
                        bluetoothMessage.NotReceivingGrush();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reorders and negates the quaternion components, (x, y, z, w) becoming (-y, z, x, w), before
    /// applying them. Left-handed mode then turns x by 180 degrees and mirrors y.
    /// </summary>
    void UpdateObject(Quaternion myRotat) {
		float lerpSpeed = 0.1f;
		myRotat = new Quaternion(-myRotat.y, myRotat.z, myRotat.x, myRotat.w);
        if (IsLeftHanded)
        {
            _tempEuler = myRotat.eulerAngles;
            _tempEuler.x -= 180f;
            _tempEuler.y = -_tempEuler.y;
            myRotat.eulerAngles = _tempEuler;
        }
		// Slerp clamps its factor to 0..1, and the factor is Time.time times 0.1. At 4 s of play
		// time it blends 40 percent; from 10 s on it snaps straight to the target.
		transform.localRotation = Quaternion.Slerp (transform.localRotation, myRotat, Time.time * lerpSpeed);

		// Angles below 90 are shifted up by 360, so the wrap at 0/360 does not produce a false
		// jump. For example, a previous 350 and a new 10 (now 370) report a 20-degree turn. The
		// first sample and jumps of 90 or more are not reported.
		float angle = myRotat.eulerAngles.z;
		if (angle < 90) {
			angle = 360 + angle;
		}
		if (_lastAngle != 0 && Math.Abs(_lastAngle - angle) < 90) {
			BrushMovement.UpdateRotationData (Mathf.Abs(angle - _lastAngle));
		}
		_lastAngle = angle;
	}

    private float _lastAngle = 0f;
    private Vector3 _tempEuler = Vector3.zero;

    /// <summary>
    /// Truncates the seconds to an int and writes them big-endian; 300 seconds gives 00 00 01 2C.
    /// </summary>
    public byte[] UTCdata(TimeSpan t)
    {
        int UTC = (int)t.TotalSeconds;
        Debug.Log(UTC);
        byte[] timeStampByte = new byte[4];
        timeStampByte[0] = (byte)((UTC & 0xff000000) >> 24);//big-endian 
        timeStampByte[1] = (byte)((UTC & 0x00ff0000) >> 16);
        timeStampByte[2] = (byte)((UTC & 0x0000ff00) >> 8);
        timeStampByte[3] = (byte)((UTC & 0x000000ff));
        return timeStampByte;
    }

    /// <summary>
    /// Subscribes to the commands characteristic. Each notification's last byte is taken as a level
    /// and shown as level times 25 percent, so 3 displays 75%. A notification must therefore carry
    /// at least one byte.
    /// </summary>
    public void BrushBattery()
    {
        BluetoothLEHardwareInterface.SubscribeCharacteristicWithDeviceAddress(
                        _connectedDeviceID,
                        _service,
                        _charCommands, (notificationAddress, notificationCharacteristic) =>
                        {
                            BrushEvenbool = true;
                        },
                        (address, characteristic, bytes) =>
                        {
                            int level = bytes[bytes.Length - 1];

                            BrushBatteryText.text = (level * 25).ToString() + "%";
                        	
                        });
    }

    /// <summary>
    /// Keeps the place-brush prompt to a single showing per accelerometer subscription.
    /// </summary>
    bool waitForButtonShown = false;

    void OnGUI()
    {
        Rect rect = new Rect(50, 50, Screen.width - 100, Screen.height - 100);
        GUI.skin.button.fontSize = 28;

        if (_pleaseWaitMessage != null)
        {
            GUI.Button(rect, _pleaseWaitMessage);
        }

    }

    /// <summary>
    /// Compares case-insensitively by upper-casing both strings; uuid1 must be non-null.
    /// </summary>
    private bool IsEqual(string uuid1, string uuid2)
    {
        return uuid1.ToUpper().Equals(uuid2.ToUpper());
    }
}
}
