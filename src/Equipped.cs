/// <summary>
/// Five values with Nothing first, so a default Equipped is Nothing; names and order match Weapon.
/// </summary>
public enum Equipped
{
    Nothing,
    M1911,
    SnubNose,
    Mossberg88,
    Flamethrower
}
