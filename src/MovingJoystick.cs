using UnityEngine;

/// <summary>
/// Plain data record, not a MonoBehaviour, so it is created with new.
/// </summary>
public class MovingJoystick
    {   
    public string joystickName;
    public Vector2 joystickAxis;//joystickAxis.X = 1 for right; joystickAxis.y = 1 for up; joystickAxis.x = -1 for left; joystickAxis.y = -1 for down

    public Vector2 joystickValue;//the value that will be modify by script, use this value on your own script...   
    
}
