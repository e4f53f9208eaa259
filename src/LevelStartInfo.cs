using UnityEngine;

public class LevelStartInfo : MonoBehaviour 
{
    float lifetime = 3.0f;

    void Start () 
    {
        TextMesh textMesh = this.gameObject.GetComponent<TextMesh>();

        if(textMesh != null)
        {
            int worldSetIntervals = 0;
            int worldIndex = 0;
            int levelIndex = 0;
            GameManager.Instance.GetLevelInfo(Application.loadedLevelName, out worldSetIntervals, out worldIndex, out levelIndex);

            // The label joins worldSetIntervals and worldIndex with a hyphen. For example, 2 and 5
            // give "Level 2-5". levelIndex is not shown.
            textMesh.text = "Level " + worldSetIntervals.ToString() + '-' + worldIndex.ToString(); 
        }

        // The banner removes itself after 3 seconds, even when there is no TextMesh.
        Object.Destroy(gameObject, lifetime);
    }
}
