/*
 * Draws the dark spirit's attack as two line renderers, one from AttackPoint and one from the
 * second eye, both ending at one shared point. Callers use EnableRay to set the start points with
 * zero width, then SetRayPos for the end point, then SetRaySpeed each step to widen the lines.
 * DisableRay clears them, and returning the object to the pool does this too.
 */
using Anima2D;
using Terraria.Entities;
using Terraria.Entities.Movement;
using Terraria.Enums;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.Rendering;
using Utilities;

public class DarkSpiritGO : LivingCreatureGO
{
    [SerializeField] private Transform _secondEye;
    [SerializeField] private LineRenderer _firstRay;
    [SerializeField] private LineRenderer _secondRay;
    [SerializeField] private SpriteMeshInstance _lastElement;
    protected override void Awake()
    {
        base.Awake();
        // Both rays sort above _lastElement, and the first ray is drawn over the second.
        int sortingOrder = _lastElement.sortingOrder;
        _firstRay.sortingOrder = sortingOrder + 2;
        _secondRay.sortingOrder = sortingOrder + 1;
    }

    public void EnableRay()
    {
        _firstRay.positionCount = _secondRay.positionCount = 2;
        _firstRay.SetPosition(0, AttackPoint);
        _secondRay.SetPosition(0, _secondEye.position);
        // The width starts at zero and each SetRaySpeed call adds to it, so five calls with 0.1
        // give a width of 0.5.
        _firstRay.widthMultiplier = _secondRay.widthMultiplier = 0;
    }

    public void DisableRay()
    {
        // With zero positions neither line is drawn, and the renderers stay in place so they can
        // be used again.
        _firstRay.positionCount = _secondRay.positionCount = 0;
    }

    public void SetRayPos(Vector2 attackPos)
    {
        _firstRay.SetPosition(1, attackPos);
        _secondRay.SetPosition(1, attackPos);
    }

    public void SetRaySpeed(float speed)
    {
        // This adds to the current width rather than setting it, so the result depends on how many
        // calls were made since EnableRay.
        _firstRay.widthMultiplier += speed;
        _secondRay.widthMultiplier += speed;
    }

    public override void OnPutToPool()
    {
        base.OnPutToPool();
        DisableRay();
    }
}
