/*
 * Sets up two-device multiplayer by pairing an Android Bluetooth plugin with Unity's legacy
 * networking on one fixed port. The host asks the plugin to start a Bluetooth server and become
 * discoverable. When the plugin reports that it is listening, a Unity server is started, and
 * OnServerInitialized activates the shared level as host. The joining side picks a device from the
 * plugin's list and connects over Bluetooth, then points Unity networking at the loopback address;
 * OnConnectedToServer then activates the level as client. If Bluetooth is off, the wanted role
 * waits in _desiredMode until the plugin reports the adapter enabled, and several disconnect
 * handlers drop the other layer too.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerManager : MonoBehaviour {
	/// <summary>
	/// Unity networking connects here only after the plugin has set up the Bluetooth link; see
	/// onBluetoothConnectedToServer.
	/// </summary>
	private const string LocalIp = "127.0.0.1";
	/// <summary>
	/// One port number serves both layers: the plugin's server and connect calls (cast to ushort)
	/// and the Unity server and client.
	/// </summary>
	private const int Port = 28000;
	private bool _initResult;
    /// <summary>
    /// Role remembered while the user is asked to enable Bluetooth; onBluetoothAdapterEnabled acts
    /// on it and then resets it to None.
    /// </summary>
    private BluetoothMultiplayerMode _desiredMode;
    /// <summary>
    /// True for 15 seconds after ActivateClient starts, and blocks repeat client attempts during
    /// that window.
    /// </summary>
    private bool isClientWaitConnection;
	
	// Detects whether bluetooth is supported
    public static bool IsBluetoothExist()
    {
        // Returns what the plugin's Init reports for this identifier; Awake makes the same call
        // with the same identifier.
        return BluetoothMultiplayerAndroid.Init("c48b9944-c1ee-46b7-b2e6-d48f74f8fec6");
    }
	
	// Initializes multiplayer features
	private void Awake()
    {
        isClientWaitConnection = false;
        _initResult = BluetoothMultiplayerAndroid.Init("c48b9944-c1ee-46b7-b2e6-d48f74f8fec6");

        BluetoothMultiplayerAndroid.SetVerboseLog(true);
        // These are static plugin events, so each handler added here is removed in OnDestroy;
        // otherwise the events would keep a reference to this component after it is destroyed.
        BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent += onBluetoothListeningStarted;
        BluetoothMultiplayerAndroidManager.onBluetoothListeningCanceledEvent += onBluetoothListeningCanceled;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent += onBluetoothAdapterEnabled;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnableFailedEvent += onBluetoothAdapterEnableFailed;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterDisabledEvent += onBluetoothAdapterDisabled;
        BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent += onBluetoothConnectedToServer;
        BluetoothMultiplayerAndroidManager.onBluetoothConnectToServerFailedEvent += onBluetoothConnectToServerFailed;
        BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent += onBluetoothDisconnectedFromServer;
        BluetoothMultiplayerAndroidManager.onBluetoothClientConnectedEvent += onBluetoothClientConnected;
        BluetoothMultiplayerAndroidManager.onBluetoothClientDisconnectedEvent += onBluetoothClientDisconnected;
        BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent += onBluetoothDevicePicked;
    }
	
	// Clear multiplayer callback
    private void OnDestroy()
    {
        BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent -= onBluetoothListeningStarted;
        BluetoothMultiplayerAndroidManager.onBluetoothListeningCanceledEvent -= onBluetoothListeningCanceled;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent -= onBluetoothAdapterEnabled;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnableFailedEvent -= onBluetoothAdapterEnableFailed;
        BluetoothMultiplayerAndroidManager.onBluetoothAdapterDisabledEvent -= onBluetoothAdapterDisabled;
        BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent -= onBluetoothConnectedToServer;
        BluetoothMultiplayerAndroidManager.onBluetoothConnectToServerFailedEvent -= onBluetoothConnectToServerFailed;
        BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent -= onBluetoothDisconnectedFromServer;
        BluetoothMultiplayerAndroidManager.onBluetoothClientConnectedEvent -= onBluetoothClientConnected;
        BluetoothMultiplayerAndroidManager.onBluetoothClientDisconnectedEvent -= onBluetoothClientDisconnected;
        BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent -= onBluetoothDevicePicked;
    }
	
	// For closing android bluetooth connection
	public void CloseBluetooth()
	{
		try
		{
        	// Any exception from these calls is caught and ignored, so callers need no error
        	// handling.
        	BluetoothMultiplayerAndroid.StopDiscovery();
        	BluetoothMultiplayerAndroid.Disconnect();
		} catch {}
	}
	
	// Activates server
    public void ActivateServer()
    {		
        if (BluetoothMultiplayerAndroid.IsBluetoothEnabled())
        {
            // Drops any existing Unity connection before the plugin starts its Bluetooth server;
            // the Unity server itself starts later, in onBluetoothListeningStarted.
            Network.Disconnect();
            BluetoothMultiplayerAndroid.InitializeServer((ushort) Port);
            // Makes this device discoverable so that joining devices can find it in their device
            // list.
            BluetoothMultiplayerAndroid.RequestDiscoverable(120);
        }
        else
        {
            // Bluetooth is off: the role is stored, and the same server steps run in
            // onBluetoothAdapterEnabled once the adapter comes on.
            _desiredMode = BluetoothMultiplayerMode.Server;
            BluetoothMultiplayerAndroid.RequestBluetoothEnable();
        }
    }
	
	// Activates client UI and client waiting coroutine
    public void ActivateClient()
    {
		// A second call within the 15-second window returns here and does nothing.
		if(isClientWaitConnection) { return;}
        if (BluetoothMultiplayerAndroid.IsBluetoothEnabled())
        {
            Network.Disconnect();
            // The plugin's device list leads to onBluetoothDevicePicked, which starts the
            // Bluetooth connection.
            BluetoothMultiplayerAndroid.ShowDeviceList();
        }
        else
        {
            _desiredMode = BluetoothMultiplayerMode.Client;
            BluetoothMultiplayerAndroid.RequestBluetoothEnable();
        }		
		// The guard is set on both branches, including while the user is being asked to enable
		// Bluetooth.
		isClientWaitConnection = true;
		StartCoroutine(WaitAndStopWait());
    }

	// Waiting coroutine
	IEnumerator WaitAndStopWait()
    {
		yield return new WaitForSeconds(15.0f);
		// Clears the client guard after 15 seconds, whether or not a connection was made.
		isClientWaitConnection = false;
    }

    // Handles disconnecting player
    private void OnPlayerDisconnected(NetworkPlayer player)
    {
        Debug.Log("Player disconnected: " + player.GetHashCode());
        // On the host, the leaving player's buffered RPCs and network-instantiated objects are
        // removed, so they are not replayed to players who join later.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
    }

    // Actions when fail to connect to the server
    private void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Can't connect to the networking server");
		// Unity could not connect over the link, so the Bluetooth link is dropped as well.
		BluetoothMultiplayerAndroid.Disconnect();
    }

    // Actions when disconnected from the server
    private void OnDisconnectedFromServer()
    {
        Debug.Log("Disconnected from server");
        BluetoothMultiplayerAndroid.Disconnect();
    }
	
	// Activates player object when connection to server successfull
	private void OnConnectedToServer()
	{
		// Passes false here and true in OnServerInitialized, so the argument tells the controller
		// whether this device is the client or the host.
		GameApp.Instance.SharedLevelMPController.MultiplayerActivated(false);
	}

    // Multiplayer log
    private void OnServerInitialized()
    {
        Debug.Log("OnServerInitialized");
        // Activates the level as host only when Unity reports this peer as the server.
        if (Network.isServer)
        {
            GameApp.Instance.SharedLevelMPController.MultiplayerActivated(true);
        }
    }

    /////////////////////////
    // Callback methods from android plugin
    /////////////////////////
    private void onBluetoothListeningStarted()
    {
        Debug.Log("onBluetoothListeningStarted()");
        // Starts the Unity server on the shared port once the plugin is listening, allowing 4
        // connections with NAT punch-through off.
        Network.InitializeServer(4, Port, false);
    }

    // Handle callback - bluetooth listening cancelled
    private void onBluetoothListeningCanceled()
    {
        Debug.Log("onBluetoothListeningCanceled()");
        // Listening ended without a client, so the plugin's Bluetooth state is torn down.
        BluetoothMultiplayerAndroid.Disconnect();
    }

    // Handle callback - bluetooth device picked
    private void onBluetoothDevicePicked(BluetoothDevice device)
    {
        Debug.Log("onBluetoothDevicePicked(): " + device.name + " [" + device.address + "]");
        // Connects the plugin to the chosen device's address on the shared port; success arrives
        // in onBluetoothConnectedToServer and failure in onBluetoothConnectToServerFailed.
        BluetoothMultiplayerAndroid.Connect(device.address, (ushort) Port);
    }

    // Handle callback - bluetooth client disconnected
    private void onBluetoothClientDisconnected(BluetoothDevice device)
    {
        // Only logs; the Unity-side cleanup for a leaving player happens in OnPlayerDisconnected.
        Debug.Log("onBluetoothClientDisconnected(): " + device.name + " [" + device.address + "]");
    }

    // Handle callback - bluetooth client connected
    private void onBluetoothClientConnected(BluetoothDevice device)
    {
        Debug.Log("onBluetoothClientConnected(): " + device.name + " [" + device.address + "]");
    }

    // Handle callback - bluetooth disconnected from server
    private void onBluetoothDisconnectedFromServer(BluetoothDevice device)
    {
        Debug.Log("onBluetoothDisconnectedFromServer(): " + device.name + " [" + device.address + "]");
        // The Bluetooth link to the host is gone, so the Unity connection is closed too.
        Network.Disconnect();
    }

    // Handle callback - bluetooth connection to server failed
    private void onBluetoothConnectToServerFailed(BluetoothDevice device)
    {
        // Only logs; no retry is made, and the client guard clears when its 15 seconds run out.
        Debug.Log("onBluetoothConnectToServerFailed(): " + device.name + " [" + device.address + "]");
    }

    // Handle callback - bluetooth connected to server
    private void onBluetoothConnectedToServer(BluetoothDevice device)
    {
        Debug.Log("onBluetoothConnectedToServer(): " + device.name + " [" + device.address + "]");
        // With the Bluetooth link up, Unity networking connects to the loopback address on the
        // shared port; OnConnectedToServer or OnFailedToConnect follows.
        Network.Connect(LocalIp, Port);
    }

    // Handle callback - bluetooth disabled
    private void onBluetoothAdapterDisabled()
    {
        Debug.Log("onBluetoothAdapterDisabled()");
    }

    // Handle callback - failed to enable bluetooth
    private void onBluetoothAdapterEnableFailed()
    {
        // Only logs; _desiredMode keeps its role until a later enable succeeds.
        Debug.Log("onBluetoothAdapterEnableFailed()");
    }
	
    // Handle callback - bluetooth enabled
    private void onBluetoothAdapterEnabled()
    {
        Debug.Log("onBluetoothAdapterEnabled()");
        // Repeats the step that ActivateServer or ActivateClient put off; when the mode is None,
        // neither case runs.
        switch (_desiredMode)
        {
            case BluetoothMultiplayerMode.Server: {
                Network.Disconnect();
                BluetoothMultiplayerAndroid.InitializeServer((ushort) Port);
                BluetoothMultiplayerAndroid.RequestDiscoverable(120);
                break;
            }
            case BluetoothMultiplayerMode.Client: {
                Network.Disconnect();
                Debug.Log("BluetoothMultiplayerAndroid.ShowDeviceList()");
                BluetoothMultiplayerAndroid.ShowDeviceList();
                break;
            }
        }
        // Reset after every enable, so an adapter enable on its own later does not start a role
        // again.
        _desiredMode = BluetoothMultiplayerMode.None;
    }
}
