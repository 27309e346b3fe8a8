/*
 * The player's bow shield skill: works as EnergyShield, and tells PlayerSkills through
 * BowShieldDeactivated when it goes down.
 */
public class BowShield : EnergyShield
{
    protected override void Deactivated()
    {
        player_skills.BowShieldDeactivated();
    }
}
