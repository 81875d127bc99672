/// <summary>
/// Whether a shop button's item is unlocked (ST_Active) or locked.
/// </summary>
public enum ShopBtnState
{
    ST_Active,
    ST_Inactive
}
