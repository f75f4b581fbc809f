/*
 * Finds typed resources in the application's merged resource dictionaries and caches each hit by
 * key. The cache is cleared whenever the AppContext theme changes, so later lookups resolve
 * against the new theme.
 */
using System.Windows;

namespace Velvetro.Selmero.POS.Themes;

public static class ResourceDictionaryEx
{
    private static Dictionary<string, object> cache;

    static ResourceDictionaryEx()
    {
        cache = new Dictionary<string, object>();
        AppContext.Current.PropertyChanged += (sender, args) =>
        {
            if (args.PropertyName == nameof(AppContext.Theme))
            {
                cache.Clear();
            }
        };
    }

    public static void ClearCache()
    {
    }

    public static T GetApplicationResource<T>(string key)
        where T : class
    {
        // A cached value is cast directly, so asking for the same key with an incompatible T
        // throws InvalidCastException.
        if (cache.ContainsKey(key))
        {
            return (T) cache[key];
        }

        foreach (var item in Application.Current.Resources.MergedDictionaries)
        {
            T resource = Find<T>(item, key);
            if (resource is not null)
            {
                // Only hits are cached, so a missing key walks every dictionary again on each
                // call.
                cache.Add(key, resource);
                return resource;
            }
        }
        return default(T);
    }

    private static T Find<T>(ResourceDictionary dictionary, string key) where T : class
    {
        // Depth-first: each child's nested dictionaries are searched before that child's own keys,
        // and the first match wins.
        foreach (ResourceDictionary d in dictionary.MergedDictionaries)
        {
            T resource = Find<T>(d, key);
            if (resource is not null)
            {
                return resource;
            }
            if (d.Contains(key))
            {
                return (T)d[key];
            }
        }
        if (dictionary.Contains(key))
        {
            return (T)dictionary[key];
        }
        return default(T);

    }
}
