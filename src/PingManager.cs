/*
 * Keeps a smoothed ping for this client and collects every player's ping to choose a candidate
 * master client. In a multiplayer room, Update samples once a second into a window of the last 30
 * values and averages them. Every ten seconds the average is stored locally and, on non-master
 * clients, sent to the master by RPC. Each stored ping broadcasts the lowest-ping player other
 * than the current master, and ShouldChangeMaster compares this client's ping with that candidate.
 */
using UnityEngine;
using System.Collections.Generic;

public class PingManager : MonoBehaviour {
	
	public static PingManager me;
	
	private Dictionary<int, float> playerPings = new Dictionary<int, float> ();
	
	[HideInInspector] public float averagePing;
	[HideInInspector] public float candidateAveragePing;
	private float lastPingRecorded = 0;
	private float nextSample = 0;
	List<int> myPings = new List<int> (); 
	int fpsCounter = 60;
	private float nextPingSend = 0;
	void Awake () {
		me = this;
		averagePing = PhotonNetwork.GetPing();
		
	}

	// Use this for initialization
	void Start () {
		if (LevelManager.me.connectionManager != null) {
			LevelManager.me.connectionManager.SetStatus (averagePing); 
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!LevelManager.me.isSinglePlayer && PhotonNetwork.inRoom) {
			fpsCounter ++;
			if(Time.time > nextSample) {
				nextSample = Time.time + 1;
				// The sample is scaled by 60 over the frames counted since the last sample; at 30
				// frames a 100 ms ping records as 200.
				myPings.Add((int)((60*PhotonNetwork.GetPing())/fpsCounter));
				fpsCounter = 0;
				if(myPings.Count > 30) {
					myPings.RemoveAt(0);
				}
				float total = 0;
				for(int i = 0; i < myPings.Count; i ++) {
					total += myPings[i];
				}
				// The cast truncates the mean, so samples of 100 and 101 give 100.
				averagePing = (int)(total/myPings.Count);
				LevelManager.me.connectionManager.SetStatus (averagePing);  
			}
			if(Time.time > nextPingSend) {
				nextPingSend = Time.time + 10;
				RecordPingData ();
				string pings = string.Empty;
				foreach(KeyValuePair<int, float> pair in playerPings) {
					pings += "Player: " + pair.Key + "; ping: " + pair.Value + "\n";
				}
			}
		}
	}
	
	public void RecordPingData() {
		SetPlayerPing(PhotonNetwork.player.ID, averagePing);
		if(!LevelManager.me.IsMasterClient()) {
			SendPingData();
		}
	}
	
	public void SendPingData(bool available = true) {
		// Sending float.MaxValue means this player can never be picked, since a candidate needs a
		// ping strictly below that value.
		NetworkManager.CallRPCMaster("SendPingData", PhotonNetwork.player.ID, available ? averagePing : float.MaxValue);
	}
	
	public void SetPlayerPing(int playerID, float ping) {
		if(!playerPings.ContainsKey(playerID)) {
			playerPings.Add(playerID, ping);
		} else {
			playerPings[playerID] = ping;
		}
		NetworkManager.CallRPCAll("SetCandidateMaster", FindCandidateMaster());  
	}
	
	public void ForceChangeMaster(bool ignoreMe) {
		if (ignoreMe) {
		//We need to change master, so this client should not be master candidate.
		//We should send er a message about this, but let's save some networking and just set no ping for ourselves.
			averagePing = float.MaxValue;
			// The indexer also adds the entry if this player has no ping stored yet.
			playerPings[PhotonNetwork.player.ID] = averagePing;
		}
		NetworkManager.CallRPCAll("SetCandidateMaster", FindCandidateMaster());
	}
	
	public int FindCandidateMaster() {
		float lowestPing = float.MaxValue;
		// If no player other than the master is below float.MaxValue, this returns -1 and leaves
		// candidateAveragePing at float.MaxValue.
		int candidateID = -1;
		candidateAveragePing = lowestPing;
		foreach(KeyValuePair<int, float> pair in playerPings) {
			if(pair.Key != LevelManager.me.master && pair.Value < lowestPing) {
				lowestPing = pair.Value;
				candidateAveragePing = pair.Value;
				candidateID = pair.Key;
			}
		}
		return candidateID;
	}
	
	public bool ShouldChangeMaster() {
		// A switch needs a margin of more than 30: a candidate at 50 against 90 gives true, while
		// 70 against 90 gives false.
		return (candidateAveragePing + 30 < averagePing);
	}
}
