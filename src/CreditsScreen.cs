using UnityEngine;

/// <summary>
/// Credits page with no behaviour of its own.
/// </summary>
public class CreditsScreen : MonoBehaviour {
	// Use this for initialization
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
