/*
 * Saves a numbered PNG screenshot whenever Z or the right mouse button is pressed, using a single
 * instance that persists across scenes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
//This is not meant for being part of release version.
public class ScreenshotManager : MonoBehaviour {
    public static ScreenshotManager me;
    public bool active=true;
    // Use this for initialization
    void Start () {
        // Only the first active instance is kept; any other copy, or an inactive one, destroys its
        // own object.
        if (me==null && active==true)
        {
            me = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown( KeyCode.Z ) || Input.GetMouseButtonDown(1))
        { 
            StartCoroutine(SaveScreenshot());
       }
     
	}
    IEnumerator SaveScreenshot()
    {  
        // Waiting for the end of the frame lets the frame finish rendering before capture.
        yield return new WaitForEndOfFrame();
        string path = "C:\\Screenshots\\\\Res" + Screen.width + "x" + Screen.height;
        string filename;
        // The number persists in PlayerPrefs, so files continue as S1.png, S2.png and so on across
        // sessions, in a folder named after the resolution.
        int pId = PlayerPrefs.GetInt("pId", 1);
         filename = "S" + pId + ".png";
        Directory.CreateDirectory(path);
        Application.CaptureScreenshot(Path.Combine(path, filename));
        Debug.Log( "Screenshot captured by name " + filename ); 
        pId++;
        PlayerPrefs.SetInt("pId",pId );
    }
}
