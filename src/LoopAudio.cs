/// <summary>
/// Looping sound effects.
/// </summary>
public enum LoopAudio { SFX_LOOP_ITEM_ELEC, SFX_LOOP_TEXT }
