/*
 * One battle condition row; the game reads nothing from it but its GUID.
 */
using System;

public class BattleConditionDBF : BaseDBF
{
}
