using UnityEngine;

/// <summary>
/// Loads MainScene2 as soon as this scene wakes.
/// </summary>
public class EmptyScene : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Application.LoadLevel ("MainScene2");
	}
}
