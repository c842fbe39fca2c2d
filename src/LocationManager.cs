/*
 * Builds a lookup of map locations keyed by level number and keeps their completed, medal and
 * unlocked state in step with a Profile. Only unlocked markers are shown. Start must run before
 * the other methods, because they read locations.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationManager : Manager {
    private const int _FirstLevelNumber = 1;

    public Dictionary<int, MenuMapLocation> locations;

    public MenuMapMiniature aztecPrefab;
    public MenuMapMiniature gothicPrefab;
    public MenuMapMiniature persianPrefab;
    public MenuMapMiniature atlantisPrefab;

    private bool _initialized;

    public void Start() {
        if (_initialized)
            return;
        _initialized = true;
        Debug.Log(this + " initializing..", this);
        
        // Passing true includes inactive children, which are the locked markers hidden by
        // UpdateLocationMarkers. Add throws if two locations share a level number.
        var components = GetComponentsInChildren<MenuMapLocation>(true);
        locations = new Dictionary<int, MenuMapLocation>();

        foreach (var component in components)
            locations.Add(component.levelInfo.levelNumber, component);

        // Level 1 is unlocked here so the map has a starting marker.
        locations[_FirstLevelNumber].unlocked = true;

        UpdateLocationMarkers();
        Debug.Log(this + " initialized.", this);
    }

    public void CheckForNewUnlocks(Profile profile) {
        var anythingNew = false;

        var diskPiecesFound = 0;

        foreach (var location in locations.Values) {
            var levelInfo = location.levelInfo;
            var levelProgress = profile.GetLevel(levelInfo.levelNumber);

            if (!levelProgress.completed)
                continue;

            location.completed = true;
            location.medalLevel = (MedalLevel) levelProgress.medalLevel;

            if(location.levelInfo.discPiece)
                diskPiecesFound++;

            // An unlock field of zero or less means there is no follow-on level. A positive number
            // that is missing from locations makes the indexer throw.
            if (levelInfo.unlocksLevelA > 0) {
                var locationA = locations[levelInfo.unlocksLevelA];
                if (!locationA.unlocked) {
                    anythingNew = true;
                    locationA.unlocked = true;
                }
            }
            if (levelInfo.unlocksLevelB > 0) {
                var locationB = locations[levelInfo.unlocksLevelB];
                if (!locationB.unlocked) {
                    anythingNew = true;
                    locationB.unlocked = true;
                }
            }
        }

        // Five completed disc-piece levels open level 70. This sets anythingNew on every such
        // call, even when level 70 was already open, so the markers are refreshed again.
        if (diskPiecesFound == 5) {
            locations[70].unlocked = true;
            anythingNew = true;
        }
        
        if (anythingNew) {
            UpdateLocationMarkers();
        }
    }

    public void UpdateLocationMarkers() {
        foreach (var location in locations.Values) {
            location.gameObject.SetActiveRecursively(location.unlocked);
        }
    }

    public void Reset() {
        // Start only does work the first time, so here it just makes sure locations exists before
        // each location resets itself.
        Start();
        foreach (var location in locations.Values)
            location.Reset();
    }
}
