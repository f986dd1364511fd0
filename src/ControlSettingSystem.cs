/*
 * The control settings. The game has no control option to keep yet, so there is nothing to set up.
 */
public class ControlSettingSystem
{
    public void Initialize()
    {
    }
}
