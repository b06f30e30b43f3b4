/*
 * Blurs a GameObject's sprite or material texture like TextureBlur.BlurObject, split across three
 * ThreadedJob stages. Start, called from the constructor, either finds a cached result or copies
 * the texture into _pix through a RenderTexture, and then calls base.Start. ThreadFunction only
 * runs fastblur on _pix using the stored sizes. OnFinished uploads and caches the result and
 * assigns it to the sprite or material. _foundTexture tells the later stages to reuse a cached
 * texture.
 */
using UnityEngine;

public class ThreadedBlur : ThreadedJob
{
    GameObject _source;
    int _iterations;
    int _radius;
    int _width;
    int _height;
    string _name;
    bool _foundTexture;

    SpriteRenderer _spriteRenderer;
    Material _material;

    Texture2D _inTexture;
    Texture2D _outTexture;
    Color32[] _pix;

    public ThreadedBlur(GameObject gameObject, int iterations, int radius)
    {
        // Nonpositive settings, or a material without a main texture, return before Start, so the
        // job is never started.
        if (iterations <= 0 || radius <= 0)
        {
            return;
        }

        _iterations = iterations;
        _radius = radius;

        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (_spriteRenderer != null && _spriteRenderer.sprite != null)
        {
            _inTexture = _spriteRenderer.sprite.texture;
            Start();
        }
        else
        {
            _material = gameObject.GetComponent<Renderer>().material;
            if (_material.mainTexture == null)
            {
                return;
            }
            _inTexture = (Texture2D) _material.mainTexture;
            Start();
        }
    }

    /// <summary>
    /// _inTexture must already be set; its width, height and name are copied into fields that
    /// ThreadFunction and OnFinished use instead of the texture.
    /// </summary>
    public override void Start()
    {
        _width = _inTexture.width;
        _height = _inTexture.height;
        _name = _inTexture.name;

        _outTexture = TextureBlurCache.Fetch(_name, _iterations, _radius);
        // A cached result skips the copy. _foundTexture also makes ThreadFunction and OnFinished
        // skip blurring and re-caching.
        if (_outTexture != null)
        {
            _foundTexture = true;
            base.Start();
            return;
        }

        _outTexture = new Texture2D(_width, _height, TextureFormat.RGBA32, false);
        RenderTexture rTex = new RenderTexture(_width, _height, 24);
        Graphics.Blit(_inTexture, rTex);
        RenderTexture.active = rTex;
        _outTexture.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
        RenderTexture.active = null;
        Object.DestroyImmediate(rTex);

        // _pix must be filled before base.Start, because ThreadFunction blurs it.
        _pix = _outTexture.GetPixels32();

        base.Start();
    }

    protected override void ThreadFunction ()
    {
        if (_foundTexture)
        {
            return;
        }

        for (int i = 0; i < _iterations; i++)
        {
            // Works only on the pixel array and plain ints, with no texture or component access.
            TextureBlur.fastblur(_pix, _width, _height, _radius);
        }
    }

    protected override void OnFinished()
    {
        if (!_foundTexture)
        {
            _outTexture.SetPixels32(_pix);
            _outTexture.Apply(false);
            TextureBlurCache.Add(_name, _iterations, _radius, _outTexture);
        }
        
        // Same pivot conversion as TextureBlur.BlurObject: the pixel pivot divided by the rect
        // size.
        if (_spriteRenderer != null && _spriteRenderer.sprite != null)
        {
            Vector2 pivot = new Vector2(_spriteRenderer.sprite.pivot.x / _spriteRenderer.sprite.rect.width, _spriteRenderer.sprite.pivot.y / _spriteRenderer.sprite.rect.height);
            Sprite newSprite = Sprite.Create(_outTexture, _spriteRenderer.sprite.rect, pivot, _spriteRenderer.sprite.pixelsPerUnit);
            _spriteRenderer.sprite = newSprite;
        }
        else
        {
            // Reached only when the constructor found no sprite, which is the case where _material
            // was set.
            _material.mainTexture = _outTexture;
        }
    }
}
