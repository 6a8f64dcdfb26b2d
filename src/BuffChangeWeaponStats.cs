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
        // Target is captured before base.DoBuff so EndStats has a weapon even if the buff never
        // activates.
        target = _controller.GetComponent<CharModel>().weapon;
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
