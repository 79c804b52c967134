using UnityEngine;

/// <summary>
/// The level's hub: whether it is played alone, which player is the master client, and the coins.
/// </summary>
public class LevelManager : MonoBehaviour {

	public static LevelManager me;

	public ConnectionManager connectionManager;
	public bool isSinglePlayer;
	[HideInInspector] public int master;
	[HideInInspector] public int coins;

	void Awake () {
		me = this;
	}

	void Start () {
		if (PhotonNetwork.inRoom) {
			master = PhotonNetwork.masterClient.ID;
		}
		UpdateCoins ();
	}

	void OnMasterClientSwitched (PhotonPlayer newMasterClient) {
		master = newMasterClient.ID;
	}

	public bool IsMasterClient () {
		return PhotonNetwork.player.ID == master;
	}

	public void UpdateCoins () {
		coins = PlayerPrefs.GetInt ("Coins");
	}
}
