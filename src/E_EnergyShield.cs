/*
 * The fire mage's energy shield: works as the player's EnergyShield, but stops the player's
 * arrows (tag "Arrow"); E_mageAttack sets its life time and raises it from UseShield. A
 * reflecting shield sends the arrow back at the player.
 */
public class E_EnergyShield : EnergyShield
{
    public void SetLifeTime(float time)
    {
        life_time = time;
    }

    protected override string ArrowTag()
    {
        return "Arrow";
    }

    protected override void Deactivated()
    {
    }
}
