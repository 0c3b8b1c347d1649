/// <summary>
/// Camera modes; Host's mode command treats Off as switching the camera off.
/// </summary>
public enum TouchCameraMode
{
    Off,
    Look,
    Roam
}
