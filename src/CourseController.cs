/*
 * Runs one scene's sequence of holes, from placing the ball to holing it, and moves on to the next
 * scene once every hole is done. SetHole resets per-hole state and starts HoleOverview; the player
 * then slides the ball along the start with the arrow buttons, locks it with HitBallButton, and a
 * second press hits with the power that Update keeps swinging between 1 and 100. While the ball
 * moves, Update waits for it to slow down, then either returns to aiming or, with no ground below,
 * calls IsOutOfBounds; a goal trigger calls IsInGoal, which stores the best score. The flags
 * _IsPlacingBall, _ShouldUpdate, _IsOutOfBounds and _IsInGoal select which branch Update takes,
 * and the ball and camera rig are reached through BallAttachmentController.Instance.
 */
using UnityEngine;
using System.Collections;

public class CourseController : MonoBehaviour {

    /// <summary>
    /// Set in Awake so GoalController and other scripts can reach this controller; an Awake in a
    /// later instance would replace it.
    /// </summary>
    public static CourseController Instance;

    /// <summary>
    /// Holes in play order; an index equal to the array length means the scene's holes are finished
    /// and SetHole leaves the scene.
    /// </summary>
    public HoleController[] _Holes;
    /// <summary>
    /// Read from the "level" preference in Start and raised by one in continueGame.
    /// </summary>
    public int _HoleIndex;
    /// <summary>
    /// Used by Update's downward raycast once the ball settles; a ball with no collider of these
    /// layers within 100 units below it is treated as out of bounds.
    /// </summary>
    public LayerMask _GroundLayerMask;
    /// <summary>
    /// Ball position just before each hit; OutOfBounds puts the ball back here.
    /// </summary>
    public Vector3 _LastPosition;
    public Transform _LastTransform;
    /// <summary>
    /// True while Update is watching the ball come to rest; false while the player places the ball,
    /// aims or waits for power.
    /// </summary>
    public bool _ShouldUpdate;
    public bool _ShowingTutorial;
    public string _CourseID;
    /// <summary>
    /// Counts down before the power bar starts swinging while aiming, and counts up the time the
    /// ball has been slow while it moves.
    /// </summary>
    public float _IdleTimer;
    /// <summary>
    /// Kept between 1 and 100 by Update, starts at 10 on each hole, and is passed to HitBall; the
    /// power bar shows it divided by 100.
    /// </summary>
    public float _PowerValue;
    /// <summary>
    /// Seconds the current arrow button has been held; reset on each press so slide and turn speed
    /// build up from zero.
    /// </summary>
    public float _DownTimer;

    /// <summary>
    /// Power change per second; Update flips its sign at 100 and at 1. Example: from 10 rising at
    /// 50 per second, power reaches 100 after 1.8 seconds and then falls.
    /// </summary>
    float _PowerModifier = 50.0f;


    /// <summary>
    /// _IsCourseOver stops Update and OnDrag; _IsOutOfBoundsCoroutine keeps a second OutOfBounds
    /// run from starting.
    /// </summary>
    bool _IsPlacingBall, _IsOutOfBounds, _IsInGoal, _IsCourseOver, _IsOutOfBoundsCoroutine;

    

    public GameObject _GamePowerPanel;
    public GameObject _GameDirectionPanel;
    public GameObject _GamePanel;
    public GameObject _MenuPanel;
    public GameObject _LeftArrowButton;
    public GameObject _RightArrowButton;
    public GameObject _endGamePanel;
    public GameObject _loadingPanel;
    public GameObject _rateMePanel;

    public UILabel _InfoLabel;
    public UILabel _PowerLabel;
    public UILabel _HitBallLabel;
    public UILabel _HitsLabel;
    public UILabel _HoleLabel;
    public UILabel _MenuLabel;
    public UILabel _endGameLabel;

    /// <summary>
    /// Camera rig rotation saved by HoleOverview and restored when the flyover ends.
    /// </summary>
    Quaternion _OriginalOrientation;

    /// <summary>
    /// -1, 0 or 1 from the arrow buttons; Update slides the ball or turns the rig while it is not
    /// zero.
    /// </summary>
    int _Direction;
    int _PowerDirection;
    /// <summary>
    /// Hits taken on the current hole; reset by SetHole and used for the result text and best
    /// score.
    /// </summary>
    int _Score;

