using System.Collections;
using UnityEngine;

public class CharacterSelectionScript : MenuClickableBase
{
    public Character character;
    public Animation objectToAnimate;
    public AnimationClip idle;
    public AnimationClip mouseOver;
    public AudioClip mouseOverSound;
    public AnimationClip selected;
    public AudioClip selectedSound;
    /// <summary>
    /// Static, so one choice locks every selection object in the scene until Start resets it.
    /// </summary>
    private static bool _characterChosen;

    public void Start()
    {
        // Every instance resets the shared flag, so it starts false whenever the scene loads.
        _characterChosen = false;
    }

    private void EnsureAnimationExists(AnimationClip clip)
    {
        // Clips are added on demand so the animation component needs no setup for each clip.
        if (objectToAnimate.GetClip(clip.name) == null)
        {
            objectToAnimate.AddClip(clip, clip.name);
        }
    }

    public IEnumerator OnMouseEnter()
    {
        if (_characterChosen) yield break;
 
        if (!MayClick()) yield break;

        if (mouseOverSound)
        {
            AudioSource.PlayClipAtPoint(mouseOverSound, objectToAnimate.transform.position);
        }

        EnsureAnimationExists(mouseOver);
        objectToAnimate.CrossFade(mouseOver.name);


        // Returns to idle 0.3 seconds before the mouse-over clip ends so the cross-fade overlaps
        // its tail.
        float time = Time.time + mouseOver.length - 0.3f;
        while (Time.time < time)
            yield return null;

        // A character chosen meanwhile keeps its selected clip.
        if (!_characterChosen) objectToAnimate.CrossFade(idle.name);
    }

    public void OnMouseExit()
    {
        if (_characterChosen) return;

        if (!MayClick()) return;

        EnsureAnimationExists(idle);
        objectToAnimate.CrossFade(idle.name);
    }

    public IEnumerator OnMouseUp()
    {
        if (_characterChosen) yield break;

        if (!MayClick()) yield break;

        if (selectedSound)
        {
            AudioSource.PlayClipAtPoint(selectedSound, objectToAnimate.transform.position);
        }

        EnsureAnimationExists(selected);
        objectToAnimate.CrossFade(selected.name);
        // The character is stored before the flag is set, so StartLevel sees the choice.
        GameData.character = character;

        _characterChosen = true;

        // Starts the level after 90% of the selected clip; a 2-second clip waits 1.8 seconds.
        float time = Time.time + selected.length * 0.9f;
        while (Time.time < time)
        {
            yield return null;
        }

        StartLevel();
    }

    /// <summary>
    /// Sets up the run from the chosen location (GameData.info), character and the profile, then
    /// loads the theme's loader scene, e.g. "aztec loader".
    /// </summary>
    private void StartLevel()
    {
        Profile profile = OptionsManager.GetCurrentProfile();
        GameData.difficulty = (Difficulty) profile.difficulty;
        // Medium (0.5) leaves the spawn chances as set; Easy gives 0, Extreme 1.5.
        GameData.difficultyFactor = profile.difficulty * 0.5f;
        // The profile's campaign seed, varied by level.
        GameData.randomSeed = profile.campaignSeed + GameData.info.levelNumber;
        // A fresh run: from the level's first door (where GameManager places the player, at the
        // wall of column 3, row 6), no score, no key.
        GameData.startingDoor = new Position(6, 3);
        GameData.lastScore = 0;
        GameData.ResetLoot();
        GameData.gotKey = false;
        GameData.levelCompleted = false;
        GameData.gaveUp = false;
        AchievementHelper.LevelStarting();
        Application.LoadLevel(GameData.info.theme.ToString().ToLower() + " loader");
    }
}
   
