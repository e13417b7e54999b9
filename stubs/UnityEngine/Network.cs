// Stand-in for the Unity engine's legacy networking, for this one device: it opens no socket, and a
// server or client session is this device's state alone. RPCs with RPCMode.All run here at once.
using System;

namespace UnityEngine
{
	public enum RPCMode
	{
		All
	}

	public enum NetworkConnectionError
	{
		NoError
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPCAttribute : Attribute
	{
	}

	// this device is player 0
	public struct NetworkPlayer
	{
		internal int index;
	}

	public class NetworkView : Component
	{
		// true on what this device instantiated through Network.Instantiate
		public bool isMine;

		public void RPC(string _name, RPCMode _mode, params object[] _args)
		{
			gameObject.SendMessage(_name, _args.Length > 0 ? _args[0] : null);
		}
	}

	public static class Network
	{
		public static bool isServer, isClient;

		public static void InitializeServer(int _connections, int _port, bool _useNat)
		{
			isServer = true;
			Broadcast("OnServerInitialized");
		}

		public static void Connect(string _ip, int _port)
		{
			isClient = true;
			Broadcast("OnConnectedToServer");
		}

		public static void Disconnect()
		{
			if (!isServer && !isClient)
				return;
			isServer = isClient = false;
			Broadcast("OnDisconnectedFromServer");
		}

		public static Object Instantiate(Object _prefab, Vector3 _position, Quaternion _rotation, int _group)
		{
			GameObject _copy = (GameObject)Object.Instantiate(_prefab, _position, _rotation);
			_copy.GetComponent<NetworkView>().isMine = true;
			return _copy;
		}

		// RPCs run at once and none is buffered, so there is nothing to remove
		public static void RemoveRPCs(NetworkPlayer _player)
		{
		}

		// this device holds network objects of its own player only
		public static void DestroyPlayerObjects(NetworkPlayer _player)
		{
			if (_player.index != 0)
				return;
			foreach (NetworkView _view in Object.FindObjectsOfType(typeof(NetworkView)))
				if (_view.isMine)
					Object.Destroy(_view.gameObject, 0);
		}

		static void Broadcast(string _message)
		{
			foreach (GameObject _object in Object.FindObjectsOfType(typeof(GameObject)))
				_object.SendMessage(_message, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
