/*
 * Wraps a root ParticleSystem as an object that can be pooled. Create must run before Dispose,
 * because Dispose clears and stops the whole hierarchy and then hands the object back through the
 * main instance's PoolManager. The pool callbacks show or hide the GameObject, and initialization
 * also parks it at (-100, -100).
 */
using System;
using WELDAZO.Terraria.Client.Particles;
using UnityEngine;
using Utilities.Pool;
using IMainInstance = WELDAZO.Terraria.ServiceLocator.IMainInstance;

public class ParticlesGO : MonoBehaviour, IPoolable
{
    [SerializeField] private ParticleSystem _rootParticles;
    [SerializeField]
    private ParticleType _type;
    private IMainInstance _mainInstance;

    public event Action OnStop = () => { };

    public ParticleType Type { get { return _type; } }
    public ParticleSystem ParticleSystem { get { return _rootParticles; } }

    public void Create(IMainInstance mainInstance)
    {
        _mainInstance = mainInstance;
    }

    public void SetActive(bool isActive)
    {
        if (isActive)
            _rootParticles.Play(true);
        else
            _rootParticles.Stop(true);
    }

    /// <summary>
    /// Unity calls this when the system stops and its stop action is set to Callback. OnStop starts
    /// with an empty handler, so it can be raised without a null check.
    /// </summary>
    private void OnParticleSystemStopped()
    {
        OnStop();
    }

    public void Clear(bool withChildren)
    {
        _rootParticles.Clear(withChildren);
    }

    public bool IsCached { get; set; }

    public void Dispose()
    {
        _rootParticles.Clear(true);
        SetActive(false);
        _mainInstance.PoolManager.Put(this);
    }

    public void OnGetFromPool()
    {
        gameObject.SetActive(true);
    }

    public void OnPoolInitialize()
    {
        transform.position = new Vector3(-100.0f, -100.0f);
        gameObject.SetActive(false);
    }

    public void OnPutToPool()
    {
        gameObject.SetActive(false);
    }
}
