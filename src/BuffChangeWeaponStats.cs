using UnityEngine;


[System.Serializable]
public class WeaponStatsModifiers
{
    public enum WeaponStats
    {
        DAMAGE,
        CRITICAL,
        FIRERATE,
        RELOADSPEED,
    }

    public WeaponStats weaponStat;
    public float multiplier;
    public int valueIncrease;
}

public class BuffChangeWeaponStats : Buff
{
    public WeaponStatsModifiers[] statsModifiers;
    public Weapon target;

    public override void DoBuff(BuffControl _controller)
    {
        // Target is captured before base.DoBuff so EndStats has the weapon.
        target = _controller.GetComponent<CharModel>().weapon;
        // As in the base, an inactive character gets no effects: the buff would never start, so
        // nothing would remove the modifiers.
        if (!_controller.GetComponent<CharModel>().CharControler.activeChar) return;
        base.DoBuff(_controller);
        target.AddStatsModifier(statsModifiers);

        // Subscribed after applying, so ending the buff removes exactly the modifiers added here.
        onBuffEnded += EndStats;

    }
  
    private void EndStats()
    {
        target.RemoveStatsModifier(statsModifiers);
    }

}
