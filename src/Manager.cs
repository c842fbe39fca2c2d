using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the menu managers: each registers itself on Awake in the static field of its type, so
/// the scene's managers are reached as Manager.optionsManager and so on.
/// </summary>
public class Manager : MonoBehaviour
{
	public static AtlantisKeyManager atlantisKeyManager;
	public static CameraOptionsManager cameraOptionsManager;
	public static JournalDiaryManager diaryManager;
	public static JournalInstructionsManager instructionsManager;
	public static JournalLevelInfoManager levelInfoManager;
	public static LocationManager locationManager;
	public static MapManager mapManager;
	public static OptionsManager optionsManager;
	public static ProfileButtonManager profileButtonManager;
	public static SparkleManager sparkleManager;
	public static SubMenuManager subMenuManager;

	public virtual void Awake()
	{
		foreach (FieldInfo field in typeof(Manager).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.FieldType.IsInstanceOfType(this)) field.SetValue(null, this);
		}
	}
}
