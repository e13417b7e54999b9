// Stand-in for the Android Bluetooth multiplayer plugin: one device with one paired phone. No radio
// is used; each request is answered at once through BluetoothMultiplayerAndroidManager's events.
using System;

public enum BluetoothMultiplayerMode
{
	None,
	Server,
	Client
}

public class BluetoothDevice
{
	public string name;
	public string address;
}

public static class BluetoothMultiplayerAndroidManager
{
	public static Action onBluetoothListeningStartedEvent;
	public static Action onBluetoothListeningCanceledEvent;
	public static Action onBluetoothAdapterEnabledEvent;
	public static Action onBluetoothAdapterEnableFailedEvent;
	public static Action onBluetoothAdapterDisabledEvent;
	public static Action<BluetoothDevice> onBluetoothConnectedToServerEvent;
	public static Action<BluetoothDevice> onBluetoothConnectToServerFailedEvent;
	public static Action<BluetoothDevice> onBluetoothDisconnectedFromServerEvent;
	public static Action<BluetoothDevice> onBluetoothClientConnectedEvent;
	public static Action<BluetoothDevice> onBluetoothClientDisconnectedEvent;
	public static Action<BluetoothDevice> onBluetoothDevicePickedEvent;
}

public static class BluetoothMultiplayerAndroid
{
	// the host turns the adapter off and drops the link when it boots the device
	public static bool adapterEnabled;
	public static BluetoothMultiplayerMode link;
	static BluetoothDevice paired = new BluetoothDevice { name = "Paired phone", address = "00:00:00:00:00:01" };

	// an adapter is there unless BLUETOOTH is off
	public static bool Init(string _uuid)
	{
		return Environment.GetEnvironmentVariable("BLUETOOTH") != "off";
	}

	public static bool IsBluetoothEnabled()
	{
		return adapterEnabled;
	}

	public static void RequestBluetoothEnable()
	{
		adapterEnabled = true;
		if (BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent != null)
			BluetoothMultiplayerAndroidManager.onBluetoothAdapterEnabledEvent();
	}

	public static void InitializeServer(ushort _port)
	{
		link = BluetoothMultiplayerMode.Server;
		if (BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent != null)
			BluetoothMultiplayerAndroidManager.onBluetoothListeningStartedEvent();
	}

	// the user picks the one paired phone
	public static void ShowDeviceList()
	{
		if (BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent != null)
			BluetoothMultiplayerAndroidManager.onBluetoothDevicePickedEvent(paired);
	}

	public static void Connect(string _address, ushort _port)
	{
		link = BluetoothMultiplayerMode.Client;
		if (BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent != null)
			BluetoothMultiplayerAndroidManager.onBluetoothConnectedToServerEvent(paired);
	}

	public static void Disconnect()
	{
		BluetoothMultiplayerMode _was = link;
		link = BluetoothMultiplayerMode.None;
		Log("disconnect (" + _was + ")");
		if (_was == BluetoothMultiplayerMode.Client && BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent != null)
			BluetoothMultiplayerAndroidManager.onBluetoothDisconnectedFromServerEvent(paired);
	}

	public static void RequestDiscoverable(int _seconds)
	{
		Log("discoverable for " + _seconds + " s");
	}

	public static void StopDiscovery()
	{
		Log("stop discovery");
	}

	public static void SetVerboseLog(bool _verbose)
	{
		Log("verbose log " + _verbose);
	}

	static void Log(string _message)
	{
		Console.WriteLine("bluetooth: " + _message);
	}
}
