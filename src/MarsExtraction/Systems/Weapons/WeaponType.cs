namespace MarsExtraction.Systems.Weapons
{
    /// <summary>
    /// Weapon kinds; a player owns one weapon of each kind at most.
    /// </summary>
    public enum WeaponType
    {
        Laser,
        Blaster,
        Rocket
    }
}
