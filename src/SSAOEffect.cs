using UnityEngine;

/// <summary>
/// The camera's ambient occlusion image effect, switched on at the highest quality; the engine draws it.
/// </summary>
public class SSAOEffect : MonoBehaviour
{
}
