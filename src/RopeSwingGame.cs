/*
 * Runs one rope-swinging session. The player body hangs from a DistanceJoint2D whose anchor is
 * spawned where a raycast toward the "Wall" layer hits. Holding the mouse button reels the body in
 * along a circular path, and releasing it lets the body fall freely. Start restores progress from
 * PlayerPrefs and runs Catch to attach the first rope. Play then starts UpdateCoroutine, which
 * turns spline progress into the distance score `id` and the swing speed `vel`. The ring methods
 * share `currentRingScore`, `scoreid`, `isExternalRing` and the front of the LevelCreator ring
 * list with Update, which retires rings the player has flown past. A wall trigger runs
 * DieCoroutine, which leads to Revive, the level screen or Restart, which reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using mixpanel;

public class RopeSwingGame : BaseSceneManager<RopeSwingGame>
{
    static bool fbInited = false;
    /// <summary>
    /// Persisted under "currentLevel". AddScore raises it once `currentLevelScore` exceeds
    /// `currentLevel * 100`.
    /// </summary>
    public int currentLevel=1;
        public GameObject pointPivots;
        public GameObject pointPrefab;
        
        /// <summary>
        /// Progress toward the next level. It is persisted, and AddScore resets it to 0 on a level
        /// up.
        /// </summary>
        public float currentLevelScore;
        /// <summary>
        /// The value `currentLevelScore` held before the most recent AddScore.
        /// </summary>
        public float prevLevelScore;
        
        /// <summary>
        /// Persisted under "money". Only AddMoney changes it, and only in GAME_PORTALS_FORTUNE
        /// mode.
        /// </summary>
        public int money;

        public List<AudioSource> music;
        public AudioSource swing;
        public AudioSource fire;
        public AudioSource fireball;
        public AudioSource glassBreak;
        public AudioSource glassBreakGood;
        public AudioSource fireExplosion;
        public AudioSource ringTransfer;
        public AudioSource collectable;
        public GameObject Logo;
        public GameObject UIPlus;
        public GameObject UIPlusText;
        public GameObject UIx2;
        public List<GameObject> UIPlusAwesome;
        public ParticleSystem psBoom;
        public ParticleSystem psBoom1;

        public List<Material> materials;
        public Light pLight;

        public bool gameStarted=false;
        public GameObject InGameUI;
        public GameObject MMUI;
     public GameObject restartText;
     public GameObject finalBestScore;
     public GameObject newRecordUI;
     public GameObject newRecordText;

    public bool isConnected;
    /// <summary>
    /// Distance part of the score: spline progress times 200, refreshed every 0.2 s by
    /// UpdateCoroutine. It also indexes `curve`.
    /// </summary>
    public float id;
    /// <summary>
    /// Bonus points from rings. They are added to `id` wherever the run's score is shown, saved or
    /// reported.
    /// </summary>
    public int scoreid;
    public GameObject rope;
    public int possibleId;
    /// <summary>
    /// Maps `id` to the tangential swing speed `vel`.
    /// </summary>
    public AnimationCurve curve;
    public bool isUpdated;
    public Text score;
    public bool isDied;
    /// <summary>
    /// Anchor body spawned by Catch. Update measures the reel-in vector and the rope length against
    /// it.
    /// </summary>
    public Rigidbody2D currentPoint;
    public Spline spline;
    /// <summary>
    /// Direction of the raycast in Catch that finds the rope's wall target.
    /// </summary>
    public Vector2 direction;
    /// <summary>
    /// Set to a running Catch started from Update and cleared at the end of Catch. While it is
    /// non-null, pressing won't start a second Catch, and releasing cancels the extension.
    /// </summary>
    public Coroutine ropeCoroutine;
    /// <summary>
    /// True during the 1.45 s after a plain ring (Blim). While it is set, BlimNewGates, BlimNew and
    /// Blimx2 skip their feedback and bonus points.
    /// </summary>
    bool isExternalRing;
    /// <summary>
    /// Finished-game count, persisted under "sessionsCount" and incremented by Restart.
    /// </summary>
    int sessionsCount;
    /// <summary>
    /// When 1, Start logs the mode name and Restart sends the Mixpanel "Games Played" event.
    /// </summary>
    public int isEventsTracked;
    /// <summary>
    /// Keeps LevelCreator.Generate to a single call per scene load.
    /// </summary>
    bool levelGenerated;
    Coroutine dieCoroutine;
    /// <summary>
    /// Limits the revive offer to once per scene load. Restart also uses it to report the
    /// second-chance score.
    /// </summary>
    bool reviveShown;
    /// <summary>
    /// Set by Revive. Until the next press or release it gives the same softer first reel-in as
    /// `isFirstTouch`.
    /// </summary>
    bool isFirstReviveTouch;
    /// <summary>
    /// Tangential swing speed. Start seeds it with half of `curve(0)`, and UpdateCoroutine
    /// overwrites it from the curve after Play.
    /// </summary>
    float vel = 10f;
    public float velocityUp = 1f;
    /// <summary>
    /// Combo level from 1 to 5. It scales the fire effects and the bonus for green rings.
    /// </summary>
    public int currentRingScore = 1;
    
    void Start()
    {

        SocialAuthenticate();
    
        
        // Catch in Start and Revive aims the velocity with `vel` before UpdateCoroutine has run,
        // so it needs a value here.
        vel = curve.Evaluate(0) / 2f;
        id = 0;

       
        // Missing keys leave the inspector defaults in place, so a first launch starts at level 1
        // with no money.
        if (PlayerPrefs.HasKey("money"))
        {
            this.money = PlayerPrefs.GetInt("money");
        }

        if(PlayerPrefs.HasKey("currentLevel"))
        {
            this.currentLevel = PlayerPrefs.GetInt("currentLevel");
        }
        
        if(PlayerPrefs.HasKey("currentLevelScore"))
        {
            this.currentLevelScore = PlayerPrefs.GetFloat("currentLevelScore");
        }

        
        PlayerPrefs.Save();

        BaseGameManager<GameTenjin>.GetInstance();

        // "gameId4" is written only by the RestartGame* methods. The stored int is cast straight
        // to GameType.
        if (PlayerPrefs.HasKey("gameId4"))
        {
            gameId = (GameType)PlayerPrefs.GetInt("gameId4");
        }

         if (PlayerPrefs.HasKey("sessionsCount"))
           {
               this.sessionsCount = PlayerPrefs.GetInt("sessionsCount");
           }
        // Restart increments the count before reloading, so this is the number of finished games.
        // The rate prompt shows at 5, 25, 100, 200 and 500.
        if (sessionsCount == 5 || sessionsCount == 25 || sessionsCount == 100 || sessionsCount == 200 || sessionsCount == 500)
        {

            BaseSceneManager<UI>.Instance.StartRateUs();
        }
        // The integer value of `gameId` indexes `versionNames`, so it must be 0, 1 or 2.
        if (isEventsTracked == 1)
        {
            Debug.Log("!!!!!!  Version: " + versionNames[(int)gameId]);
        }
        else
        {
            Debug.Log("!!!!!!  Version Without Tracking");
        }

        GetComponent<Rigidbody2D>().gravityScale = 2.75f;
        Application.targetFrameRate = 60;
        // `isConnected` is true before Catch runs, so Update's "press while detached" branch won't
        // start a second Catch. This Catch isn't stored in `ropeCoroutine`. Until Play sets
        // `gameStarted`, the reel and release branches stay off.
        isConnected = true;

            isUpdated = true;
            StartCoroutine(Catch());
        
        for (int i = 0; i < UIPlusAwesome.Count; i++)
        {
            UIPlusAwesome[i].SetActive(false);
        }
        // The menu shows the stored best score with one decimal, for example 57.25 as "57.3".
        if (PlayerPrefs.HasKey("bestScoreNew"))
        {
            finalBestScore.SetActive(true);
            finalBestScore.GetComponent<Text>().text = BaseGameManager<LocalizationManager>.GetInstance().GetString("BEST_SCORE") + " " + PlayerPrefs.GetFloat("bestScoreNew").ToString("F1");
         
        }
        else
        {
            finalBestScore.SetActive(false);
        }
        BaseGameManager<AdManager>.GetInstance();


    }

    /// <summary>
    /// Hides a ring's gate object after 2 s rather than at once.
    /// </summary>
    IEnumerator Unactivate(GameObject g)
    {
        yield return new WaitForSeconds(2f);
        g.SetActive(false);
    }


    /// <summary>
    /// Begins scoring. `gameStarted` enables pressing and releasing in Update, and UpdateCoroutine
    /// starts its 0.2 s loop. The challenge calls pass true as the third argument, as Update does
    /// when a streak ends.
    /// </summary>
    public void Play()
    {
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Zone, 1, true);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_Green_In_Row, 0, true);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_In_Row, 0, true);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Score_One_Session, 0, true);
        BaseSceneManager<UI>.Instance.HidePlayButton();
        MMUI.SetActive(false);
        InGameUI.SetActive(true);
        gameStarted = true;
        finalBestScore.SetActive(false);
        fireball.time = 0.15f;
        fireball.Play();
        Mixpanel.people.Increment("Games played", 1);
        StartCoroutine(UpdateCoroutine());
    }

    void Update()
    {
            //Background effect 
        foreach (Material m in materials)
            m.SetFloat("_FogOffsetY", -100 + transform.position.y);
        // The front ring counts as missed once the player is more than 2 units past it on x. Its
        // gate is hidden after 2 s, the streaks are reported with the true flag, the ring is
        // removed and the next one activated, and the combo drops to 1. After RemoveAt, index 0
        // must still hold a ring.
        if (this.transform.position.x > LevelCreator.Instance.rings[0].transform.position.x + 2)
        {

            // The gate object to hide depends on where the Animator sits. In both Animator cases
            // the grandparent is hidden; otherwise the ring's parent is.
            if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
                StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
            else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
                StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
            else
                StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.gameObject));

            if (!LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().isBroken)
                BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_In_Row, 0, true);
            LevelCreator.Instance.rings.RemoveAt(0);
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_Green_In_Row, 0, true);

            // An Animator on the grandparent means the new front gate plays PlayUD, and one on the
            // parent means PlaySwing. In both cases the grandparent is activated; with no Animator
            // only the parent is.
            if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
            {
                LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
                LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlayUD();
            }
            else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
            {
                LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
                LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlaySwing();
            }
            else
                LevelCreator.Instance.rings[0].transform.parent.gameObject.SetActive(true);

            currentRingScore = 1;

        }

        // The fire effects grow with the combo. At `currentRingScore` 3: glow 1.8, emission 270,
        // green emission 300, bengal emission random in 20 to 60, shape radius 0.51. At 1 the
        // green and bengal rates are 0.
        if (isUpdated && !isDied)
        {
            foreach (MeshRenderer m in BaseSceneManager<SkinManager>.Instance.ActiveSkin().mesh)
                m.material.SetFloat("_Glow", 1.35f + currentRingScore * 0.15f);

            var emission = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFire.emission;
            var main = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFire.main;
            var mainBengal = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFireBengalFires.main;
            ParticleSystem.MinMaxCurve fireLifetime = new ParticleSystem.MinMaxCurve(0.2f + currentRingScore * 0.2f, 0.5f + currentRingScore * 0.2f);
            ParticleSystem.MinMaxCurve bengalLifetime = new ParticleSystem.MinMaxCurve(0.4f + currentRingScore * 0.1f, 0.8f + currentRingScore * 0.1f);
            ParticleSystem.ShapeModule shape = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFire.shape;
            shape.radius = 0.3f + currentRingScore * 0.07f;
            main.startLifetime = fireLifetime;
            emission.rateOverTimeMultiplier = 120 + 50 * currentRingScore;
            var greenEmission = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFireGreenParticles.emission;
            greenEmission.rateOverTimeMultiplier = 150 * (currentRingScore - 1);
            var bengalEmission = BaseSceneManager<SkinManager>.Instance.ActiveSkin().psFireBengalFires.emission;
            bengalEmission.rateOverTimeMultiplier = Random.Range(10 * (currentRingScore - 1), 30 * (currentRingScore - 1));
            mainBengal.startLifetime = bengalLifetime;

            // Turns the skin toward the current velocity, closing about 5·deltaTime of the angle
            // each frame.
            BaseSceneManager<SkinManager>.Instance.ActiveSkin().transform.rotation = Quaternion.Lerp(BaseSceneManager<SkinManager>.Instance.ActiveSkin().transform.rotation, Quaternion.LookRotation(GetComponent<Rigidbody2D>().velocity), 5 * Time.deltaTime);

            
            // A press while detached starts one Catch. It also ends the first-touch softening.
            if (Input.GetMouseButton(0) && !isConnected)
            {
                isFirstReviveTouch = false;
                isFirstTouch = false;
                if (ropeCoroutine == null)
                {
                    ropeCoroutine = StartCoroutine(Catch());

                }
            }

            // Reel-in. `ab` points from the player to the anchor. The joint shortens by `v` per
            // second, and the velocity is set directly: a tangent (`ab` turned a quarter turn
            // clockwise, so rightward when the anchor is straight above) times `vel`, plus a pull
            // of `v` toward the anchor. With |ab| = 6 and `velocityUp` 1, v = 0.5. On a first
            // touch v = 0.6 and the tangent is halved.
            if (Input.GetMouseButton(0) && isConnected && isUpdated && gameStarted)
            {
                Vector3 ab = currentPoint.transform.position - this.transform.position;
                float v = velocityUp * ab.magnitude / 12;
                float acceMult = 1f;
                if (isFirstReviveTouch || isFirstTouch)
                {
                    acceMult = 0.5f;
                    v = velocityUp * ab.magnitude / 10;
                }
                GetComponent<DistanceJoint2D>().distance -= v * Time.deltaTime;
                GetComponent<Rigidbody2D>().velocity = (Vector3.Cross(Vector3.back, ab).normalized * vel * acceMult + ab.normalized * v);

                // Kinematic, so gravity doesn't act on the body while the velocity is being driven
                // by hand.
                GetComponent<Rigidbody2D>().isKinematic = true;
            }

            // Releasing while the rope is still extending cancels Catch, hides the rope, collapses
            // its y scale to 0 and hands the body back to physics.
            if (Input.GetMouseButtonUp(0) && ropeCoroutine != null && gameStarted)
            {
                isFirstReviveTouch = false;
                isFirstTouch = false;
                StopCoroutine(ropeCoroutine);
                ropeCoroutine = null;
                BaseSceneManager<SkinManager>.Instance.ActiveRope().SetActive(false);
                GetComponent<Rigidbody2D>().isKinematic = false;
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale = new Vector3(BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale.x, 0, BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale.z);
            }
            // Releasing while attached drops the joint and its anchor. The body becomes dynamic
            // again and falls under gravity (scale 2.75) until the next press.
            if (Input.GetMouseButtonUp(0) && isConnected && gameStarted)
            {
                isFirstTouch = false;
                isFirstReviveTouch = false;
                GetComponent<Rigidbody2D>().isKinematic = false;
                GetComponent<DistanceJoint2D>().enabled = false;
                GetComponent<DistanceJoint2D>().connectedBody = null;
                isConnected = false;
                currentPoint.GetComponent<MeshRenderer>().material.SetFloat("_Glow", 1);
                currentPoint.GetComponent<MeshRenderer>().material.SetFloat("_Glow", 2);
                BaseSceneManager<SkinManager>.Instance.ActiveRope().SetActive(false);

            }



            // Keeps an attached rope stretched from player to anchor with the same length rule as
            // Catch. A 6-unit gap gives a y scale of 6 / 1.2 / 2 = 2.5.
            if (BaseSceneManager<SkinManager>.Instance.ActiveRope().activeInHierarchy && ropeCoroutine == null&& currentPoint != null)
            {
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.rotation = Quaternion.FromToRotation(Vector3.up, currentPoint.transform.position - this.transform.position);
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale = new Vector3(1, (currentPoint.transform.position - this.transform.position).magnitude / 1.2f / 2, 1);
            }
       }

    }

    /// <summary>
    /// Polls every 0.2 s rather than every frame. It refreshes the score text and `vel` only while
    /// alive and updating.
    /// </summary>
    public IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (isUpdated && !isDied)
            {
                id = spline.GetClosestPoint(this.transform.position, 4) * 200;
                // Once `id` passes 160, LevelCreator.Generate is called a single time for this
                // scene load.
                if (id > 160 && !levelGenerated)
                {
                    levelGenerated = true;
                    LevelCreator.Instance.Generate();
                }
                score.text = (id + scoreid).ToString("F1");
                vel = curve.Evaluate(id);

            }
            yield return new WaitForSeconds(0.2f);
        }
    }


    /// <summary>
    /// A plain ring break plays the glass sound, adds one CT_Circles point and runs Blim, which
    /// pays +1 and resets the combo.
    /// </summary>
    public void Add1(Gates g)
    {
        glassBreak.Play();
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles, 1, false);
        StartCoroutine(Blim());
    }

    public void AddNewLevel(Gates g)
    {
        StartCoroutine(BlimNewGates(g));
    }

    /// <summary>
    /// In other modes the call is ignored. In GAME_PORTALS_FORTUNE the new total is saved
    /// immediately.
    /// </summary>
    public void AddMoney(int moneyAdd)
    {
        if(gameId==GameType.GAME_PORTALS_FORTUNE)
        {
            this.money = this.money + moneyAdd;
            PlayerPrefs.SetInt("money", this.money);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The level threshold is strictly greater than `currentLevel * 100`, and any overflow is
    /// dropped. At level 2 with 150 points, adding 60 gives 210 &gt; 200, so the level becomes 3
    /// and the score 0. Only GAME_PORTALS_FORTUNE changes anything.
    /// </summary>
    public void AddScore(float score)
    {
        if(gameId==GameType.GAME_PORTALS_FORTUNE)
        {
            this.prevLevelScore = this.currentLevelScore;
            this.currentLevelScore = this.currentLevelScore + score;
            
            if (this.currentLevelScore>this.currentLevel*100)
            {
                this.currentLevel = this.currentLevel + 1;
                this.currentLevelScore = 0;
                BaseSceneManager<UI>.Instance.newLevelAchieved = true;
            }

            PlayerPrefs.SetFloat("currentLevelScore", this.currentLevelScore);
            PlayerPrefs.SetInt("currentLevel", this.currentLevel);
            PlayerPrefs.Save();
            
        }
        
    }

    /// <summary>
    /// A green ring retires the front ring the same way Update does for a miss, but keeps the
    /// streaks. Blimx2 then raises the combo.
    /// </summary>
    public void Addx2(Gates g)
    {
        glassBreakGood.Play();
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_Green, 1, false);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles, 1, false);
        if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
        else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
        else
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.gameObject));
        
        LevelCreator.Instance.rings.RemoveAt(0);
        if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
        {
            LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
            LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlayUD();
        }
        else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
        {
            LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
            LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlaySwing();
        }
        else
            LevelCreator.Instance.rings[0].transform.parent.gameObject.SetActive(true);
        StartCoroutine(Blimx2(g));
    }

    /// <summary>
    /// Flashes `pLight` for 0.3 s. The Lerp factor is |t − 0.15| / 0.15, so intensity rises from
    /// 0.1 to 2.0 at 0.15 s and falls back.
    /// </summary>
    IEnumerator BlimLight()
    {
        float time = 0;
        pLight.enabled = true;
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            pLight.intensity = Mathf.Lerp(2.0f, 0.1f, Mathf.Abs(time - 0.15f) / 0.15f);
            yield return 0;
        }
        pLight.enabled = false;
    }
    /// <summary>
    /// A new-gates pass pays +10 and clears the combo labels. Nothing happens inside Blim's window.
    /// </summary>
    IEnumerator BlimNewGates(Gates g)
    {
        if (!isExternalRing)
        {
            glassBreakGood.Play();
            for (int i = 0; i < UIPlusAwesome.Count; i++)
            {
                UIPlusAwesome[i].SetActive(false);
            }
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Zone, 1, false);
            UIPlusText.GetComponent<Text>().text = "+10";
            scoreid = scoreid + 10;
            UIPlus.SetActive(true);

            yield return new WaitForSeconds(1.45f);
            UIPlus.SetActive(false);
        }
    }

    /// <summary>
    /// Retires the front ring, then sets the combo to exactly 2 instead of incrementing it. That
    /// shows combo label 0 and pays +2.
    /// </summary>
    IEnumerator BlimNew(Gates g)
    {
        if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
        else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject));
        else
            StartCoroutine(Unactivate(LevelCreator.Instance.rings[0].transform.parent.gameObject));
        
        LevelCreator.Instance.rings.RemoveAt(0);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_In_Row, 1, false);
        if (LevelCreator.Instance.rings[0].transform.parent.transform.parent.GetComponent<Animator>() != null)
        {
            LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
            LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlayUD();
        }
        else if (LevelCreator.Instance.rings[0].transform.parent.GetComponent<Animator>() != null)
        {
            LevelCreator.Instance.rings[0].transform.parent.transform.parent.gameObject.SetActive(true);
            LevelCreator.Instance.rings[0].transform.parent.GetComponent<Gates>().PlaySwing();
        }
        else
            LevelCreator.Instance.rings[0].transform.parent.gameObject.SetActive(true);
        if (!isExternalRing)
        {
            currentRingScore = 2;

            for (int i = 0; i < UIPlusAwesome.Count; i++)
            {
                bool enable = false;

                if (currentRingScore > 1)
                    enable = (i == currentRingScore - 2);

                UIPlusAwesome[i].SetActive(enable);
            }
            UIPlusText.GetComponent<Text>().text = "+" + currentRingScore.ToString();
            scoreid = scoreid + currentRingScore;
            UIPlus.SetActive(true);
            yield return new WaitForSeconds(1.45f);
            UIPlus.SetActive(false);
        }
    }

    IEnumerator Blimx2(Gates g)
    {
        if (!isExternalRing)
        {
            // The combo rises by one, capped at 5. Label index `currentRingScore - 2` is shown, so
            // combo 2 shows label 0 and combo 5 shows label 3. The bonus equals the new combo, so
            // going from 1 to 2 pays +2.
            currentRingScore = Mathf.Clamp(currentRingScore + 1, 0, 5);
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_Green_In_Row, 1, false);
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_In_Row, 1, false);

            for (int i = 0; i < UIPlusAwesome.Count; i++)
            {
                bool enable = false;

                if (currentRingScore > 1)
                    enable = (i == currentRingScore - 2);

                UIPlusAwesome[i].SetActive(enable);

            }
            UIPlusText.GetComponent<Text>().text = "+" + currentRingScore.ToString();
            scoreid = scoreid + currentRingScore;
            UIPlus.SetActive(true);
            g.psX2.Play();
            yield return new WaitForSeconds(1.45f);
            UIPlus.SetActive(false);

        }
    }

    /// <summary>
    /// A plain ring pays +1, resets the combo to 1 and hides the combo labels. It also opens the
    /// 1.45 s `isExternalRing` window that suppresses green and new-gates bonuses.
    /// </summary>
    IEnumerator Blim()
    {
        isExternalRing = true;
        for (int i = 0; i < UIPlusAwesome.Count; i++)
        {
            UIPlusAwesome[i].SetActive(false);
        }
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_Green_In_Row, 0, true);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Circles_In_Row, 1, false);
        UIPlusText.GetComponent<Text>().text = "+1";
        UIPlus.SetActive(true);
        scoreid = scoreid + 1;
        currentRingScore = 1;
        yield return new WaitForSeconds(1.45f);
        UIPlus.SetActive(false);
        isExternalRing = false;
    }



        /// <summary>
        /// Waits for the end of the frame, then casts up to 100 units along `direction` against the
        /// Wall layer. The target is the hit collider's position moved down by half its y scale.
        /// </summary>
        public IEnumerator Catch()
        {
            yield return new WaitForEndOfFrame();
            if (gameStarted)
                swing.Play();
            BaseSceneManager<SkinManager>.Instance.ActiveRope().SetActive(true);

            Vector3 target = Vector3.zero;
            RaycastHit2D r = Physics2D.Raycast(transform.position, direction,100f,1<<LayerMask.NameToLayer("Wall"));
            if (r != null)
               target = r.collider.transform.position - new Vector3(0,r.collider.transform.localScale.y/2,0);
            float ropeScale = 0;
            // Before Play the rope snaps to full length at once. During play it grows by `ropeVel`
            // scale units per second.
            if(!gameStarted)
            {
                ropeScale = (target - transform.position).magnitude / 1.2f / 2;
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.rotation = Quaternion.FromToRotation(Vector3.up, target - transform.position);
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale = new Vector3(1, ropeScale, 1);
            }
            // The full length is recomputed each frame because the player keeps moving while the
            // rope extends.
            while (ropeScale < (target - transform.position).magnitude / 1.2f / 2)
            {
                ropeScale += ropeVel * Time.deltaTime;
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.rotation = Quaternion.FromToRotation(Vector3.up, target - transform.position);
                BaseSceneManager<SkinManager>.Instance.ActiveRope().transform.localScale = new Vector3(1, ropeScale, 1);
                yield return 0;
            }
            // A fresh anchor is spawned from `pointPrefab` for each catch. The joint is then
            // connected and the velocity re-aimed with magnitude `vel`.
            GameObject go = Instantiate(pointPrefab, target, Quaternion.identity);
            currentPoint = go.GetComponent<Rigidbody2D>();
            if (currentPoint != null)
            {
                GetComponent<DistanceJoint2D>().enabled = true;
                GetComponent<DistanceJoint2D>().connectedBody = currentPoint;
                GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * vel;
                isConnected = true;
            }
            if(gameStarted)
                StartCoroutine(Sound());
            // Revive leaves the body kinematic, so the first catch after reviving makes it dynamic
            // again.
            if (isFirstReviveTouch)
            {
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
               
            }
            // Clearing the handle lets Update start the next Catch and stops the release branch
            // from cancelling a finished one.
            ropeCoroutine = null;
            yield return 0;
            
        }

        /// <summary>
        /// Pauses the fire loop, replays the fireball sound from 0.15 s in, and resumes the fire
        /// loop 0.5 s later.
        /// </summary>
        public IEnumerator Sound()
        {
            fire.Pause();
            fireball.time = 0.15f;
            fireball.Play();
            yield return new WaitForSeconds(0.5f);
            fire.Play();
        }

        /// <summary>
        /// Indexed by `(int)gameId` for the startup log.
        /// </summary>
        string[] versionNames = new string[] { "Base", "Portals by achievement", "Portals by Wheel of Fortune" };

        /// <summary>
        /// Rope growth rate in scale units per second. With 10, a 2.5 target scale takes about 0.25
        /// s.
        /// </summary>
        public float ropeVel=10;

        /// <summary>
        /// Stops the DieCoroutine that is waiting out the revive offer, so it never opens the level
        /// screen. The player is then restored and placed at the nearest spline point, lowered by a
        /// third of `widthCurve` there. `gameStarted` is false, so Catch attaches at full length
        /// and the Play button restarts scoring.
        /// </summary>
        public void Revive()
        {
            StopCoroutine(dieCoroutine);
            BaseSceneManager<UI>.Instance.HideRestart();
            BaseSceneManager<UI>.Instance.HideRevive();
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Second_Chance_Count, 1, false);
            score.gameObject.SetActive(true);
            newRecordUI.SetActive(false);
            BaseSceneManager<UI>.Instance.ShowPlayButton();
            isFirstReviveTouch = true;
            fire.Play();
            isDied = false;
            BaseSceneManager<SkinManager>.Instance.ActiveSkin().gameObject.SetActive(true);
            BaseSceneManager<SkinManager>.Instance.ActiveRope().SetActive(true);
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            isConnected = true;
            isUpdated = true;
            gameStarted = false;
            float startPos = spline.GetClosestPoint(transform.position, 5);
            Vector3 pos = spline.GetPositionOnSpline(startPos) - new Vector3(0, BaseSceneManager<LevelCreator>.Instance.widthCurve.Evaluate(startPos)/3,0);

            transform.position = new Vector3(pos.x, pos.y, 0);
            StartCoroutine(Catch());
            finalBestScore.SetActive(false);
        }

    /// <summary>
    /// `isDied` is set before the first yield, so it already blocks Update and further wall
    /// triggers this frame. The body turns Static, which freezes it in place.
    /// </summary>
    public IEnumerator DieCoroutine()
    {
        fire.Stop();
        fireExplosion.Play();
        isDied = true;
        UIPlus.SetActive(false);
        psBoom.Play();
        psBoom1.Play();
        BaseSceneManager<SkinManager>.Instance.ActiveSkin().gameObject.SetActive(false);
        BaseSceneManager<SkinManager>.Instance.ActiveRope().SetActive(false);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        yield return new WaitForSeconds(0.5f);
        BaseSceneManager<UI>.Instance.restartText.SetActive(true);
        BaseSceneManager<UI>.Instance.ShowRestart();
        // The stored best wins only if it is strictly greater. Ties count as a new record, so with
        // a best of 120.0 a run of 120.0 shows the new-record UI.
        if (PlayerPrefs.HasKey("bestScoreNew"))
        {
            if (PlayerPrefs.GetFloat("bestScoreNew") > id + scoreid)
            {
                finalBestScore.SetActive(true);
                finalBestScore.GetComponent<Text>().text = BaseGameManager<LocalizationManager>.GetInstance().GetString("BEST_SCORE") + " " + PlayerPrefs.GetFloat("bestScoreNew").ToString("F1");
            }
            
            else
            {
                score.gameObject.SetActive(false);
                PlayerPrefs.SetFloat("bestScoreNew", id + scoreid);
                newRecordUI.SetActive(true);
                
                newRecordText.GetComponent<Text>().text = (id + scoreid).ToString("F1");
            }
        }
        else
        {
            score.gameObject.SetActive(false);
            PlayerPrefs.SetFloat("bestScoreNew", id + scoreid);
            newRecordUI.SetActive(true);
            
            newRecordText.GetComponent<Text>().text = (id + scoreid).ToString("F1");
        }
        // The revive offer is shown at most once per load, and only if a rewarded video is ready.
        // If Revive isn't called within 5 s, the level screen opens, unless its UI is already
        // active.
        if (!reviveShown && BaseGameManager<AdManager>.GetInstance().HasRewardedVideoReady() )
        {
            reviveShown = true;
            
            BaseSceneManager<UI>.Instance.ShowRevive();
            yield return new WaitForSeconds(5);
            BaseSceneManager<UI>.Instance.HideRevive();
            if (!BaseSceneManager<UI>.Instance.LevelUI.activeInHierarchy)
            {
                OpenLevelScreen();
            }
        }
        else
        {
            OpenLevelScreen();
        }

    }

    /// <summary>
    /// Banks the run's total into level progress, then opens the level menu. In other modes neither
    /// has any effect.
    /// </summary>
    public void OpenLevelScreen()
    {
        AddScore(id + scoreid);
        BaseSceneManager<UI>.Instance.HideRevive();
        if (this.gameId == GameType.GAME_PORTALS_FORTUNE)
        {
            BaseSceneManager<UI>.Instance.OpenLevelMenu();

        }
    }

    /// <summary>
    /// A second call while the level UI is open restarts the game. In non-fortune modes the first
    /// call already restarts.
    /// </summary>
    public void OpenLevelScreenUI()
    {
        if(gameId==GameType.GAME_PORTALS_FORTUNE)
        {
            if(BaseSceneManager<UI>.Instance.LevelUI.activeInHierarchy)
            {
                Restart();
            }
            else
            {
                AddScore(id + scoreid);
                BaseSceneManager<UI>.Instance.HideRevive();
                BaseSceneManager<UI>.Instance.OpenLevelMenu();

            }
        }
        else
        {
            Restart();
        }
    }

    /// <summary>
    /// Challenge scores use `(int)id + scoreid`, which truncates the distance: 57.8 + 12 gives 69.
    /// The session count is incremented and stored before the milestone events and the scene
    /// reload.
    /// </summary>
    public void Restart()
    {
        BaseGameManager<AdManager>.GetInstance().ShowInterstitial();

        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Score, (int)id + scoreid, false);
        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Score_One_Session, (int)id + scoreid, true);
        if (reviveShown)
        {
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Score_Second_Chance, (int)id + scoreid, false);
        }
        // Both branches add one. The stored value is preferred over the field when present.
        if (PlayerPrefs.HasKey("sessionsCount"))
        {
            this.sessionsCount = PlayerPrefs.GetInt("sessionsCount");
            this.sessionsCount = this.sessionsCount + 1;
            PlayerPrefs.SetInt("sessionsCount", this.sessionsCount);

        }
        else
        {
            this.sessionsCount = this.sessionsCount + 1;
            PlayerPrefs.SetInt("sessionsCount", this.sessionsCount);
        }

        BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Game_Start, sessionsCount, true);
        // Milestone events fire only at exactly 2, 10, 100 and 1000 games.
        if (sessionsCount == 2)
        {

            Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("2_games_played");
        }
        else if (sessionsCount == 10)
        {
            Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("10_games_played");
        }
        else if (sessionsCount == 100)
        {
            Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("100_games_played");
        }
        else if (sessionsCount == 1000)
        {
            Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("1000_games_played");
        }


        if (isEventsTracked == 1)
        {
            mixpanel.Value gameNumber = new mixpanel.Value();
            gameNumber["Game number"] = sessionsCount;
            Mixpanel.Track("Games Played", gameNumber);
        }
        // Reloads the active scene, so the next run begins again from Start.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Only "Wall"-tagged colliders kill, and only while alive. Because DieCoroutine sets `isDied`
    /// synchronously, a second contact can't start another death.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall" && !isDied)
            {
                dieCoroutine = StartCoroutine(DieCoroutine());
            }
        }

    public void SocialAuthenticate()
    {
        
    }
    void AuthCallback(bool success)
    {
        Debug.Log("Authentication finished: " + success);
    }

public void PostCallback(bool success)
    {
        Debug.Log("Post finished: " + success);
    }

    /// <summary>
    /// Wipes every PlayerPrefs key (progress, money, best score, sessions). It then stores only the
    /// chosen mode, which Start reads back after the reload.
    /// </summary>
    public void RestartGameNormalMode()
    {
        gameId = GameType.GAME_NORMAL;
        PlayerPrefs.DeleteAll();
        isEventsTracked = 1;

        PlayerPrefs.SetInt("gameId4", (int)gameId);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Same reset as RestartGameNormalMode, selecting GAME_PORTALS_FORTUNE.
    /// </summary>
    public void RestartGameWOF()
    {
        PlayerPrefs.DeleteAll();
        isEventsTracked = 1;
        gameId = GameType.GAME_PORTALS_FORTUNE;
        

        PlayerPrefs.SetInt("gameId4", (int)gameId); 
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Same reset as RestartGameNormalMode, selecting GAME_PORTALS_BASE.
    /// </summary>
    public void RestartGameAchievements()
    {

        gameId = GameType.GAME_PORTALS_BASE;
        PlayerPrefs.DeleteAll();
        isEventsTracked = 1;

        PlayerPrefs.SetInt("gameId4", (int)gameId); 
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Starts true, so the first reel-in of a scene gets half the tangential speed and a faster
    /// pull. Any press while detached or any release clears it.
    /// </summary>
    bool isFirstTouch = true;
    /// <summary>
    /// Selects the mode. AddMoney, AddScore and the level menu act only for GAME_PORTALS_FORTUNE.
    /// </summary>
    public GameType gameId;
    public List<string> gameUserType;

}
