/// <summary>
/// Card packs. The catalogue data names them by their int value, so keep the order.
/// </summary>
public enum ShopCardType { INTRO, SMALL_PACK, MEDIUM_PACK, LARGE_PACK }
