/*
 * Shows one key-disc model for each disc piece the player has earned, and animates adding or
 * removing pieces. Start runs once: it calls optionsManager.Start, then counts the unlocked,
 * completed disc-piece levels in locationManager.locations into visibleModels. That count is also
 * the index of the next child MeshRenderer to reveal.
 */
using UnityEngine;
using System.Collections;

public class AtlantisKeyManager : Manager {
    public int visibleModels;

    private bool _initialized;
    private MeshRenderer[] _renderers;

    public void Start() {
        if (_initialized)
            return;
        _initialized = true;
        Debug.Log(this + " initializing..", this);

        Initialize();
    }

    private void Initialize() {
        optionsManager.Start();

        foreach (var location in locationManager.locations.Values) {
            if (!location.unlocked || !location.completed)
                continue;

            if (location.levelInfo.discPiece)
                visibleModels++;
        }

        // With all five pieces the renderers stay as they are. Otherwise every renderer from index
        // visibleModels on is hidden, so two pieces hide index 2 and up.
        var beatAllLevels = visibleModels == 5;

        _renderers = GetComponentsInChildren<MeshRenderer>();
        if (!beatAllLevels) {
            for (var i = visibleModels; i < _renderers.Length; i++)
                _renderers[i].enabled = false;
        }
        
        Debug.Log(this + " initialized.", this);
    
    }

    public void ShowNextPiece() {
        // The coroutine runs up to its first yield before the increment. With visibleModels at 2
        // it enables renderer 2 and plays atlantis_key_3, and the achievement then receives 3.
        StartCoroutine(ShowPieceSequence());
        visibleModels++;
        AchievementHelper.GotDiscPiece(visibleModels);
    }

    IEnumerator ShowPieceSequence() {
        _renderers[visibleModels].enabled = true;

        var animationName = "atlantis_key_" + (visibleModels + 1);
        animation.Play(animationName);
        var stopTime = Time.time + animation[animationName].length;
            
        while (Time.time < stopTime)
            yield return null;

        AudioSource.PlayClipAtPoint(SoundManagerOptions.main.GetSound("keyPieceDrop"), Camera.main.transform.position);
    }

    public void RemoveDisc()
    {
        StartCoroutine(RemoveDiscSequence());
    }

    IEnumerator RemoveDiscSequence()
    {

        animation.Play("atlantis_key_remove");
        var stopTime = Time.time + animation["atlantis_key_remove"].length;

        while (Time.time < stopTime)
            yield return null;

        // visibleModels is left unchanged after every piece is hidden.
        foreach (var renderer in _renderers)
        {
            renderer.enabled = false;
        }
    }
}
