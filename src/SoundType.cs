/// <summary>
/// The sounds that SoundManager.PlaySound plays.
/// </summary>
public enum SoundType
{
    BUTTON_CLICK,
    JUMP,
    JUMP_SLOW,
    BURN,
    HEAD_FLY,
    WRONG
}
