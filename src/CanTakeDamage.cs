/*
 * Contract for objects that take integer damage from an instigating object.
 */
using UnityEngine;


    public interface CanTakeDamage
    {
        void TakeDamage(int damage, GameObject instigator);
    }
