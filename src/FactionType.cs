/*
 * A unit's side as the stage map draws it; RoleDBF.FactionID holds these values, and a value above
 * Neutral is not drawn.
 */
public enum FactionType
{
    Player,
    Enemy,
    Friendly,
    Neutral,
}
