using UnityEngine;

public class LevelStartInfo : MonoBehaviour 
{
    float lifetime = 3.0f;

    void Start () 
    {
        TextMesh textMesh = this.gameObject.GetComponent<TextMesh>();

        if(textMesh != null)
        {
            int world = 0;
            int level = 0;
            int numRotations = 0;
            GameManager.Instance.GetLevelInfo(Application.loadedLevelName, out world, out level, out numRotations);

            // The label joins world and level with a hyphen. For example, 2 and 5
            // give "Level 2-5". numRotations is not shown.
            textMesh.text = "Level " + world.ToString() + '-' + level.ToString(); 
        }

        // The banner removes itself after 3 seconds, even when there is no TextMesh.
        Object.Destroy(gameObject, lifetime);
    }
}
