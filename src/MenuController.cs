/*
 * Main menu: on Start it loads the saved course count, fills the best-score labels and requests an
 * interstitial, and when Constants.returnToMenu is false it calls startGame at once and sets the
 * flag. PlayButton and startGame both turn a chosen level into a scene and a hole index stored in
 * "level", which CourseController.Start reads after the scene loads.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

	public GameObject _MainPanel, _LevelSelectionPanel, _LoadingPanel;

	public UICenterOnChild _LevelsPanel;

	public UIButton _SoundButton;

	public Transform _FirstLevel;

	public UILabel[] _LevelBestLabels;
    public UILabel totalShots;

	void Start () {

		Constants.courseCount = PlayerPrefs.GetInt("courseCount");

		UpdateLevelBestLabels();

        AdmobAd.Instance().LoadInterstitialAd(true);

		// When CourseController has cleared returnToMenu, the menu moves straight on to level
		// selection or, for a new player, the first hole.
		if(!Constants.returnToMenu) {

			startGame();

			Constants.returnToMenu = true;
		}
	}
	
	public void OpenAd(){

		FOG.API.GoToURL(Constants.defaultURL);	

		Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("InternalAds"); 
        Analytics.gua.addScreenName("AdClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
	}

	public void PlayButton() {

		_LoadingPanel.SetActive(true);

		_LevelSelectionPanel.SetActive(false);

		// The centered child's name must be the 1-based level number. Example: name "8" stores
		// levelNR 7 and level 8 - 6 = 2, then loads scene 2.
		int i = int.Parse(_LevelsPanel.centeredObject.name);

        PlayerPrefs.SetInt("levelNR", i - 1);
        PlayerPrefs.Save();

        if (i < 6)  // level 1-5
        {

            PlayerPrefs.SetInt("level", i-1);
            Debug.Log("Level iss "+(i-1));
            PlayerPrefs.Save();
            Application.LoadLevel(1);
        } 
        else if (i < 11)  // level 6-10
        {
            PlayerPrefs.SetInt("level", i-6);
            Debug.Log("Level iss " + (i - 6));
            PlayerPrefs.Save();
            Application.LoadLevel(2);
        }
          else if (i < 16)  // level 11-15
        {
            PlayerPrefs.SetInt("level", i-11);
            Debug.Log("Level iss " + (i - 11));
            PlayerPrefs.Save();
            Application.LoadLevel(3);
        }
          else  // level 16-20
        {
            PlayerPrefs.SetInt("level", i-16);
            Debug.Log("Level iss " + (i - 16));
            PlayerPrefs.Save();
            Application.LoadLevel(4);
        }
	}

	public void SoundButton() {

		// Toggles global volume between 1 and 0 with matching sprites; any volume other than
		// exactly 1 counts as off and is set to 1.
		if(AudioListener.volume == 1) {

			AudioListener.volume = 0;

			_SoundButton.normalSprite = "SoundOffButton";
			_SoundButton.pressedSprite = "SoundOffButton";
		}

		else {

			AudioListener.volume = 1;

			_SoundButton.normalSprite = "SoundOnButton";
			_SoundButton.pressedSprite = "SoundOnButton";
		}
	}

	/// <summary>
	/// Escape quits from the main panel and goes back from level selection.
	/// </summary>
	void Update() {

		if(_MainPanel.activeSelf) {

			if(Input.GetKeyDown(KeyCode.Escape)) {

				Application.Quit();
			}
		}
		
		else if(_LevelSelectionPanel.activeSelf) {

			if(Input.GetKeyDown(KeyCode.Escape)) {

				backToMenu();
			}
		}
	}

	/// <summary>
	/// Returning players get level selection centered on the first level; a first run marks
	/// playedBefore and goes straight to hole 0 of scene 1.
	/// </summary>
	public void startGame(){

		_MainPanel.SetActive(false);

		if(PlayerPrefs.GetInt("playedBefore") == 1) {

			_LevelSelectionPanel.SetActive(true);

			_LevelsPanel.CenterOn(_FirstLevel);
		}
		
		else {
            PlayerPrefs.SetInt("playedBefore",1);

			_LevelSelectionPanel.SetActive(false);

            PlayerPrefs.SetInt("levelNR", 0);
            PlayerPrefs.Save();

              PlayerPrefs.SetInt("level", 0);
            PlayerPrefs.Save();
            Application.LoadLevel(1);
		}
	}

    public void playMore(){

        FOG.API.GoToURL(Constants.defaultURL);
      Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("More Games");
        Analytics.gua.addScreenName("ButtonClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }
	public void backToMenu() {

		_MainPanel.SetActive(true);

		_LevelSelectionPanel.SetActive(false);
	}

    /// <summary>
    /// Reads levelbest0 to levelbest19 as saved by CourseController.IsInGoal, so _LevelBestLabels
    /// needs at least 20 entries; the total adds only holes with a stored best.
    /// </summary>
    void UpdateLevelBestLabels() {

        int score = 0;

        for(int i = 0; i < 20; i++) {

            if(PlayerPrefs.HasKey("levelbest" + i)) {

                _LevelBestLabels[i].text = "Best: " + PlayerPrefs.GetInt("levelbest" + i);
                score += PlayerPrefs.GetInt("levelbest" + i);
               
            }

            else {

                _LevelBestLabels[i].text = "Best: --";

            }
        }

        totalShots.text = score.ToString();
    }
}
