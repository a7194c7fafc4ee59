/*
 * Rewards hitting this nail: the first time it comes within 0.5 units of the object named
 * HammerPoint, it plays a sound if effects are on, spawns a star effect just above itself and
 * sinks 0.7 units.
 */
using UnityEngine;

public class nail_trueHammer : MonoBehaviour {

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
            //망치 박는 소리
            if (GameSceneHammer.effOn) AudioSource.PlayClipAtPoint(popSound, transform.position);
            //별나타나게
            
            Vector3 pos = this.gameObject.transform.position + new Vector3(0, 0.5f, 0);
            Instantiate(star, pos, Quaternion.identity);
            this.gameObject.transform.position += new Vector3 (0 , -0.7f , 0);
            //콤보 증가
            if (GameSceneHammer.now_Combo < 10) GameSceneHammer.now_Combo++;
            // Combo is capped at 10 above, so max_Combo never exceeds 10; Combo_time restarts at
            // 1.5 on each good hit.
            if (GameSceneHammer.now_Combo > GameSceneHammer.max_Combo) GameSceneHammer.max_Combo = GameSceneHammer.now_Combo;
            GameSceneHammer.Combo_time = 1.5f;
            //점수 증가
            GameSceneHammer.now_score += 100;
            hitted = true;
        }
    }
}
