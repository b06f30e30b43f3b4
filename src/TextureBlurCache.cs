/*
 * Caches blurred textures in a static list shared by the whole process, keyed by name, blur count
 * and radius. Fetch does a linear search and returns null on a miss. Add does not check for
 * duplicates, so Fetch returns the first matching entry. No member removes entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureBlurCache
{
    /// <summary>
    /// Static, so entries stay in the list for as long as the app domain lasts.
    /// </summary>
    static List<TextureBlurCache> _cache = new List<TextureBlurCache>();

    private string _name;
    private int _blurs;
    private int _radius;

    private Texture2D _texture;

    /// <summary>
    /// Appends even when the same key is already cached.
    /// </summary>
    public static void Add(string name, int blurs, int radius, Texture2D texture)
    {
        _cache.Add(new TextureBlurCache { _name = name, _blurs = blurs, _radius = radius, _texture = texture });
    }

    /// <summary>
    /// Cost grows with the number of cached entries; a null return means the caller has to make the
    /// texture itself.
    /// </summary>
    public static Texture2D Fetch(string name, int blurs, int radius)
    {
        foreach (var entry in _cache)
        {
            // All three parts must match; the same name with a different radius counts as a miss.
            if (entry._name == name && entry._blurs == blurs && entry._radius == radius)
            {
                return entry._texture;
            }
        }

        return null;
    }
}
