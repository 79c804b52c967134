using UnityEngine;

/// <summary>
/// Sends RPCs through the PhotonView beside it and receives the ping RPCs of PingManager.
/// </summary>
public class NetworkManager : MonoBehaviour {

	public static NetworkManager me;

	private PhotonView photonView;

	void Awake () {
		me = this;
		photonView = gameObject.GetComponent<PhotonView> ();
	}

	public static void CallRPCMaster (string method, params object[] args) {
		me.photonView.RPC (method, PhotonTargets.MasterClient, args);
	}

	public static void CallRPCAll (string method, params object[] args) {
		me.photonView.RPC (method, PhotonTargets.All, args);
	}

	[PunRPC]
	void SendPingData (int playerID, float ping) {
		PingManager.me.SetPlayerPing (playerID, ping);
	}

	[PunRPC]
	void SetCandidateMaster (int candidateID) {
		// Only the master hands over, and only to a candidate clearly better than itself.
		if (LevelManager.me.IsMasterClient () && candidateID != -1 && PingManager.me.ShouldChangeMaster ()) {
			PhotonNetwork.SetMasterClient (PhotonPlayer.Find (candidateID));
		}
	}
}
