using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Keeps instances of a prefab, inactive until spawned, as children of a container object named
/// PoolName.
/// </summary>
public abstract class PoolSystem : MonoBehaviour
{
    private readonly List<GameObject> _instances = new List<GameObject>();
    private GameObject _container;
    private string _poolName = "Pool";

    [SerializeField]
    [Header("Pool Settings")]
    protected GameObject prefab;

    /// <summary>
    /// Name of the container object; pooled objects may read it from their parent.
    /// </summary>
    public string PoolName
    {
        set
        {
            _poolName = value;

            if (_container != null)
            {
                _container.name = value;
            }
        }
    }

    public GameObject this[int index]
    {
        get { return _instances[index]; }
    }

    /// <summary>
    /// Creates the container and GetSize() instances.
    /// </summary>
    protected virtual void Start()
    {
        _container = new GameObject(_poolName);

        for (int i = 0, size = GetSize(); i < size; i++)
        {
            AddPrefab();
        }
    }

    public abstract int GetSize();

    /// <summary>
    /// Adds one inactive instance to the pool.
    /// </summary>
    protected virtual GameObject AddPrefab()
    {
        var instance = (GameObject)Instantiate(prefab);
        instance.SetActive(false);
        instance.transform.SetParent(_container.transform);
        _instances.Add(instance);

        return instance;
    }

    /// <summary>
    /// Activates a free instance at the given pose, adding one when none is free.
    /// </summary>
    protected GameObject Spawn(Vector3 position, Quaternion rotation)
    {
        var instance = _instances.Find(i => !i.activeSelf) ?? AddPrefab();
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);

        return instance;
    }
}
