// Stands in for the Corgi Engine (which is not rebuilt here): the checkpoint component that
// IPlayerRespawnListener names. It has no behaviour of its own.
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
}
