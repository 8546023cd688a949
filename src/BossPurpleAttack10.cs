/*
 * Empty boss state that only passes its constructor arguments to BossPurpleState.
 */
using UnityEngine;

public class BossPurpleAttack10 : BossPurpleState
{
    public BossPurpleAttack10(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }
}
