/// <summary>
/// Same five names in the same order as Equipped, so numeric values match; Nothing is zero.
/// </summary>
public enum Weapon
{
    Nothing,
    M1911,
    SnubNose,
    Mossberg88,
    Flamethrower
}
