/*
 * Special values of RoleDBF.FactionID: a God role casts no blob shadow.
 */
public enum FactionEnum
{
    God = 99,
}
