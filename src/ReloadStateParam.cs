public class ReloadStateParam
{
}

// Result of a melee contact: the opponent was struck, or its guard was.
public class AtkReloadParam : ReloadStateParam
{
    public bool isHitOP;
    public bool isHitBlock;

    public AtkReloadParam(bool isHitOP, bool isHitBlock)
    {
        this.isHitOP = isHitOP;
        this.isHitBlock = isHitBlock;
    }
}

// Sent by an ultimate projectile to its owner's state.
public class SuperSkillReloadParam : ReloadStateParam
{
    public bool isEndSkill;
    public bool isHitSuperSkill;
    public bool isLosehitFight;

    public SuperSkillReloadParam(bool isEndSkill, bool isHitSuperSkill, bool isLosehitFight)
    {
        this.isEndSkill = isEndSkill;
        this.isHitSuperSkill = isHitSuperSkill;
        this.isLosehitFight = isLosehitFight;
    }
}
