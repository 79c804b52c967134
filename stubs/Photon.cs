// Stand-in for the game server's client (Photon): no server is reached. This client joins one room
// as the start says; another player joins when its RPC arrives (ReceiveRPC). An RPC runs here when
// this client is among its targets, and otherwise is printed with where it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, MasterClient }

[AttributeUsage (AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer {
	public int ID;

	public static PhotonPlayer Find (int ID) {
		return PhotonNetwork.playerList.Find (player => player.ID == ID);
	}
}

public static class PhotonNetwork {
	public static bool inRoom;
	public static PhotonPlayer player, masterClient;
	internal static readonly List<PhotonPlayer> playerList = new List<PhotonPlayer> ();

	/// <summary>Not Photon's: this client's round trip in ms, as the start sets it.</summary>
	public static int roundTrip;

	public static int GetPing () { return roundTrip; }

	/// <summary>Not Photon's: for the start, joins the room as player ID; the first in it is master.</summary>
	public static void JoinRoom (int ID) {
		player = Join (ID);
		inRoom = true;
	}

	/// <summary>Not Photon's: player ID's RPC reaches this client, the player joining if new.</summary>
	public static void ReceiveRPC (int ID, string methodName, params object[] parameters) {
		Join (ID);
		foreach (PhotonView view in GameObject.scene.Select (gameObject => gameObject.GetComponent<PhotonView> ()).Where (view => view != null).ToList ()) {
			view.Deliver (methodName, parameters);
		}
	}

	public static bool SetMasterClient (PhotonPlayer masterClientPlayer) {
		masterClient = masterClientPlayer;
		Debug.Log ("Player " + masterClient.ID + " is now the master client");
		Engine.Send ("OnMasterClientSwitched", masterClient);
		return true;
	}

	static PhotonPlayer Join (int ID) {
		PhotonPlayer joined = PhotonPlayer.Find (ID);
		if (joined == null) {
			playerList.Add (joined = new PhotonPlayer { ID = ID });
			if (masterClient == null) masterClient = joined;
			Debug.Log ("Player " + ID + " joined the room");
		}
		return joined;
	}
}

public class PhotonView : MonoBehaviour {
	public void RPC (string methodName, PhotonTargets target, params object[] parameters) {
		if (target == PhotonTargets.All || PhotonNetwork.masterClient == PhotonNetwork.player) {
			Deliver (methodName, parameters);
		} else {
			Debug.Log ("RPC " + methodName + "(" + string.Join (", ", parameters) + ") sent to the master client, player " + PhotonNetwork.masterClient.ID);
		}
	}

	internal void Deliver (string methodName, object[] parameters) {
		foreach (MonoBehaviour behaviour in gameObject.components) {
			MethodInfo method = behaviour.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.IsDefined (typeof (PunRPC))) method.Invoke (behaviour, parameters);
		}
	}
}
