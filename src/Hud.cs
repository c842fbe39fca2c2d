/*
 * Drives the in-game HUD and its pause menu. Start registers the instance as Hud.main, fills
 * _data, fades audio in, plays the appear animation and wires the menu sliders and buttons. Each
 * Update copies score, depth, multiplier, strength and key state from GameManager.main,
 * Player.main and GameData into _data, blending an animation on some changes; trackers read these
 * values through GetData. LateUpdate opens and closes the menu, which freezes Time.timeScale while
 * open and saves the options profile on close. Victory shows victory objects, plays a sound and
 * fades out the audio.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("HUD/Hud")]
public class Hud : MonoBehaviour
{
    #region Variables and members

    private GameManager _gm;

    /// <summary>
    /// Set in Start; trackers wait until it is non-null.
    /// </summary>
    public static Hud main;
    /// <summary>
    /// Every key is written in InitializeData, so GetData for a key not set there throws.
    /// </summary>
    Dictionary<HudVars, float> _data = null;

    /// <summary>
    /// Set once strength drops below 0.8 and cleared, with the strength animation, when it is back
    /// at 1 or more.
    /// </summary>
    bool _strengthWasLow = false;

    public GameObject[] victoryObjects;

    public GameObject menu;
    public HudSlider sliderBrightness;
    public HudSlider sliderEffects;
    public HudSlider sliderMusic;
    public HudButton buttonContinue;
    public HudButton buttonExit;
	
	bool _isMenuOpen = false;
	
	public AudioSource victorySound;

    #endregion



    /// <summary>
    /// Initialize HUD
    /// </summary>
    public void Start()
    {
        Hud.main = this;
        _gm = GameManager.main;

        // hide menu at the start
        _isMenuOpen = false;
        menu.SetActiveRecursively(false);

        InitializeData();
        StartCoroutine(StartSequence());

        sliderBrightness.onChange += OnChangeBrightness;
        sliderEffects.onChange += OnChangeEffects;
        sliderMusic.onChange += OnChangeMusic;

        buttonContinue.onClicked += OnClickedContinue;
        buttonExit.onClicked += OnClickedExit;
    }



    System.Collections.IEnumerator StartSequence()
    {
		var targetEffectVolume = OptionsManager.GetCurrentProfile().volumeEffects;
        float endTime = Time.time + 1f;

        while (Time.time < endTime)
        {
			// Time.time - endTime + 1 rises from 0 to 1 over the second; halfway with a target of
			// 0.8 the volume is 0.4.
			AudioListener.volume = targetEffectVolume * (Time.time - endTime + 1);
            yield return null;
        }
		// The loop stops short of the end, so the exact target is set here.
		AudioListener.volume = targetEffectVolume;

        animation.Play("hud_appear");
        // The idle animation starts only after hud_appear ends.
        animation.PlayQueued("hud_idle");
    }



    /// <summary>
    /// Initialize data
    /// </summary>
    void InitializeData()
    {
        _data = new Dictionary<HudVars, float>();

        // Negated and doubled to share the scale of PlayerDepth, which is the player's y times 2;
        // depth 10 gives -20.
        _data[HudVars.LevelDepth] = -(GameData.info.depth * 2);
        _data[HudVars.PlayerDepth] = 0F;
        _data[HudVars.Multiplier] = 0F;
        _data[HudVars.MultiplierMeter] = 0F;
        _data[HudVars.Strength] = 1F;
        // Score and key state carry over from GameData.
        _data[HudVars.Score] = GameData.lastScore;
        _data[HudVars.Key] = GameData.gotKey ? 1 : 0;
    }


    /// <summary>
    /// Fetch data
    /// </summary>
    public void Update()
    {
        FetchData();
    }



	public void LateUpdate() {
		// Input is ignored for 2 seconds after load; OpenMenu itself refuses for 3, so Escape
		// between 2 and 3 seconds does nothing.
		if (Time.timeSinceLevelLoad < 2f) {
			return;
		}
		
        if (Input.GetKeyDown(KeyCode.Escape)) {
			if (_isMenuOpen) {
				CloseMenu();
			}
			else {
				OpenMenu();
			}
		}
		if (Input.GetKeyDown(KeyCode.Return) && _isMenuOpen) {
			CloseMenu();
		}

        // Any mouse button opens a closed menu; clicks never close it, which only Escape, Return
        // or Continue do.
        if ((Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))) {
			if (!_isMenuOpen) {
				OpenMenu();
			}
		}
	}
	
	
	
    /// <summary>
    /// Fetch data from layers, store for animation use
    /// </summary>
    void FetchData()
    {
        if (_gm.score != _data[HudVars.Score])
        {
            animation.Blend("hud_score");
            _data[HudVars.Score] = _gm.score;
        }

        _data[HudVars.PlayerDepth] = Player.main.transform.position.y * 2F;

        _data[HudVars.MultiplierMeter] = _gm.multiplierMeter;
        
        if (_gm.multiplier != _data[HudVars.Multiplier])
        {
            // The multiplier animation plays only on an increase; a drop is just stored.
            if (_gm.multiplier > _data[HudVars.Multiplier])
            {
                animation.Blend("hud_multiplier");
            }
            _data[HudVars.Multiplier] = _gm.multiplier;
        }

        if (_data[HudVars.Strength] != Player.main.strength)
        {
            // The 0.8 and 1 thresholds form a gap, so strength hovering near one value does not
            // retrigger the animation.
            if (_strengthWasLow && Player.main.strength >= 1F)
            {
                _strengthWasLow = false;
                animation.Blend("hud_strength");
            } else if (!_strengthWasLow && Player.main.strength < 0.8F)
            {
                _strengthWasLow = true;
            }
            _data[HudVars.Strength] = Player.main.strength;
        }

        // == binds tighter than !=, so this compares whether the stored value is 1 with
        // GameData.gotKey.
        if (_data[HudVars.Key] == 1 != GameData.gotKey)
        {
            _data[HudVars.Key] = GameData.gotKey ? 1 : 0;
        }
    }


    /// <summary>
    /// Show the context/help text
    /// </summary>
    public void ShowHelpText()
    {
        animation.Blend("hud_helpTextAppear");
    }


    /// <summary>
    /// Hide the context/help text
    /// </summary>
    public void HideHelpText()
    {
        animation.Blend("hud_helpTextDisappear");
    }


    /// <summary>
    /// Get fetched data
    /// </summary>
    public float GetData(HudVars variable)
    {
        return this._data[variable];
    }
	
	
	// show menu when app gets focus lost
	public void OnApplicationPause(bool pause)
	{
		if (Time.timeSinceLevelLoad < 2f) {
			return;
		}
		
		if (pause && !_isMenuOpen) {
			OpenMenu();
		}
	}


    /// <summary>
    /// Event called when brightness changes
    /// </summary>
    /// <param name="percent">Amount</param>
    static void OnChangeBrightness(float percent)
    {
        OptionsManager.GetCurrentProfile().brightness = percent;
        // Ambient light is grey scaled by the slider value, so 0.5 gives half grey.
        RenderSettings.ambientLight = Color.grey * percent;
    }


    /// <summary>
    /// Event called when effect volume changes
    /// </summary>
    /// <param name="percent">Amount</param>
    static void OnChangeEffects(float percent)
    {
        OptionsManager.GetCurrentProfile().volumeEffects = percent;
        AudioListener.volume = percent;
    }


    /// <summary>
    /// Event called when music volume changes
    /// </summary>
    /// <param name="percent">Amount</param>
    static void OnChangeMusic(float percent)
    {
        OptionsManager.GetCurrentProfile().volumeMusic = percent;
        ReferenceHelper<ThemeHelper>.main.music.volume = percent;
    }


    /// <summary>
    /// Event called when continue button clicked
    /// </summary>
    void OnClickedContinue()
    {
        CloseMenu();
    }


    /// <summary>
    /// Event called then exit button clicked
    /// </summary>
    static void OnClickedExit()
    {
        // The profile is saved before leaving for the menu.
        OptionsManager.GetCurrentProfile().Save();
        GameManager.main.GoToMenu();
    }
	
	
	/// <summary>
	/// Close the menu
	/// </summary>
	void CloseMenu()
	{
		if (!_isMenuOpen) {
			return;
		}

        _isMenuOpen = false;
        Cursor.main.hideWhenInactive = true;
		OptionsManager.GetCurrentProfile().Save();
		menu.SetActiveRecursively(false);
		Time.timeScale = 1f;
	}
	
	
	/// <summary>
	/// Open the menu
	/// </summary>
	void OpenMenu()
	{
		if (_isMenuOpen) {
			return;
		}
		
		// don't open when we're still loading the level
		if (Time.timeSinceLevelLoad < 3) {
			return;
		}

        _isMenuOpen = true;
        Cursor.main.hideWhenInactive = false;
		var profile = OptionsManager.GetCurrentProfile();
		sliderBrightness.SetPercent(profile.brightness);
		sliderEffects.SetPercent(profile.volumeEffects);
		sliderMusic.SetPercent(profile.volumeMusic);
		menu.SetActiveRecursively(true);
		// Time.time stops advancing at timeScale 0, so Time.time-based waits here and in the help
		// text pause while the menu is open.
		Time.timeScale = 0f;
	}
	
	
	public void Victory()
	{
		StartCoroutine(VictorySequence());
	}

    System.Collections.IEnumerator VictorySequence()
    {
		animation.Blend("hud_victory");

        yield return null;

        // show all victory objects
        for (int i = 0, j = victoryObjects.Length; i < j; i++)
        {
            GameObject go = victoryObjects[i];
            go.active = true;
        }

		// Ignoring listener volume keeps the fade below from muting this sound; its volume is the
		// larger of effects and music, so 0.3 and 0.7 give 0.7.
		this.victorySound.ignoreListenerVolume = true;
        this.victorySound.volume = Mathf.Max(OptionsManager.GetCurrentProfile().volumeEffects, OptionsManager.GetCurrentProfile().volumeMusic);
        this.victorySound.Play();
        
        // The music's volume at this moment is the start of the lerp below.
        float musicVolume = ReferenceHelper<ThemeHelper>.main.music.volume;
		float endTime = Time.time + 1f;
		
		while (Time.time < endTime)
		{
			// endTime - Time.time runs from 1 down to 0, fading both listener volume, from the
			// profile's effect volume, and music over one second.
			AudioListener.volume = OptionsManager.GetCurrentProfile().volumeEffects * (endTime - Time.time);
			ReferenceHelper<ThemeHelper>.main.music.volume = Mathf.Lerp(0, musicVolume, endTime - Time.time);
			yield return null;
		}
    }
}
