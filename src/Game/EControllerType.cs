namespace Game
{
    /// <summary>
    /// Control scheme in use; Unknown while no level (input controller) is running.
    /// </summary>
    public enum EControllerType
    {
        Unknown,
        KeyboardMouse,
        Touch,
        Gamepad
    }
}
