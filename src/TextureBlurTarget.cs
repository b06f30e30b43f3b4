/*
 * Empty marker component: TextureBlurCamera finds objects carrying it and blurs them along with
 * their children.
 */
using UnityEngine;

public class TextureBlurTarget : MonoBehaviour {}
