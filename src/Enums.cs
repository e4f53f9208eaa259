//animation wrap modes, defaults to wrap
public enum AnimationWrapMode
{
    Default=0,
    Once,
    PingPong,
    ClampForever
};

public enum GameButton
{	
    Up = 0,
    Down,
    Left,
    Right,
    Gravity,
    Camera,
    Restart,    
    Pause,  
    Invoke,
    
    /// <summary>
    /// NumKeys follows the nine buttons Up through Invoke, so its value, 9, is their count.
    /// </summary>
    NumKeys,
    
    None
};

public enum ItemType
{
    General=0,
    Key,
    
    /// <summary>
    /// Equals 2, the count of item types.
    /// </summary>
    NumItemTypes,
};

public enum SimpleDirection
{
    Up = 0,
    Right,
    Down,
    Left,
}
