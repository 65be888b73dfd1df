/*
 * A pooled world-space label that shows a piece of text, rises at a fixed speed and fades out over
 * one second, then returns itself to the pool. Show starts a run, and UpdateDamageValue can add to
 * a numeric label and restart its life. Update drives the movement and the fade each frame, and it
 * calls Dispose when the time runs out. _timeLeft doubles as the active flag: at zero or below,
 * Update does nothing.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Pool;

public class FloatingCombatText : MonoBehaviour, IPoolable
{
    private const float Lifetime = 1f;
    private const float RiseSpeed = 2f;

    [SerializeField] private Text _text;

    private float _timeLeft;
    private int _damage;
    private Color _color;

    public event Action<FloatingCombatText> Disposed = text => { };

    public bool IsCached { get; set; }

    public void Show(string text, Vector3 worldPos, Color color)
    {
        transform.position = worldPos;
        _color = color;
        _timeLeft = Lifetime;
        // A text that is not an integer leaves _damage at 0, so later UpdateDamageValue calls
        // count up from zero.
        int.TryParse(text, out _damage);
        SetText(text, 1f);
    }

    public void UpdateDamageValue(int value)
    {
        _damage += value;
        _timeLeft = Lifetime;
        SetText(_damage.ToString(), 1f);
    }

    private void SetText(string text, float alpha)
    {
        if (_text == null)
        {
            return;
        }

        _text.text = text;
        _text.color = new Color(_color.r, _color.g, _color.b, _color.a * alpha);
    }

    private void Update()
    {
        if (_timeLeft <= 0f)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        transform.position += Vector3.up * (RiseSpeed * Time.deltaTime);
        // Alpha is the remaining fraction of life: with 0.25 s left it is 0.25, and that is
        // multiplied into the colour's own alpha.
        SetText(_text != null ? _text.text : string.Empty, Mathf.Clamp01(_timeLeft / Lifetime));

        if (_timeLeft <= 0f)
        {
            Dispose();
        }
    }

    public void Dispose()
    {
        // Subscribers are told before the label goes back to the pool.
        Disposed(this);
        Main.Instance.PoolManager.Put(this);
    }

    public void OnGetFromPool()
    {
        gameObject.SetActive(true);
    }

    public void OnPutToPool()
    {
        // Zeroing the timer keeps Update idle until the next Show.
        _timeLeft = 0f;
        gameObject.SetActive(false);
    }

    public void OnPoolInitialize()
    {
    }
}
