/*
 * A platform setting whose hooks do nothing; Initialize does not store the GameObject.
 */
using UnityEngine;

[System.Serializable]
public class Platform_Trampolean : Platform_BaseClass 
{
    public override void Initialize(GameObject obj) {
        
    }

    public override void Update() {
            
    }

    // Debug
    public void Debug()
    {
        
    }
}
