/*
 * In each LateUpdate with a world target, places the arrow at the target's screen position, kept
 * 64 pixels inside the edges. When the target is off screen, it also rotates the arrow toward it.
 */
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    [RequireComponent(typeof(RectTransform))]
    public class TutorialArrow : TutorialPointer
    {
        private float _edgeBuffer = 64;


        private void LateUpdate()
        {
            if (TargetState == TargetState.World)
            {
                Vector3 posOnScreen = Camera.main.WorldToViewportPoint(WorldTargetPos);

                // Viewport coordinates run from 0 to 1 on screen. Outside that range, the angle
                // comes from the target in camera space: straight up (x 0, y > 0) gives 180, and
                // straight right (y 0) gives 90.
                if (posOnScreen.x > 1f || posOnScreen.y > 1f || posOnScreen.x < 0f || posOnScreen.y < 0)
                {
                    Vector3 transformedPos = Camera.main.transform.InverseTransformPoint(WorldTargetPos);
                    float angle = -Mathf.Atan2(transformedPos.x, transformedPos.y) * Mathf.Rad2Deg + 180f;
                    transform.eulerAngles = new Vector3(0f, 0f, angle);
                }
                else
                {
                    transform.eulerAngles = Vector3.zero;
                }
                posOnScreen = Camera.main.ViewportToScreenPoint(posOnScreen);

                // Clamped to the edge buffer: on a 1920-wide screen, a target at x 2500 is drawn
                // at 1856.
                posOnScreen.x = Mathf.Clamp(posOnScreen.x, _edgeBuffer, Screen.width - _edgeBuffer);
                posOnScreen.y = Mathf.Clamp(posOnScreen.y, _edgeBuffer, Screen.height - _edgeBuffer);
                posOnScreen.z = 0f;
                transform.position = posOnScreen;
            }
        }              
    }
}
