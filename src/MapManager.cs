/*
 * Reveals one menu map for each theme the player has reached, and animates the next map dropping
 * in. Initialize runs once: it calls optionsManager.Start, then counts the distinct themes among
 * unlocked locations into visibleModels. That count is also the index of the next map in maps.
 */
using UnityEngine;
using System.Collections;

public class MapManager : Manager {
    public int visibleModels;
    public Animation[] maps;
    
    private bool _initialized;

    public void Start() {
        if (_initialized)
            return;
        _initialized = true;
        Debug.Log(this + " initializing..", this);
        
        Initialize();
    }

    private void Initialize() {
        optionsManager.Start();
        int gothicMap = 0;
        int aztecMap = 0;
        int persianMap = 0;
        int atlantisMap = 0;

        foreach (var location in locationManager.locations.Values) {
            if (!location.unlocked)
                continue;
            
            switch (location.levelInfo.theme) {
                case Theme.Aztec:
                    aztecMap = 1;
                    break;
                case Theme.Gothic:
                    gothicMap = 1;
                    break;
                case Theme.Persian:
                    persianMap = 1;
                    break;
                case Theme.Atlantis:
                    atlantisMap = 1;
                    break;
            }
        }

        // Each flag is 0 or 1, so the total is 0 to 4. For example, unlocked Aztec and Gothic
        // levels give 2, which hides maps 2 and up.
        visibleModels = gothicMap + aztecMap + persianMap + atlantisMap;

        for (int i= visibleModels; i < maps.Length; i++) {
            var map = maps[i];
            map.transform.FindChild("map").renderer.enabled = false;
            map.transform.FindChild("outline").gameObject.active = false;
        }

        Debug.Log(this + " initialized.", this);
    }

    public void ShowNextMap() {        
        StartCoroutine(ShowNextMapSequence());
    }

    IEnumerator ShowNextMapSequence() {
        Debug.Log("showing next map");
        // visibleModels still holds the index of the map about to appear. Showing maps[1] unlocks
        // the Gothic achievement, and showing maps[2] unlocks the Persia one.
        if (visibleModels == 1)
            AchievementHelper.UnlockedGothic();
        if (visibleModels == 2)
            AchievementHelper.UnlockedPersia();

        var map = maps[visibleModels];
        map.transform.FindChild("map").renderer.enabled = true;
        map.transform.FindChild("outline").gameObject.active = true;

        // The map's default clip starts frozen at speed 0 while menu_map_drop plays. Once the
        // drop's length has passed, the clip is restarted at normal speed.
        var clipName = map.clip.name;
        map.Play(clipName);
        map[clipName].speed = 0;
        map["menu_map_drop"].enabled = true;

        var stopTime = Time.time + map["menu_map_drop"].length;
        while (Time.time < stopTime)
            yield return null;

        map.Play(clipName);
        map[clipName].speed = 1;
        // The count advances only after the drop, so a call made during the drop targets the same
        // map.
        visibleModels++;
    }
}
