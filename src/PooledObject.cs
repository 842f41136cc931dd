/*
 * Gives a GameObject a public reference to a BoardObjectPool.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public BoardObjectPool pool;
}
