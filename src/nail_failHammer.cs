/*
 * Penalizes hitting this nail: the first time it comes within 0.5 units of the object named
 * HammerPoint, it plays a sound if effects are on, spawns a star effect, drops 2 units, clears the
 * combo and takes one life.
 */
using UnityEngine;

public class nail_failHammer : MonoBehaviour {

    public AudioClip popSound;
    GameObject point;

    bool hitted;
    public GameObject star;

	void Start () {
        point = GameObject.Find("HammerPoint");
	}
	
	// Update is called once per frame
	void Update () {
        if (!hitted) checkhit();
	}

    void checkhit()
    {
        if(Vector3.Distance(this.gameObject.transform.position , point.transform.position)< 0.5)
        {
            if (GameSceneHammer.effOn) AudioSource.PlayClipAtPoint(popSound, transform.position);
            Instantiate(star,this.gameObject.transform.position , Quaternion.identity);
            this.gameObject.transform.position += new Vector3(0, -2, 0);
            //콤보 초기화
            GameSceneHammer.now_Combo = 0;
            GameSceneHammer.now_life--;
            hitted = true;
        }
    }
}
