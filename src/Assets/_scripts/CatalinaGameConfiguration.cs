/*
 * Declares data-only types: an empty attribute class, two serializable records for aircraft limits
 * and level layouts, and a ScriptableObject asset that groups them with prefab, camera, physics,
 * enemy and weapon values. None of these types has methods, so every value comes from what the
 * asset stores or from code that writes the public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets._scripts
{
    /// <summary>
    /// Attribute subclass with no members and no AttributeUsage, so it can be placed on any target
    /// but carries no data.
    /// </summary>
    class RunInEditModeAttribute : Attribute {}
}

/// <summary>
/// [Serializable] lets Unity store these public fields inline inside the configuration asset and
/// edit them in the Inspector.
/// </summary>
[Serializable]
public class CatalinaAircraftConfiguration
{
    public float MinAltitude;
    public float MaxAltitude;
    public float MinSpeed;
    public float Acceleration;
    public float Health;
    public float MinAltitudeAtBase;
}

[Serializable]
public class CatalinaGameLevel
{
    public enum LevelObjects
    {
        None,
        LifeRaft,
        Submarine,
        Gunboat,
        Zero,
    }

    /// <summary>
    /// None is the enum's first member, so it is the default value (0) of each new array element.
    /// </summary>
    public LevelObjects[] Level;
}

/// <summary>
/// Instances live as assets. No code in this type checks that paired values such as MinAltitude and
/// MaxAltitude are ordered.
/// </summary>
public class CatalinaGameConfiguration : ScriptableObject
{
    #region Levels
    [Header("Levels")]
    public List<CatalinaGameLevel> Levels;
    public float FirstObjectDistance;
    public float ObjectSeparation;
    #endregion

    #region Enemies

    [Header("Aircraft Configurations")]
    public CatalinaAircraftConfiguration CatalinaSettings;
    public CatalinaAircraftConfiguration ZeroSettings;
    #endregion

    #region Catalina Prefab Settings
    [Header("Catalina Prefab Settings")]
    public GameObject CatalinaPrefab;
    public Vector3 CatalinaStartingPosition;
    #endregion

    #region Other Prefabs
    [Header("Other prefabs")]
    public GameObject ExplosionPrefab;
    #endregion

    #region Camera Positioning Settings
    [Header("Camera Positioning Settings")]
    public float CameraDistance;
    public float MinimumCameraAltitude;
    public float MaximumCameraAltitude;
    public float MinimumCameraX;
    public Rect CameraBox;
    public Vector2 CameraSensitivity;
    #endregion

    #region Base settings
    [Header("Base settings")]
    public float MaxBaseX;
    public float LevelWidth;
    #endregion

    #region Physics Settings
    [Header("Physics Settings")]
    public float Gravity;
    /// <summary>
    /// Range only limits the Inspector slider to 0..1; values written from code are not clamped by
    /// it.
    /// </summary>
    [Range(0f, 1f)]
    public float WaterBounceFactor;
    public float WaterSinkSpeed;
    public float ProjectileDrag;
    #endregion

    #region Enemy settings
    [Header("Enemy Settings")]
    public float EnemyProjectileSpeed;
    public float EnemyGunRange;
    public float EnemyGunReloadTime;
    public int EnemySubmarineHits;
    public int EnemyGunboatHits;
    #endregion

    #region Torpedo Settings
    [Header("Torpedo Settings")]
    public GameObject TorpedoPrefab;
    public KeyCode TorpedoKey;
    public float TorpedoDepth;
    public float TorpedoWaterSpeed;
    public float TorpedoWaterAcceleration;
    public float TorpedoReloadTime;
    public float TorpedoRange;

    public float BombReloadTime;
    public KeyCode BombKey;
    #endregion
}
