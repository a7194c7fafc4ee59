/*
 * Spawns a ring of physics-driven stars around this object's starting position and animates them
 * until each is removed, repeating the burst. Update runs Pop once to create a burst, then runs
 * Flow each frame to age, grow, spin and fade the stars, counting removals down in now_flowed.
 * When that count reaches zero, Flow either starts another burst or, after repeat_num bursts,
 * removes this component and its object.
 */
using UnityEngine;

//나타날때 애니메이션, 터질때 애니메이션(단일 혹은 일정 범위 받아서 무작위로)
public class StarsPop : MonoBehaviour {

    bool Popped = false;
    Vector3 startPos;

    public GameObject Star;
    public int min_num = 8, max_num = 10;
    public float min_size = 0.3f, max_size = 0.7f;

    private int num;
    private int now_flowed;
    public float radius;
    private float[] life;
    public float min_life = 2f, max_life = 2.5f;
    public float min_power = 1f, max_power = 1.5f;
    public bool random_color;
    public float grow_alpha;
    public float size_grow;
    public float angle_rotate;
    public float destroy_height;
    public Vector2 addPower = new Vector2(0, 0);
    private int now_played = 0;
    public int repeat_num = 1;

    public GameObject[] Stars;

	// Use this for initialization
	void Start () {
        // Captured once, so every repeated burst starts from this spot even if the object later
        // moves.
        startPos = this.gameObject.transform.position;
        Popped = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (!Popped)
        {
            Pop();
        }
        else
        {
            Flow();
        }
	}

    void Pop()
    {
        
        // The integer overload excludes its upper bound, so the defaults 8 and 10 give 8 or 9
        // stars.
        num = Random.Range(min_num, max_num);
        now_flowed = num;
        Stars = new GameObject[num];
        life = new float[num];

        for (int i = 0; i < num; i++)
        {
            // Stars sit evenly around the circle: with 8 stars, i = 2 gives 2/8 of 360, that is 90
            // degrees.
            float angle = i / (float)num * 360 * Mathf.Deg2Rad;//각도
            float power = Random.Range(min_power, max_power) * 100; //파워

            // addPower is added before normalizing, so it only tilts the launch direction toward
            // itself; the size of the force still comes from power alone.
            Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) + addPower;
            Vector2 mov = new Vector2(radius * Mathf.Cos(angle) + startPos.x, radius * Mathf.Sin(angle) + startPos.y);
            
            dir = dir.normalized;
            Stars[i] = Instantiate(Star, new Vector3(mov.x,mov.y,startPos.z), Quaternion.identity);
            Stars[i].transform.localScale *= Random.Range(min_size, max_size);
            
            if (random_color)
            {
                float[] color = new float[3];
                for(int c = 0 ; c < 3 ; c++)
                {   
                    color[c] = Random.Range(0f, 1f);
                }
                // Forcing one random channel to full keeps each color from coming out dark.
                color[Random.Range(0, 3)] = 1;
                Stars[i].GetComponent<Renderer>().material.color = new Color(color[0], color[1], color[2]);
            }
            life[i] = Random.Range(min_life, max_life);
            // The Star prefab needs Rigidbody2D and Renderer components, as both are fetched here
            // and in Flow.
            Stars[i].GetComponent<Rigidbody2D>().AddForce(dir * power);

        }
        now_played++;

        Popped = true;
    }

    void Flow()
    {
        for (int i = 0; i < num; i++)
        {
            if (Stars[i])
            {
                Vector3 vec = Stars[i].transform.position;
                if( vec.y <= destroy_height)
                {
                    // Destroying the star makes the Stars[i] check false on later frames, so
                    // now_flowed drops once per star.
                    Destroy(Stars[i]);
                    now_flowed--;
                    continue;
                }

                life[i] -= Time.deltaTime;

                if (life[i] <= 0)
                {
                    Destroy(Stars[i]);
                    now_flowed--;
                    continue;
                }
                // Scale grows by the fraction size_grow per second; a negative value shrinks it
                // until the check below removes the star.
                Stars[i].transform.localScale += Stars[i].transform.localScale * size_grow * Time.deltaTime;
                Stars[i].transform.Rotate( new Vector3(0f,0f,1f) , angle_rotate * Time.deltaTime);
                // Alpha changes by grow_alpha per second, so a negative value fades the star out.
                Stars[i].GetComponent<Renderer>().material.color += new Color(0, 0, 0, grow_alpha * Time.deltaTime);

                if (Stars[i].transform.localScale.x <= 0 || Stars[i].GetComponent<Renderer>().material.color.a <= 0)
                {
                    Destroy(Stars[i]);
                    now_flowed--;
                    continue;
                }

            }
        }
        if (now_flowed == 0)
        {   
            // A repeat_num of 0 never reaches the removal branch, so bursts repeat forever.
            if(repeat_num == 0)
            {
                Popped = false;
            }
            else if (repeat_num <= now_played)
            {
                Destroy(this);

                // Destroy(this) only takes effect at frame end, so the component is disabled here
                // for the check below to remove the emptied burst object too.
                enabled = false;
                if (!this.gameObject.GetComponent<StarsPop>().enabled)
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                Popped = false;   
            }
        }

    }
}
