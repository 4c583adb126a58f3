/*
 * Returns an OnModsInit hook that runs the original, then calls the loader at most once, dropping
 * any exception it throws.
 */
using System;


static class Extras
{
    /// <summary>
    /// Static, so every wrapper WrapInit returns shares it; it is set before loading, so a failed
    /// load is never retried.
    /// </summary>
    private static bool _initialized;
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return (orig, self) =>
        {
            orig(self);
            try
            {
                if (_initialized == false)
                {
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        };
    }
}
