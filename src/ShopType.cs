/// <summary>
/// The shop catalogue an item belongs to.
/// </summary>
public enum ShopType { WEAPON, UTILITY, PREMIUM, MAP, CARD }
