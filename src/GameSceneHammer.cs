/*
 * Runs a single-screen hammer timing game as a state machine: Update dispatches on nowGameState to
 * one handler per screen (main menu, play, result, quit dialog, options, help), and the public
 * button handlers switch that state and show or hide the matching canvases. GameStart begins a
 * round by resetting the shared static counters and rebuilding the life hearts. playUpdate then
 * runs a countdown and spawns notes on a timer that quickens with each stage. The round ends
 * through ShowResult when every stage is cleared or all lives are lost. Option toggles update
 * button sprites and are forwarded to the Android plugin, and the string-taking setters apply the
 * same settings without forwarding them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneHammer : MonoBehaviour
{
    /// <summary>
    /// nowGameState is never initialised, so it starts at MAIN, the enum's first member; the order
    /// of members decides that default.
    /// </summary>
    private enum State {MAIN, PLAY, RESULT, FINISH, OPTION, HELP}
    /// <summary>
    /// 사운드 기능
    /// </summary>
    public AudioClip popSound;
    public AudioClip missSound;
    public AudioClip btSound;
    public AudioClip bgmSound;

    /// <summary>
    /// 캐릭터 애니메이션
    /// </summary>
    public Animator char_anim;

    /// <summary>
    /// 콤보 제한 시간
    /// </summary>
    public static float Combo_time;
    /// <summary>
    /// 제한시간
    /// </summary>
    public float max_time = 30;
    /// <summary>
    /// 현재 콤보
    /// </summary>
    public static int now_Combo;
    /// <summary>
    /// 현재시간
    /// </summary>
    private float now_time;
    /// <summary>
    /// 최대 생명력, 현재 생명력
    /// </summary>
    public static int now_life;
    /// <summary>
    /// Life count the hearts last matched; heartPop compares it with now_life to tell when a heart
    /// must be removed.
    /// </summary>
    private int fore_life;
    public int max_life = 3;
    /// <summary>
    /// 최대 작업량, 현재 작업량
    /// </summary>
    public int Max_stage = 15;
    public static int now_stage;
    /// <summary>
    /// 스코어
    /// </summary>
    public static float now_score;
    /// <summary>
    /// Best combo of the round; ShowResult scores it at 100 points each, and this class only resets
    /// it.
    /// </summary>
    public static float max_Combo;

    public GameObject result;
    public GameObject starresult;
    public GameObject comboresult;
    public GameObject combo2result;
    /// <summary>
    /// Where the result board sits when shown; Start records it before pushing the board 100 units
    /// back along z to hide it.
    /// </summary>
    private Vector3 resultboardPos;
    private Vector3 resultPos;
    private GameObject resultimage;
    public GameObject clear;
    public GameObject fail;

    /// <summary>
    /// Selects the result image in ShowResult: "fail" or "clear"; any other value, such as the
    /// initial "none", shows neither.
    /// </summary>
    private string resultM = "none";

    /// <summary>
    /// 생명
    /// </summary>
    public GameObject heart;
    public GameObject poph;
    private Vector3 startLifePos;
    public GameObject[] hearts;

    /// <summary>
    /// 점수
    /// </summary>
    public GameObject star;
    private Vector3 startstarPos;
    public GameObject[] stars;

    /// <summary>
    /// 콤보 표시
    /// </summary>
    public GameObject Combo_Set;

    /// <summary>
    /// 노트 생성
    /// </summary>
    public GameObject w_note;
    /// <summary>
    /// 노트 생성 시간, 노트 출력 속도, 노트 속도(최대속도)
    /// </summary>
    private float now_n_time;
    /// <summary>
    /// Interval in seconds the spawn timer must exceed before a note appears; Start and GameStart
    /// set it to Max_n_speed.
    /// </summary>
    private float now_n_speed;
    private float Max_n_speed = 4;
    public static float note_speed = 3;
    /// <summary>
    /// False until the ready countdown has finished; while false, playUpdate runs the countdown
    /// instead of the round. Only returning to the main canvas sets it back to false.
    /// </summary>
    private bool Set_End;

    public GameObject cover;
    /// <summary>
    /// Seconds left in the ready countdown, loaded from readytimeSet by GameStart.
    /// </summary>
    private float readyTime;
    public GameObject readyPop;
    public GameObject goPop;
    private Animator goPop_anim;
    public float readytimeSet = 3;
    private GameObject readys;
    /// <summary>
    /// True while the countdown of a new round is pending; SetFirstGame clears it when the
    /// countdown ends.
    /// </summary>
    private bool firstGame = true;

    public static bool GameRunning;
    /// <summary>
    /// Set when Escape interrupts a round, so No or Escape on the quit dialog resumes PLAY instead
    /// of going to MAIN.
    /// </summary>
    public static bool isPause;

    public GameObject StarE;
    public GameObject CardBack;

    private int game_state;
    public int Xnum;
    public int Ynum;
    public int SmileNum = 1;

    private float StartX;
    private float StartY;
    public bool bgmOn = true;
    /// <summary>
    /// When true, the start button only notifies the plugin and does not start the round itself;
    /// when false, it calls GameStart directly.
    /// </summary>
    private bool isDevice = true;
    public static bool effOn = true;
    private float g_sizeX = 9.5f;
    private float g_sizeY = 9.5f;

    private Animator playground_Anim;

    public Text playText;
    public Text starCount;
    public Text starScore;
    public Text comboCount;
    public Text comboScore;
    public Text totalScore;

    public GameObject mainCanvas;
    public GameObject helpCanvas;
    public GameObject exitCanvas;
    public GameObject optionCanvas;

    private State nowGameState;

    public Sprite[] buttonImage;
    public Button[] optionButtons;
    public Text[] mainTexts;
    public Text[] optionTexts;
    public Text[] helpTexts;
    public Text[] finishtexts;
    
    /// <summary>
    /// Prepares the scene once: finds the named objects Char, resultpos, LifeStartPos and
    /// StarStartPos, hides the result board and its panels, sizes the heart and star arrays,
    /// localises the texts and then notifies the plugin. GameObject.Find returns null for a missing
    /// name, so each of those objects must exist or Start throws.
    /// </summary>
    void Start()
    {
        if (bgmOn)
        {
            if (!gameObject.GetComponent<AudioSource>().isPlaying)
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
        }   
        Xnum = 2;
        Ynum = 2;
        SmileNum = 1;

        char_anim = GameObject.Find("Char").GetComponent<Animator>();

        now_n_speed = Max_n_speed;
        now_n_time = now_n_speed;

        resultPos = GameObject.Find("resultpos").transform.position;
        resultboardPos = result.transform.position;
        // Moving the board 100 units back along z and giving it sorting order -1 keeps it out of
        // view until ShowResult restores resultboardPos.
        result.transform.position = resultboardPos - new Vector3(0, 0, 100);

        result.GetComponent<Renderer>().sortingOrder = -1;
        starresult.GetComponent<Renderer>().sortingOrder = -1;
        comboresult.GetComponent<Renderer>().sortingOrder = -1;
        combo2result.GetComponent<Renderer>().sortingOrder = -1;

        g_sizeX = gameObject.transform.localScale.x * 10;
        g_sizeY = gameObject.transform.localScale.y * 10;

        goPop_anim = goPop.GetComponent<Animator>();
        // A zero scale hides the combo display until ComboViewer scales it up.
        Combo_Set.transform.localScale = new Vector3(0, 0, 1);

        playground_Anim = gameObject.GetComponent<Animator>();

        hearts = new GameObject[max_life];
        startLifePos = GameObject.Find("LifeStartPos").transform.position;
        stars = new GameObject[SmileNum];
        startstarPos = GameObject.Find("StarStartPos").transform.position;

        SetLanguage();

        // GetInstance creates the plugin manager on first use, so this is also where the Java
        // class gets loaded if no manager exists yet.
        AndroidPluginManager pm = AndroidPluginManager.GetInstance();
        pm.LoadedScene();
    }

    /// <summary>
    /// Korean keeps the texts as set in the scene; any other system language overwrites them with
    /// English. The arrays must hold at least 3 main, 10 option, 4 help and 3 finish texts, or this
    /// throws IndexOutOfRangeException.
    /// </summary>
    private void SetLanguage()
    {
        SystemLanguage currentLanguage = Application.systemLanguage;
        switch (currentLanguage)
        {
            case SystemLanguage.Korean:
                break;
            default:
                //메인 화면
                mainTexts[0].text = "Start";
                mainTexts[1].text = "Options";
                mainTexts[2].text = "Quit";

                //옵션
                optionTexts[0].text = "Options";
                optionTexts[1].text = "Sound\nEffect";
                optionTexts[2].text = "On";
                optionTexts[3].text = "Off";
                optionTexts[4].text = "Background\nSound";
                optionTexts[5].text = "On";
                optionTexts[6].text = "Off";
                optionTexts[7].text = "Device\nConnection";
                optionTexts[8].text = "On";
                optionTexts[9].text = "Off";

                //도움말
                helpTexts[0].text = "When the nails pass by, swing the hammer by shaking the device";
                helpTexts[1].text = "When a curved nail hits the hammer, you will loose a life";
                helpTexts[2].text = "If you continuously succeed, you achieve combo bonus";
                helpTexts[3].text = "Remaining life/\nremaining stage";

                //게임 종료
                finishtexts[0].text = "Do you want to quit?";
                finishtexts[1].text = "Yes";
                finishtexts[2].text = "No";
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Exactly one handler runs per frame, chosen by nowGameState; this class's round logic
        // advances only in PLAY, so switching to FINISH freezes its timers.
        switch (nowGameState)
        {
            case State.MAIN:
                mainUpdate();
                break;
            case State.PLAY:
                playUpdate();
                break;
            case State.RESULT:
                resultUpdate();
                break;
            case State.FINISH:
                finishUpdate();
                break;
            case State.OPTION:
                optionUpdate();
                break;
            case State.HELP:
                helpUpdate();
                break;
        }
    }

    private void helpUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            nowGameState = State.MAIN;
            SetIsShowHelpCanvas(false);
        }
    }

    private void optionUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            nowGameState = State.MAIN;
            SetIsShowOptionCanvas(false);
        }
    }

    /// <summary>
    /// Escape first sets MAIN and hides the dialog; the paused check then overrides the state when
    /// the dialog was opened mid-round.
    /// </summary>
    private void finishUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            nowGameState = State.MAIN;
            SetIsShowExitCanvas(false);
            // Escape on the dialog that paused a round resumes it, as No does.
            if (isPause)
            {
                nowGameState = State.PLAY;
                isPause = false;
            }
        }
    }

    /// <summary>
    /// Leaves the result screen on Escape or on a click whose ray from the main camera hits a
    /// collider named "result". Both paths restore the main canvas, which also resets the round
    /// flags and hides the board.
    /// </summary>
    private void resultUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetIsShowMainCanvas(true);
            setIsShowResultText(false);
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray is built every frame but only cast on the frame the primary button goes down;
        // Physics.Raycast needs a 3D collider, so the board must carry one for the click to
        // register.
        if (Input.GetMouseButtonDown(0)) {
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.name == "result")
                {
                    if (effOn)
                    {
                        AudioSource.PlayClipAtPoint(btSound, transform.position);
                    }
                    SetIsShowMainCanvas(true);
                    setIsShowResultText(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs each frame of a round. A tap spawns a StarE effect wherever the screen was touched.
    /// Then either the ready countdown advances or, once Set_End is true, the combo timer, note
    /// spawning, input and heart display are updated. Escape works in both phases.
    /// </summary>
    private void playUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Forcing z to 0 puts the effect on the z = 0 plane, where notes are also spawned.
            Vector3 tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            tapPos.z = 0;
            Instantiate(StarE, tapPos, Quaternion.identity);
        }
        if (Set_End == true)
        {
            // The combo decays in real time: when Combo_time reaches zero the combo resets, and
            // the timer is clamped at 0 so the display scale cannot go negative.
            Combo_time -= Time.deltaTime;
            if (Combo_time <= 0)
            {
                now_Combo = 0;
                Combo_time = 0;
            }

            ComboViewer();

            // Lives are checked before spawning, so a round lost on the frame the last stage would
            // clear ends as a fail.
            if (now_life <= 0)
            {
                // Counting down from max_life destroys every heart still present; Unity's
                // overloaded null check skips those heartPop already destroyed.
                for (int i = max_life; i > 0; i--)
                {
                    if (hearts[i - 1])
                    {
                        Destroy(hearts[i - 1]);
                    }
                }

                resultM = "fail";
                GameRunning = false;
                ShowResult();
            }
            else
            {
                call_Note();
                check_input();
                heartPop();
            }
        }
        else
        {
            // The countdown ends in steps: SetFirstGame runs until readyTime is spent and clears
            // firstGame. Set_End is raised on the following frame, and round logic runs from the
            // frame after that.
            if (firstGame == true)
            {
                SetFirstGame();
            }
            else
            {
                set_game();
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape mid-round tells the plugin the game stopped and opens the quit dialog with
            // isPause set. That takes this method out of the per-frame loop until the dialog
            // resumes PLAY.
            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.GameStop();
            isPause = true;
            nowGameState = State.FINISH;
            SetIsShowExitCanvas(true);
        }
    }

    private void set_game()
    {
        Set_End = true;
    }

    /// <summary>
    /// Counts readyTime down by frame time; with readytimeSet of 3 at 60 frames per second, the Go
    /// animation starts after about 180 frames.
    /// </summary>
    private void SetFirstGame()
    {
        if (readyTime > 0f)
        {
            readyTime -= Time.deltaTime;
        }
        else
        {
            Destroy(readys);
            goPop_anim.Play("Go_Go");
            firstGame = false;
        }
    }

    /// <summary>
    /// Removes the heart at index now_life whenever now_life differs from fore_life, with a poph
    /// effect at its position. Example: max_life 3 and now_life dropping from 3 to 2 removes
    /// hearts[2], the rightmost heart. This class never changes now_life after GameStart and only
    /// reacts to its value. This method is not called once lives reach zero; playUpdate clears all
    /// hearts instead.
    /// </summary>
    private void heartPop()
    {
        if (fore_life != now_life)
        {
            Instantiate(poph, hearts[now_life].transform.position, Quaternion.identity);
            Destroy(hearts[now_life]);
            fore_life = now_life;
        }
    }

    /// <summary>
    /// Space or a mouse press plays the swing animation; hit results are not decided here.
    /// </summary>
    private void check_input()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
        {
            Swing();
        }
    }
    /// <summary>
    /// Advances the spawn timer faster as stages rise: each frame adds deltaTime times (1 +
    /// now_stage / Max_stage). With Max_stage 15 and now_stage 5 the factor is about 1.33, so a
    /// 4-second interval takes 3 seconds. Once every stage has spawned the factor drops back to 1,
    /// giving one plain interval before the round is cleared.
    /// </summary>
    void call_Note()
    {
        if (now_stage != Max_stage) {
            // The float cast avoids integer division, which would make now_stage / Max_stage 0 for
            // every stage below the last.
            now_n_time += Time.deltaTime + Time.deltaTime * (now_stage / (float)Max_stage);
        }
        else
        {
            now_n_time += Time.deltaTime;
        }

        // GameStart sets now_n_time equal to now_n_speed, so the strict greater-than passes on the
        // first frame of play and the first note appears at once.
        if (now_n_time > now_n_speed)
        {
            if (now_stage < Max_stage)
            {
                // Notes spawn at one fixed point, and the stage count rises with each one, so a
                // round spawns Max_stage notes.
                Instantiate(w_note, new Vector3(-8f, -4.2f, 0), Quaternion.identity);
                now_n_time = 0;
                now_stage++;
                playText.text = string.Format("Work {0} / {1}", now_stage, Max_stage);
            }
            else {
                resultM = "clear";
                GameRunning = false;
                SetIsShowPlayText(false);

                for (int i = max_life; i > 0; i--)
                {
                    if (hearts[i - 1])
                    {
                        Destroy(hearts[i - 1]);
                    }
                }

                ShowResult();
                now_n_time = 0;
                now_stage = 0;
            }
        }
    }
    /// <summary>
    /// Scales the combo display uniformly by now_Combo × Combo_time / 10. A 4 combo with 5 seconds
    /// left gives scale 2, and the display shrinks to zero as the timer runs out or the combo
    /// resets.
    /// </summary>
    void ComboViewer()
    {
        Combo_Set.transform.localScale = new Vector3(now_Combo * (Combo_time / 10), now_Combo * (Combo_time / 10), now_Combo * (Combo_time / 10));
    }

    /// <summary>
    /// Escape on the main menu opens the quit dialog with isPause false, so No or Escape there
    /// returns to MAIN.
    /// </summary>
    private void mainUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            nowGameState = State.FINISH;
            SetIsShowExitCanvas(true);
        }
    }

    public void Swing()
    {
        char_anim.Play("Swing");
    }

    private void OptionBackClick()
    {
        if (effOn)
        {
            AudioSource.PlayClipAtPoint(btSound, transform.position);
        }
        optionCanvas.SetActive(false);
        setIsShowResultText(false);
        nowGameState = State.MAIN;
    }

    /// <summary>
    /// Resets everything a round uses and enters PLAY in the countdown phase. It does not reset
    /// Set_End itself and relies on it already being false, which SetIsShowMainCanvas(true)
    /// ensures.
    /// </summary>
    public void GameStart()
    {
        SetIsShowMainCanvas(false);
        nowGameState = State.PLAY;

        now_n_speed = Max_n_speed;
        now_n_time = now_n_speed;

        setIsShowResultText(false);
        GameRunning = true;
        SetIsShowPlayText(true);
        firstGame = true;
        
        // Raising the cover's sorting order to 3 lifts it for the round; this class never lowers
        // it again.
        cover.GetComponent<Renderer>().sortingOrder = 3;
        readyTime = readytimeSet;

        // These counters are static and shared, so values from the last round persist until they
        // are reset here.
        now_score = 0;
        max_Combo = 0;
        Combo_time = 0;
        now_stage = 0;
        now_Combo = 0;
        now_time = max_time;
        now_life = max_life;
        fore_life = now_life;
        Xnum = 2;
        Ynum = 2;
        for (int i = SmileNum; i > 0; i--)
        {
            if (stars[i - 1])
            {
                Destroy(stars[i - 1]);
            }
        }
        SmileNum = 1;

        // Old hearts are destroyed before the array is replaced, or their objects would stay in
        // the scene with no reference left to remove them.
        for (int i = max_life; i > 0; i--)
        {
            if (hearts[i - 1])
            {
                Destroy(hearts[i - 1]);
            }
        }
        hearts = new GameObject[max_life];
        for (int i = 0; i < max_life; i++)
        {
            if (!hearts[i])
            {
                // Hearts are laid out 0.5 units apart to the right of LifeStartPos, with sorting
                // order 9 + max_life - i so the left ones draw on top: for max_life 3 the orders
                // are 12, 11 and 10.
                Vector3 pos = startLifePos + new Vector3(0.5f * i, 0, 0);
                hearts[i] = Instantiate(heart, pos, Quaternion.identity);
                hearts[i].GetComponent<Renderer>().sortingOrder = 9 + max_life - i;
            }
        }

        // The ready popup appears at this object's position; SetFirstGame destroys it when the
        // countdown ends.
        readys = Instantiate(readyPop, gameObject.transform.position, Quaternion.identity);

        char_anim.Play("wait");
    }

    /// <summary>
    /// Hiding also resets the text to Work 0 / Max_stage, so the next round opens at zero before
    /// any note spawns.
    /// </summary>
    private void SetIsShowPlayText(bool isShow)
    {
        if (isShow)
        {
            playText.gameObject.SetActive(true);
        }
        else
        {
            playText.gameObject.SetActive(false);
            playText.text = string.Format("Work 0 / {0}", Max_stage);
        }
    }

    private void setIsShowResultText(bool isShow)
    {
        if (isShow)
        {
            starCount.gameObject.SetActive(true);
            starScore.gameObject.SetActive(true);
            comboCount.gameObject.SetActive(true);
            comboScore.gameObject.SetActive(true);
            totalScore.gameObject.SetActive(true);
        }
        else
        {
            starCount.gameObject.SetActive(false);
            starScore.gameObject.SetActive(false);
            comboCount.gameObject.SetActive(false);
            comboScore.gameObject.SetActive(false);
            totalScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Showing the main canvas is the full return to the menu: it sets MAIN, restarts the music if
    /// enabled and stopped, hides the result board and its panels, and destroys the result image.
    /// It also clears Set_End and sets firstGame so the next GameStart begins with the countdown.
    /// Hiding only deactivates the canvas.
    /// </summary>
    private void SetIsShowMainCanvas(bool isShow)
    {
        if (isShow)
        {
            nowGameState = State.MAIN;
            if (bgmOn)
            {
                if (!gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    gameObject.GetComponent<AudioSource>().Play();
                }
            }

            result.transform.position = resultboardPos - new Vector3(0, 0, 100);

            result.GetComponent<Renderer>().sortingOrder = -1;
            starresult.GetComponent<Renderer>().sortingOrder = -1;
            comboresult.GetComponent<Renderer>().sortingOrder = -1;
            combo2result.GetComponent<Renderer>().sortingOrder = -1;
            if (resultimage)
            {
                Destroy(resultimage);
            }

            Set_End = false;
            firstGame = true;
            char_anim.Play("main");
        }

        mainCanvas.SetActive(isShow);
    }

    /// <summary>
    /// Ends a round: stops the plugin's game and the background music, fills the score texts, and
    /// brings the board and the fail or clear image forward. Scores derive from two statics: with
    /// now_score 700 and max_Combo 5 it shows 7 stars, 700 star points, 500 combo points and 1200
    /// in total.
    /// </summary>
    private void ShowResult()
    {
        nowGameState = State.RESULT;

        AndroidPluginManager pm = AndroidPluginManager.GetInstance();
        pm.GameStop();

        gameObject.GetComponent<AudioSource>().Stop();

        GameRunning = false;
        SetIsShowPlayText(false);
        
        // The score is a float, so a value that is not a multiple of 100 shows a fractional star
        // count.
        starCount.text = string.Format("{0}", now_score/100);
        comboCount.text = string.Format("{0}", max_Combo);
        starScore.text = string.Format("{0}", now_score);
        comboScore.text = string.Format("{0}", max_Combo * 100);
        totalScore.text = string.Format("{0}", now_score + (max_Combo * 100));

        setIsShowResultText(true);
        result.transform.position = resultboardPos;
        if (resultM == "fail")
        {
            resultimage = Instantiate(fail, resultPos, Quaternion.identity);
            resultimage.GetComponent<Renderer>().sortingOrder = 7;
        }
        else if (resultM == "clear")
        {
            resultimage = Instantiate(clear, resultPos, Quaternion.identity);
            resultimage.GetComponent<Renderer>().sortingOrder = 7;
        }
        // Sorting orders 6 to 8 layer the board under its panels, with comboresult on top; they
        // must stay above the -1 used to hide them.
        result.GetComponent<Renderer>().sortingOrder = 6;
        starresult.GetComponent<Renderer>().sortingOrder = 7;
        comboresult.GetComponent<Renderer>().sortingOrder = 8;
        combo2result.GetComponent<Renderer>().sortingOrder = 7;

        char_anim.Play("main");
    }

    void timeViewer()
    {

    }

    /// <summary>
    /// Closes the option, help and exit canvases first. With isDevice true, only the plugin is told
    /// of the click, as button 0, and this method does not start the round; otherwise GameStart
    /// runs at once.
    /// </summary>
    public void onStartButtonClick()
    {
        SetIsShowOptionCanvas(false);
        SetIsShowHelpCanvas(false);
        nowGameState = State.MAIN;
        SetIsShowExitCanvas(false);
        if (isDevice)
        {
            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.ButtonClick(0);
        }
        else
        {
            GameStart();
        }
    }

    public void onHelpButtonClick()
    {
        SetIsShowOptionCanvas(false);
        SetIsShowExitCanvas(false);
        nowGameState = State.HELP;
        SetIsShowHelpCanvas(true);
    }

    private void SetIsShowHelpCanvas(bool isShow)
    {
        helpCanvas.SetActive(isShow);
    }

    public void onExitButtonClick()
    {
        SetIsShowOptionCanvas(false);
        SetIsShowHelpCanvas(false);
        nowGameState = State.FINISH;
        SetIsShowExitCanvas(true);
    }

    private void SetIsShowExitCanvas(bool isShow)
    {
        exitCanvas.SetActive(isShow);
    }

    /// <summary>
    /// Sends button 3 to the plugin; this method does not quit or change the state itself.
    /// </summary>
    public void onExitYesButtonClick()
    {
        if (effOn)
        {
            AudioSource.PlayClipAtPoint(btSound, transform.position);
        }
        AndroidPluginManager pm = AndroidPluginManager.GetInstance();
        pm.ButtonClick(3);
    }

    /// <summary>
    /// isPause tells apart a dialog opened mid-round from one opened on the menu: the first resumes
    /// PLAY, the second returns to MAIN and hides any result texts.
    /// </summary>
    public void onExitNoButtonClick()
    {
        if (effOn)
        {
            AudioSource.PlayClipAtPoint(btSound, transform.position);
        }
        SetIsShowExitCanvas(false);
        if (isPause)
        {
            nowGameState = State.PLAY;
            isPause = false;
        }
        else
        {
            nowGameState = State.MAIN;
            setIsShowResultText(false);
        }
    }

    public void onOptionButtonClick()
    {
        SetIsShowHelpCanvas(false);
        SetIsShowExitCanvas(false);
        nowGameState = State.OPTION;
        SetIsShowOptionCanvas(true);
    }

    private void SetIsShowOptionCanvas(bool isShow)
    {
        optionCanvas.SetActive(isShow);
    }

    /// <summary>
    /// Acts only on a real change; the button sound plays because effects are being switched on,
    /// while the Off handler plays none.
    /// </summary>
    public void onEffectYesButtonClick()
    {
        if (!effOn)
        {
            AudioSource.PlayClipAtPoint(btSound, transform.position);
            effOn = true;
            SetEffectButtonImage(true);

            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetEffectSound(true);
        }
    }

    /// <summary>
    /// Expects three sprites in buttonImage and at least two option buttons. Highlighted and
    /// disabled sprites match the normal one, so hover shows no change. When on, button 0 shows
    /// sprite 0 and button 1 shows sprite 1; when off, both shift up by one. SpriteState is a
    /// struct, so reusing the variable after assigning it to button 0 leaves button 0 unchanged.
    /// </summary>
    public void SetEffectButtonImage(bool isOn)
    {
        if (isOn)
        {
            optionButtons[0].image.sprite = buttonImage[0];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[0];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[0];
            optionButtons[0].spriteState = spriteState;
            optionButtons[1].image.sprite = buttonImage[1];
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[2];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[1].spriteState = spriteState;
        }
        else
        {
            optionButtons[0].image.sprite = buttonImage[1];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[0];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[0].spriteState = spriteState;
            optionButtons[1].image.sprite = buttonImage[2];
            spriteState.highlightedSprite = buttonImage[2];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[2];
            optionButtons[1].spriteState = spriteState;
        }
    }

    public void onEffectNoButtonClick()
    {
        if (effOn)
        {
            effOn = false;
            SetEffectButtonImage(false);

            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetEffectSound(false);
        }
    }

    /// <summary>
    /// Starts the music only if the AudioSource is not already playing, so turning it on mid-track
    /// does not restart it.
    /// </summary>
    public void onSoundYesButtonClick()
    {
        if (!bgmOn)
        {
            if (effOn)
            {
                AudioSource.PlayClipAtPoint(btSound, transform.position);
            }
            bgmOn = true;
            if (bgmOn)
            {
                if (!gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    gameObject.GetComponent<AudioSource>().Play();
                }
            }
            SetSoundButtonImage(true);

            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetBackgroundMusic(true);
        }
    }

    /// <summary>
    /// Same sprite scheme as SetEffectButtonImage, applied to optionButtons 2 and 3.
    /// </summary>
    public void SetSoundButtonImage(bool isOn)
    {
        if (isOn)
        {
            optionButtons[2].image.sprite = buttonImage[0];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[0];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[0];
            optionButtons[2].spriteState = spriteState;
            optionButtons[3].image.sprite = buttonImage[1];
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[2];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[3].spriteState = spriteState;
        }
        else
        {
            optionButtons[2].image.sprite = buttonImage[1];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[0];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[2].spriteState = spriteState;
            optionButtons[3].image.sprite = buttonImage[2];
            spriteState.highlightedSprite = buttonImage[2];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[2];
            optionButtons[3].spriteState = spriteState;
        }
    }

    public void onSoundNoButtonClick()
    {
        if (bgmOn)
        {
            if (effOn)
            {
                AudioSource.PlayClipAtPoint(btSound, transform.position);
            }
            gameObject.GetComponent<AudioSource>().Stop();
            bgmOn = false;
            SetSoundButtonImage(false);

            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetBackgroundMusic(false);
        }
    }

    public void onDeviceYesButtonClick()
    {
        if (!isDevice)
        {
            isDevice = true;
            SetDeviceButtonImage(true);
            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetDeviceOn(true);
        }
    }

    /// <summary>
    /// Uses option buttons 4 and 5, so optionButtons needs at least six entries.
    /// </summary>
    public void SetDeviceButtonImage(bool isOn)
    {
        if (isOn)
        {
            optionButtons[4].image.sprite = buttonImage[0];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[0];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[0];
            optionButtons[4].spriteState = spriteState;
            optionButtons[5].image.sprite = buttonImage[1];
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[2];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[5].spriteState = spriteState;
        }
        else
        {
            optionButtons[4].image.sprite = buttonImage[1];
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = buttonImage[1];
            spriteState.pressedSprite = buttonImage[0];
            spriteState.disabledSprite = buttonImage[1];
            optionButtons[4].spriteState = spriteState;
            optionButtons[5].image.sprite = buttonImage[2];
            spriteState.highlightedSprite = buttonImage[2];
            spriteState.pressedSprite = buttonImage[1];
            spriteState.disabledSprite = buttonImage[2];
            optionButtons[5].spriteState = spriteState;
        }
    }

    public void onDeviceNoButtonClick()
    {
        if (isDevice)
        {
            isDevice = false;
            SetDeviceButtonImage(false);
            AndroidPluginManager pm = AndroidPluginManager.GetInstance();
            pm.SetDeviceOn(false);
        }
    }

    /// <summary>
    /// These string setters apply a setting without notifying the plugin, unlike the button
    /// handlers. Only the exact string "true" turns a setting on, any other value turns it off, and
    /// null throws NullReferenceException.
    /// </summary>
    public void SetEffectSound(string isOn)
    {
        if (isOn.Equals("true"))
        {
            AudioSource.PlayClipAtPoint(btSound, transform.position);
            effOn = true;
            SetEffectButtonImage(true);
        }
        else
        {
            effOn = false;
            SetEffectButtonImage(false);
        }
    }

    /// <summary>
    /// Plays the button sound in both branches when effects are on, and stops the AudioSource when
    /// the music is turned off.
    /// </summary>
    public void SetBackgroundMusic(string isOn)
    {
        if (isOn.Equals("true"))
        {
            if (effOn)
            {
                AudioSource.PlayClipAtPoint(btSound, transform.position);
            }
            bgmOn = true;
            if (bgmOn)
            {
                if (!gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    gameObject.GetComponent<AudioSource>().Play();
                }
            }
            SetSoundButtonImage(true);
        }
        else
        {
            if (effOn)
            {
                AudioSource.PlayClipAtPoint(btSound, transform.position);
            }
            gameObject.GetComponent<AudioSource>().Stop();
            bgmOn = false;
            SetSoundButtonImage(false);
        }
    } 

    /// <summary>
    /// Changes only the flag and the button sprites, which decides how the next start click is
    /// handled.
    /// </summary>
    public void SetDeviceOn(string isOn)
    {
        if (isOn.Equals("true"))
        {
            isDevice = true;
            SetDeviceButtonImage(true);
        }
        else
        {
            isDevice = false;
            SetDeviceButtonImage(false);
        }
    }

    /// <summary>
    /// Unity sends this as the application quits; the plugin is told through AndroidPluginManager's
    /// own handler, not here.
    /// </summary>
    public void OnApplicationQuit()
    {
        Application.Quit();
    }
}
