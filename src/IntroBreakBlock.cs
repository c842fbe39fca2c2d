/*
 * Breaks intro blocks one after another in array order. Each item's frame is turned into seconds
 * since the level loaded, at 30 frames a second. When that time is reached, an explosion spawns at
 * the block's position and rotation and the block is destroyed.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
///   Breaks the intro blocks at predetermined frames
/// </summary>
[AddComponentMenu("Intro/Break Block")]
public class IntroBreakBlock : MonoBehaviour
{
    public GameObject explosionPrefab;

    [Serializable]
    public class IntroBreakBlockItem
    {
        public GameObject block;
        public float frame;
    }

    public IntroBreakBlockItem[] blocks;

    public IEnumerator Start()
    {
        foreach (var item in blocks)
        {
            // Frame 45 gives 1.5 seconds; an item listed after a later frame breaks as soon as the
            // one before it does.
            var breakTime = item.frame / 30.0f;
            while (Time.timeSinceLevelLoad < breakTime)
            {
                yield return null;
            }
            BreakBlock(item.block);

        }
    }

    public void BreakBlock(GameObject block)
    {
        Instantiate(explosionPrefab, block.transform.position, block.transform.rotation);
        Destroy(block);
    }
}
