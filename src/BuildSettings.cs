/*
 * Scene singleton, set in Awake, holding version and identifier strings; also exposes Unity's
 * debug-build flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildSettings : MonoBehaviour {
	public static BuildSettings instance;
	
	public string version;
	public string identifier;
	
	void Awake(){
		instance = this;
	}
	
	public static bool isDevelopmentBuild {
		get {
			return Debug.isDebugBuild;
		}
	}
}
