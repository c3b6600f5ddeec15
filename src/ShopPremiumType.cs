/// <summary>
/// Premium (store) items. The catalogue data names them by their int value, so keep the order.
/// </summary>
public enum ShopPremiumType { GEM_PACK_1, GEM_PACK_2, GEM_PACK_3, GOLD_PACK_1, GOLD_PACK_2, GOLD_PACK_3, ENERGY_CAP, DOUBLE_COIN, GHOST, HUNTER_PACK }
