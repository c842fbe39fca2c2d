using UnityEngine;

public class AnnUnlocker : MonoBehaviour
{
    public void Start()
    {
        gameObject.SetActiveRecursively(ReadyForAnn());
    }

    /// <summary>
    ///   Returns wether the conditions for unlocking the ann gem have been met.
    /// </summary>
    public static bool ReadyForAnn()
    {
        // Currently quitting the game in the submenu is saving the location value but not the object properties that got changed just now when the stat got set!
        bool ready = GameData.levelCompleted && GameData.info.levelNumber == 29;
        // The location data is read only when the in-memory result is not enough, covering a stale
        // saved state.
        if (!ready)
        {
            // Start is called here so the locations are loaded before index 29 is read.
            Manager.locationManager.Start();
            ready = Manager.locationManager.locations[29].completed;
        }

        return ready;
    }
}
