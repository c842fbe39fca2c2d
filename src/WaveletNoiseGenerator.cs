using UnityEngine;

/// <summary>
/// Holds no members, so it provides no behaviour on its own.
/// </summary>
public class WaveletNoiseGenerator
{
}
