/*
 * One battle AI row; the game reads nothing from it but its GUID.
 */
using System;

public class BattleAIDBF : BaseDBF
{
}
