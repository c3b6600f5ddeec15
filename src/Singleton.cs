/// <summary>
/// The same one-live-instance rule as MonoSingleton, for UnlockSystem and PlayerGameInfoUI.
/// </summary>
public class Singleton<T> : MonoSingleton<T> where T : Singleton<T>
{
}
