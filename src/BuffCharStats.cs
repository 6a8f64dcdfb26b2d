using UnityEngine;


[System.Serializable]
public class CharStatsModifiers
{
    public enum CharStatsType
    {
        HEALTH,
        MOVESPEED,
        RESISTENCE,
        MAX_HEALTH,
    }

    public CharStatsType charStat;
    public float valueIncrease;
}

public class BuffCharStats : Buff
{
    public CharStatsModifiers[] statsModifiers;
    public CharModel target;

    public override void DoBuff(BuffControl _controller)
    {
        // The same modifier array is added and later removed, pairing the two calls.
        target = _controller.GetComponent<CharModel>();
        // As in the base, an inactive character gets no effects: the buff would never start, so
        // nothing would remove the modifiers.
        if (!target.CharControler.activeChar) return;
        base.DoBuff(_controller);
        target.AddStatsModifier(statsModifiers);

        // Without this the stat changes would persist after the buff expires.
        onBuffEnded += EndStats;

    }
  
    private void EndStats()
    {
        target.RemoveStatsModifier(statsModifiers);
    }


}
