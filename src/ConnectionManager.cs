using UnityEngine;

/// <summary>
/// Shows the connection's status: the averaged ping that PingManager hands it.
/// </summary>
public class ConnectionManager : MonoBehaviour {

	private float ping;

	public void SetStatus (float ping) {
		this.ping = ping;
	}

	void OnGUI () {
		GUI.Label (new Rect (Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height * 0.05f), "Ping: " + ping + " ms");
	}
}
