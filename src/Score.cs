using UnityEngine;

/// <summary>
/// Has no behaviour; the score is kept in static fields of GameSceneHammer.
/// </summary>
public class Score : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}