    public GameObject _Laser;
    public GameObject _Pointer;
    public GameObject _Arrow;

    /// <summary>
    /// Clips played at random by Update, first after _AudioStartDelay seconds and then 30 to 60
    /// seconds after each start.
    /// </summary>
    public AudioClip[] _AudioClips;
    float _AudioTimer;
    public float _AudioStartDelay = 5.0f;

    public GameObject _TutorialObject0;
    public GameObject _TutorialObject1;
    public GameObject _TutorialObject2;

    public UISlider _PowerBar;

    /// <summary>
    /// Restores normal time first because Time.timeScale stays at 0 across scene loads after a
    /// pause; with returnToMenu false, the menu's Start goes straight into startGame.
    /// </summary>
    public void QuitButton() {

        Time.timeScale = 1;
        Constants.returnToMenu = false;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Toggles pause and is ignored during the tutorial. Setting Time.timeScale to 0 also halts
    /// physics and every WaitForSeconds in this class's coroutines.
    /// </summary>
    public void MenuButton() {

        if(_ShowingTutorial) {

            return;
        }

        if(_MenuPanel.activeSelf) {

            _GamePanel.SetActive(true);
            _MenuPanel.SetActive(false);
            Analytics.changeScreen("unpause");
            Time.timeScale = 1;
            
        }

        else {

            _GamePanel.SetActive(false);
            _MenuPanel.SetActive(true);

            Time.timeScale = 0;
            Analytics.changeScreen("pause");
        }
    }

        public void loadInterstitial()
        {
            AdmobAd.Instance().LoadInterstitialAd(true);
        }

        /// <summary>
        /// The ad events are static, so OnDestroy removes each handler added here; otherwise they
        /// would still call into this controller after the scene unloads.
        /// </summary>
        private void addEvents()
        {
            AdmobAdAgent.OnAdShown += adShown;
            AdmobAdAgent.OnPresentScreenInterstitial += adShown;
            AdmobAdAgent.OnDismissScreenInterstitial += dismissAd;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial += adFailed;
            AdmobAdAgent.OnReceiveAdInterstitial += adLoaded;

        }

        void OnDestroy()
        {
            AdmobAdAgent.OnAdShown -= adShown;
            AdmobAdAgent.OnPresentScreenInterstitial -= adShown;
            AdmobAdAgent.OnDismissScreenInterstitial -= dismissAd;
            AdmobAdAgent.OnFailedToReceiveAdInterstitial -= adFailed;
            AdmobAdAgent.OnReceiveAdInterstitial -= adLoaded;
        }

        void adLoaded()
        {
            Debug.Log("Ad loaded");

        }

        /// <summary>
        /// Restores the game panels and asks for a new interstitial so one is ready for the next
        /// hole.
        /// </summary>
        void adFailed(string err)
        {
            unPauseGame();
            AdmobAd.Instance().LoadInterstitialAd(true);
            
            Debug.Log("Failed to load Ad");

        }

        void adShown()
        {
            Debug.Log("Ad shown on screen");
        }

        /// <summary>
        /// Like adFailed, returns to the game panels and requests a new interstitial; unPauseGame
        /// leaves Time.timeScale as it is.
        /// </summary>
        void dismissAd()
        {
            unPauseGame();
            AdmobAd.Instance().LoadInterstitialAd(true);
            Debug.Log("Ad dismissed");

        }

    /// <summary>
    /// Opens Constants.defaultURL and reports the click as an analytics event.
    /// </summary>
    public void playMore(){
    FOG.API.GoToURL(Constants.defaultURL);
    Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("More Games");
        Analytics.gua.addScreenName("ButtonClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    //hit the ball
    public void HitBallButton() {

        if(_ShowingTutorial) {

            return;
        }

        if(_IsPlacingBall) {

            _GamePowerPanel.SetActive(false);
            _GameDirectionPanel.SetActive(false);

            _LeftArrowButton.SetActive(false);
            _RightArrowButton.SetActive(false);

            _HitBallLabel.text = "Hit Ball";

            _IsPlacingBall = false;

            // With _ShouldUpdate set and the timer already at 1.5, Update's settle branch passes
            // its 1.5 second test on the first frame the ball is slow, so the placed ball is
            // frozen at once.
            _IdleTimer = 1.5f;

            _Arrow.SetActive(true);

            _PowerBar.value = _PowerValue / 100;

            _Holes[_HoleIndex].SetStartCubes(false);

            // The tutorial sets _ShouldUpdate itself when it ends, so play cannot go on while it
            // is shown.
            if(_HoleIndex == 0 && _TutorialObject0 != null) {

                StartCoroutine(ShowTutorialCoroutine());
            }

            else {

                _ShouldUpdate = true;
            }
        }

        else if(_PowerValue > 0) {

            _LastPosition = BallAttachmentController.Instance._Transform.position;
            _ShouldUpdate = true;

            AddPutt();

            BallAttachmentController.Instance.HitBall(_PowerValue);

            _GamePowerPanel.SetActive(false);
            _GameDirectionPanel.SetActive(false);

            // Starts the settle count from zero so the ball must stay slow for a full 1.5 seconds
            // before it is frozen.
            _IdleTimer = 0.0f;

            _Arrow.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the three tutorial objects for 3 seconds each while _ShowingTutorial blocks menu, hit
    /// and drag input. The waits use scaled time, so a pause lengthens them.
    /// </summary>
    IEnumerator ShowTutorialCoroutine() {

        _GamePowerPanel.SetActive(true);
        _GameDirectionPanel.SetActive(true);

        _Arrow.SetActive(false);

        _ShowingTutorial = true;

        _TutorialObject0.SetActive(true);
        _TutorialObject1.SetActive(false);

        yield return new WaitForSeconds(3);

        _TutorialObject0.SetActive(false);
        _TutorialObject1.SetActive(true);

        yield return new WaitForSeconds(3);

        _TutorialObject1.SetActive(false);
        _TutorialObject2.SetActive(true);

        yield return new WaitForSeconds(3);

        _TutorialObject2.SetActive(false);

        _ShowingTutorial = false;

        _Arrow.SetActive(true);

        _ShouldUpdate = true;

        yield return null;
    }

    public void LeftButton() {

        _Direction = -1;

        _DownTimer = 0.0f;
    }

    public void RightButton() {

        _Direction = 1;
        _DownTimer = 0.0f;
    }

    public void DirectionButtonRelease() {

        _Direction = 0;
    }

    public void PlusButton() {

        _PowerDirection = 1;

        _DownTimer = 0.0f;
    }

    public void MinusButton() {

        _PowerDirection = -1;

        _DownTimer = 0.0f;
    }

    public void PowerButtonRelease() {

        _PowerDirection = 0;
    }
    
    /// <summary>
    /// On suspend shows the menu panel unless the ball is in the hole; time is not stopped here.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {

        if(pauseStatus && !_IsInGoal) {

            _GamePanel.SetActive(false);
            _MenuPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the game panel and reports the screen change without touching Time.timeScale.
    /// </summary>
    public void unPauseGame()
    {
        _GamePanel.SetActive(true);
        _MenuPanel.SetActive(false);
                    
                    Analytics.changeScreen("unpause");
    }
    void Awake() {

        Instance = this;
    }

    /// <summary>
    /// Ad handlers are added before the first interstitial is shown, and InitBall runs before
    /// SetHole calls SetBall. The hole index comes from the "level" preference written by the menu
    /// or by loadLevel.
    /// </summary>
    void Start() {
        addEvents();
        AdmobAd.Instance().ShowInterstitialAd();
        BallAttachmentController.Instance.InitBall();

        _HoleIndex = PlayerPrefs.GetInt("level");
        _AudioTimer = _AudioStartDelay;
        setHoleNumber();
        SetHole();


    }

    public void gotoRate() {

        Application.OpenURL(Constants.rateURL);
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("RateMeWindow");
        Analytics.gua.addScreenName("RateClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    public void closeRate() {

        _rateMePanel.SetActive(false);
        _endGamePanel.SetActive(true);
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("RateMeWindow");
        Analytics.gua.addScreenName("CloseRateClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    /// <summary>
    /// Stores the 1-based overall hole number in "levelNR", five holes per scene. Example: scene 2
    /// with hole index 3 gives 3 + 6 = 9. Scenes other than 1 to 4 leave the value as it is.
    /// </summary>
    public void setHoleNumber()
    {
        if (Application.loadedLevel == 1)  //level 1-5
        {
        PlayerPrefs.SetInt("levelNR", _HoleIndex + 1);
        PlayerPrefs.Save();
        }
        else if (Application.loadedLevel == 2)  //level 6-10
        {
            PlayerPrefs.SetInt("levelNR", _HoleIndex + 6);
        PlayerPrefs.Save();
        }
        else if (Application.loadedLevel == 3)  //level 11-15
        {
            PlayerPrefs.SetInt("levelNR", _HoleIndex + 11);
        PlayerPrefs.Save();
        }
        else if (Application.loadedLevel == 4)  //level 16-20
        {
            PlayerPrefs.SetInt("levelNR", _HoleIndex + 16);
        PlayerPrefs.Save();
        }

    }

    /// <summary>
    /// Called when a scene's holes run out. The "levelNR" written first is then replaced by
    /// setHoleNumber in scenes 1 to 4, and "level" is set to 0 so the next scene opens on its first
    /// hole. Scene 1 leads to 2, scene 2 to 3, and any other scene to 4.
    /// </summary>
    public void loadLevel(int level){

        Debug.Log("LEVEL = "+level);
        PlayerPrefs.SetInt("levelNR", level-1);
        PlayerPrefs.Save();

        if(Application.loadedLevel == 1)
        {
                setHoleNumber();
                PlayerPrefs.SetInt("level", 0);
                PlayerPrefs.Save();
                Application.LoadLevel(2);

        }
        else if(Application.loadedLevel == 2)
        {
            setHoleNumber();
            PlayerPrefs.SetInt("level", 0);
            PlayerPrefs.Save();
            Application.LoadLevel(3);

        }
        else
        {
            setHoleNumber();
            PlayerPrefs.SetInt("level", 0);
            PlayerPrefs.Save();
            Application.LoadLevel(4);

        }
    }

    /// <summary>
    /// Resets hit count, timers and panels and starts the hole at _HoleIndex in placing mode, or
    /// leaves the scene when the index is past the last hole. restartGame and continueGame both
    /// come through here.
    /// </summary>
    public void SetHole() {

        _GamePanel.SetActive(true);
        _MenuPanel.SetActive(false);
        _endGamePanel.SetActive(false);

        _ShouldUpdate = false;
        _ShowingTutorial = false;

        _Score = 0;
        _IdleTimer = 0.0f;
        _HitsLabel.text = "Hits: 0";

        Debug.Log("hole index " + _HoleIndex);
        if (_HoleIndex < _Holes.Length) {

            _Holes[_HoleIndex].gameObject.SetActive(true);
            _Holes[_HoleIndex].SetStartCubes(true);

            _IsOutOfBounds = false;
            _IsOutOfBoundsCoroutine = false;
            _IsInGoal = false;

            _InfoLabel.gameObject.SetActive(false);

            // _LastPosition below is set to the start point so a first hit that goes out of bounds
            // returns the ball there.
            BallAttachmentController.Instance.SetBall(_Holes[_HoleIndex]);

            Time.timeScale = 1;

            _IsPlacingBall = true;

            _Direction = 0;
            _PowerDirection = 0;

            _HitBallLabel.text = "Place Ball";

            _PowerValue = 10;

            _PowerLabel.text = "Power: " + Mathf.RoundToInt(_PowerValue);

            _LastPosition = _Holes[_HoleIndex]._Start.position;

            // The flyover hides the power panel and arrow, then shows the direction panel and
            // arrow buttons when done.
            StartCoroutine(HoleOverview());

            _GamePanel.SetActive(true);
            _endGamePanel.SetActive(false);

            // An interstitial is shown on every hole start, on top of the one in Start.
            AdmobAd.Instance().ShowInterstitialAd();
            Analytics.changeScreen("Course" + Application.loadedLevel + "Hole" + _HoleIndex);
        }

        else {

            _InfoLabel.text = "Loading Menu";
            _loadingPanel.SetActive(true);

            // Scenes 1 to 3 go on to the next course and scene 4 returns to the menu; CourseOver
            // still runs afterwards, and time runs again for the scene that loads.
            if (Application.loadedLevel < 4)
            {


                loadLevel(_HoleIndex);


            }
            else
            {
               
                Constants.returnToMenu = false;
                Application.LoadLevel(0);
            }

            CourseOver();
            Time.timeScale = 1;
        }

    }


    /// <summary>
    /// On the first hole only, the rig starts at a fixed point and orbits the world origin at 40
    /// degrees per second until its yaw reaches 180, about 4.5 seconds. Every hole then gets a view
    /// from 200 units above the hole, pitched down 70 degrees, for 2 seconds before aiming controls
    /// return and the saved rotation is restored.
    /// </summary>
    IEnumerator HoleOverview() {

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(false);

        _Arrow.SetActive(false);

        BallAttachmentController.Instance._IsOverView = true;

        _OriginalOrientation = BallAttachmentController.Instance._Transform.rotation;

        if(_HoleIndex == 0) {

            BallAttachmentController.Instance._Transform.position = new Vector3(0, 300, -250);
            BallAttachmentController.Instance._Transform.rotation = Quaternion.Euler(45, 0, 0);

            while(BallAttachmentController.Instance._Transform.rotation.eulerAngles.y < 180) {

                BallAttachmentController.Instance._Transform.RotateAround(Vector3.zero, Vector3.up, 40 * Time.deltaTime);

                yield return new WaitForEndOfFrame();
            }
        }

        Vector3 pos = _Holes[_HoleIndex].transform.position;

        pos = new Vector3(pos.x, pos.y + 200, pos.z);

        BallAttachmentController.Instance._Transform.position = pos;
        BallAttachmentController.Instance._Transform.rotation = Quaternion.Euler(70, 0, 0);

        yield return new WaitForSeconds(2);

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(true);

        _LeftArrowButton.SetActive(true);
        _RightArrowButton.SetActive(true);

        BallAttachmentController.Instance._IsOverView = false;
        BallAttachmentController.Instance._Camera.nearClipPlane = 1;
        BallAttachmentController.Instance._Transform.rotation = _OriginalOrientation;

        yield return null;
    }

    /// <summary>
    /// Sets the flag that stops Update and OnDrag and calls MenuButton, which toggles pause, so
    /// whether time stops depends on whether the menu was already open.
    /// </summary>
    public void CourseOver() {

        Debug.Log("CourseOver");

        _IsCourseOver = true;

        _InfoLabel.text = "Game Over";

        MenuButton();
    }

    /// <summary>
    /// Puts the ball back at _LastPosition with physics on, waits a frame, turns the rig toward the
    /// hole end, lifts the ball one unit and waits a second before restoring the aiming panels.
    /// _ShouldUpdate stays false, so Update resumes aiming, and the hit that went out still counts.
    /// </summary>
    IEnumerator OutOfBounds() {

        _IsOutOfBoundsCoroutine = true;

        BallAttachmentController.Instance._BallRigidBody.isKinematic = false;

        BallAttachmentController.Instance._BallTransform.position = _LastPosition;

        _InfoLabel.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        BallAttachmentController.Instance.AlignToHole(_Holes[_HoleIndex]._End);

        BallAttachmentController.Instance._BallTransform.position += Vector3.up;
        yield return new WaitForSeconds(1);

        _IsOutOfBounds = false;

        _GamePowerPanel.SetActive(true);
        _GameDirectionPanel.SetActive(true);

        _IsOutOfBoundsCoroutine = false;

        _Arrow.SetActive(true);

        _GamePanel.SetActive(true);

        _endGamePanel.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Ignored unless Update is watching the ball settle, placement is over and time runs. Freezes
    /// the ball, shows the end panel with the out-of-bounds text and tells the ball controller;
    /// continueGame then starts the OutOfBounds reset. The argument is used only for the log line.
    /// </summary>
    public void IsOutOfBounds(GameObject g) {

        if(!_ShouldUpdate || _IsPlacingBall || Time.timeScale == 0) {

            return;
        }

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(false);

        _MenuPanel.SetActive(false);
        _GamePanel.SetActive(false);

        _InfoLabel.gameObject.SetActive(false);
        _endGamePanel.SetActive(true);

        Debug.Log("IsOutOfBounds " + g.name);
        _ShouldUpdate = false;

        _IsOutOfBounds = true;

        BallAttachmentController.Instance._BallRigidBody.isKinematic = true;

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(false);

        _endGameLabel.gameObject.SetActive(true);
        _endGameLabel.text = "Out Of\nBounds";

        BallAttachmentController.Instance.OutOfBounds();
    }

    /// <summary>
    /// Called by the goal trigger and by Update at the ninth hit. Raises the stored course count,
    /// freezes the ball, shows the result and saves the score if it beats the hole's best.
    /// </summary>
    public void IsInGoal() {

        Constants.courseCount++;
        PlayerPrefs.SetInt("courseCount", Constants.courseCount);

        _Arrow.SetActive(false);

        BallAttachmentController.Instance._BallRigidBody.isKinematic = true;

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(false);

        _MenuPanel.SetActive(false);
        _GamePanel.SetActive(false);

        _InfoLabel.gameObject.SetActive(true);
        _endGamePanel.SetActive(true);

        Analytics.changeScreen("EndLevelScreen");

        if (_Score == 1) {
            _endGameLabel.text = "Hole In One!";
        }
        else {
            _endGameLabel.text = "Hole In\n" + _Score + " Hits";
        }

        _ShouldUpdate = false;

        BallAttachmentController.Instance.InGoal(_Score == 1);

        _IsInGoal = true;


        
        // Zero-based overall hole number, five per scene, matching the levelbest0 to levelbest19
        // keys the menu reads. Example: scene 3, hole index 2 gives 2 + 10 = 12.
        int currLevel =_HoleIndex + ((Application.loadedLevel -1)*5);
        // With no stored best, any score under 99 is saved.
        int best = 99;
        Debug.Log("saving to: "+currLevel);
        if (PlayerPrefs.HasKey("levelbest" + currLevel))
        {
            best = PlayerPrefs.GetInt("levelbest" + currLevel);
        }

        if(_Score < best) {
            PlayerPrefs.SetInt("levelbest" + currLevel, _Score);
            PlayerPrefs.Save();
        }
        

        PlayerPrefs.SetInt("courseCount", Constants.courseCount);
    }

    void AddPutt() {

        _Score++;
        _HitsLabel.text = "Hits: " + _Score;
    }

    /// <summary>
    /// Plays background clips, then stops early when the course is over, the ball is out of bounds
    /// or in the hole, or the tutorial runs. Otherwise _ShouldUpdate picks between input handling
    /// (sliding, turning, swinging power) and watching the moving ball settle.
    /// </summary>
    void Update() {

        if(Input.GetKeyDown(KeyCode.Escape)) {


        }

        if(_AudioTimer > 0) {

            _AudioTimer -= Time.deltaTime;
        }

        else if(_AudioClips.Length > 0 && !audio.isPlaying) {

            audio.clip = _AudioClips[Random.Range(0, _AudioClips.Length)];
            audio.Play();
            _AudioTimer = Random.Range(30, 60);
        }

        if(_IsCourseOver) {

            return;
        }

        if(_IsOutOfBounds) {

            if(!_IsOutOfBoundsCoroutine && Input.GetMouseButtonDown(0)) {

            }

            return;
        }

        if(_IsInGoal) {

            if(Input.GetMouseButtonDown(0)) {

            }

            return;
        }

        if(_ShowingTutorial) {

            return;
        }

        if(!_ShouldUpdate) {

            if(_Direction != 0) {

                _DownTimer += Time.deltaTime;

                if(_Direction < 0) {

                    if(_IsPlacingBall) {

                        // Slides the ball along the start's right axis at 50 times the seconds
                        // held, so speed grows while the button stays down; once released, the
                        // branch below zeroes it.
                        BallAttachmentController.Instance._BallRigidBody.velocity = -_Holes[_HoleIndex]._Start.right * _DownTimer * 50.0f;
                    }

                    else {

                        // Turns the rig by as many degrees per frame as seconds held, so turning
                        // speeds up the longer the button is down.
                        BallAttachmentController.Instance._Transform.Rotate(new Vector3(0, -_DownTimer, 0));
                    }
                }

                else {

                    if(_IsPlacingBall) {

                        BallAttachmentController.Instance._BallRigidBody.velocity = _Holes[_HoleIndex]._Start.right * _DownTimer * 50.0f;
                    }

                    else {

                        BallAttachmentController.Instance._Transform.Rotate(new Vector3(0, _DownTimer, 0));
                    }
                }
            }

            else {

                if(_IsPlacingBall) {

                    BallAttachmentController.Instance._BallRigidBody.velocity = Vector3.zero;
                }

                else {

                    // After a hit settles or a placement locks, the timer sits just above 1.5 and
                    // counts down here, so the power bar appears only after that delay.
                    if(_IdleTimer > 0) {

                        _IdleTimer -= Time.deltaTime;
                    }

                    else {

                        _GamePowerPanel.SetActive(true);
                        _GameDirectionPanel.SetActive(true);

                        // Power swings between 1 and 100, flipping direction at each end. Example
                        // at 50 per second: going from 1 to 100 takes 1.98 seconds.
                        _PowerValue += _PowerModifier * Time.deltaTime;

                        if(_PowerValue > 100) {

                            _PowerModifier *= -1;
                            _PowerValue = 100;
                        }

                        else if(_PowerValue < 1) {

                            _PowerModifier *= -1;
                            _PowerValue = 1;
                        }

                        _PowerBar.value = _PowerValue / 100;

                    }
                }
            }
        }

        else {

//HERE IS WHAT STOPS THE BALL MOVING
            if(BallAttachmentController.Instance._BallRigidBody.velocity.sqrMagnitude <= 3.0f) {

                // A squared speed of 3 or less, about 1.73 units per second, counts as slow; any
                // faster frame restarts the count.
                _IdleTimer += Time.deltaTime;
            }

            else {

                _IdleTimer = 0.0f;
            }

            // After 1.5 seconds of slow movement, a ray from one unit above the ball down 100
            // units must hit ground, or the shot is out of bounds.
            if(_IdleTimer > 1.5f) {

                RaycastHit raycastHit;

                if(!Physics.Raycast(BallAttachmentController.Instance._BallTransform.position + Vector3.up, -Vector3.up, out raycastHit, 100, _GroundLayerMask)) {

                    IsOutOfBounds(gameObject);
                    return;
                } 

                _Arrow.SetActive(true);

                // The rig is turned toward the hole only once a hit has been taken, so the settle
                // after placement keeps the player's aim.
                if(_Score > 0) {

                    BallAttachmentController.Instance.AlignToHole(_Holes[_HoleIndex]._End);
                }
                _ShouldUpdate = false;
                BallAttachmentController.Instance._BallRigidBody.isKinematic = true;

                // At nine or more hits the ball is moved into the hole and the hole ends as if
                // holed.
                if(_Score >= 9) {

                    BallAttachmentController.Instance._BallTransform.position = _Holes[_HoleIndex]._End.position;
                    IsInGoal();
                }
            }

            else {

                _GamePowerPanel.SetActive(false);
                _GameDirectionPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Horizontal drags turn the rig about its vertical axis by ten times the drag delta per
    /// second, in the drag's direction; blocked while placing, during the tutorial, out of bounds
    /// or after the course ends.
    /// </summary>
    void OnDrag(DragGesture gesture) {

        if(_IsCourseOver) {

            return;
        }

        if(_ShowingTutorial) {

            return;
        }

        if(_IsPlacingBall) {

            return;
        }

        if(_IsOutOfBounds) {

            return; 
        }

        if(gesture.DeltaMove.x < 0) {

            BallAttachmentController.Instance._Transform.Rotate(0, gesture.DeltaMove.x * 10 * Time.deltaTime, 0);
        }

        else if(gesture.DeltaMove.x > 0) {

            BallAttachmentController.Instance._Transform.Rotate(0, gesture.DeltaMove.x * 10 * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// After an out-of-bounds shot, starts the reset once; otherwise advances to the next hole, and
    /// SetHole leaves the scene when none are left.
    /// </summary>
    public void continueGame(){

        if(_IsOutOfBounds) {

            if(!_IsOutOfBoundsCoroutine) {
                
                StartCoroutine(OutOfBounds());
            }
        }

        else {

            _HoleIndex++;
            SetHole();
        }
    }

    /// <summary>
    /// Replays the current hole from a zero hit count.
    /// </summary>
    public void restartGame() {

        SetHole();
    }
}
