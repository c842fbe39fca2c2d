using UnityEngine;

/// <summary>
/// The StatSingleton: an object of the first scene, kept through every scene load. It finds the
/// StatSystem among its children, sets it up, runs it every frame and shuts it down when destroyed.
/// </summary>
public class StatsHost : MonoBehaviour
{
	static StatsHost _main;
	StatSystem _statSystem;

	/// <summary>
	/// True once the StatSystem was found and initialized; false when the first scene had none or it
	/// was unavailable (e.g. Steam refused the ownership check).
	/// </summary>
	public static bool hasStatSystem
	{
		get { return _main != null && _main._statSystem != null && _main._statSystem.status >= StatSystem.Status.Initialized; }
	}

	public static StatSystem getStatSystem
	{
		get { return hasStatSystem ? _main._statSystem : null; }
	}

	void Awake()
	{
		_main = this;
		DontDestroyOnLoad(gameObject);
		SetupStats();
	}

	void SetupStats()
	{
		_statSystem = (StatSystem)GetComponentInChildren(typeof(StatSystem));
		if (_statSystem != null && _statSystem.TryInitialize())
		{
			_statSystem.RequestStats();
		}
		else
		{
			Debug.Log("Stat system unavailable: playing without achievements, stats and online scores.");
		}
	}

	void Update()
	{
		if (_statSystem != null) _statSystem.Run();
	}

	void OnDestroy()
	{
		if (_statSystem != null) _statSystem.ShutDown();
	}
}
