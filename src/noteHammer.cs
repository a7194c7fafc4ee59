/*
 * Builds a plank of nails once and then slides it rightward across the screen. The first Update
 * places a random row of good and bad nails as children, so they travel with the plank; later
 * Updates move it until it passes x = 10 or the game stops running.
 */
using UnityEngine;

public class noteHammer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (!set_end) set_note();
        else note_move();
	}
    public GameObject nail_;
    public GameObject nail_fail;

    private float speed;
    private bool set_end;
    private float wood_size = 8.5f;
    private int fail_setNum = 4;
    private int nail_setNum = 6;
    private int nail_setminNum = 3;

    void set_note()
    {   
        // Later stages go faster: a note_speed of 2 at stage 5 gives 2 + 5/5 = 3 units per second.
        speed = GameSceneHammer.note_speed + GameSceneHammer.now_stage / 5f ;
        int num = Random.Range(nail_setminNum, nail_setNum);
        float wood_width = wood_size * this.gameObject.transform.localScale.x;
        float dis = wood_width / num;
        float start_x = this.gameObject.transform.position.x - wood_width / 2;

        // The loop runs num + 1 times, placing nails from edge to edge: with scale 1 and num 5,
        // width 8.5 gives spacing 1.7 and six nails.
        for (int i = 0; i <= num ; i++)
        {
            // Range(1, 4) returns 1, 2 or 3, so each nail has a one in three chance of being a bad
            // one.
            int type = Random.Range(1, fail_setNum);
            //1 fail , else true
            if (type == 1)
            {
                GameObject tmp = Instantiate(nail_fail, new Vector3(start_x + dis * i, this.gameObject.transform.position.y + 0.5f,0),Quaternion.identity);
                tmp.transform.parent = this.transform;
                
            }
            else
            {   
                //못 생성
                GameObject tmp = Instantiate(nail_, new Vector3(start_x + dis * i, this.gameObject.transform.position.y+0.5f ,0),Quaternion.identity);
                tmp.transform.parent = this.transform;
            }
        }
        set_end = true;//생성 완료
                //나무 길이에 맞춰서 typenum개
    }
    void note_move()
    {
        if (GameSceneHammer.GameRunning)
        {
            if (GameSceneHammer.isPause)
            {
                return;
            }
            if (this.gameObject.transform.position.x > 10) Destroy(this.gameObject);
            else this.gameObject.transform.position += new Vector3(1, 0, 0) * speed *Time.deltaTime;
        }
        else Destroy(this.gameObject);
    }
}
