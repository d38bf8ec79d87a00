using System.Runtime.InteropServices;

public sealed class ScrapManagerNative
{
    #region Methods

    /// <summary>
    /// The l automatic update.
    /// </summary>
    [DllImport("ScrapManager.dll", EntryPoint = "L_AutoUpdate")]
    public static extern void L_AutoUpdate();

    #endregion
}
